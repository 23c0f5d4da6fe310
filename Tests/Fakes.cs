using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace LannoRix.CubeMon.Tests
{
    /// <summary>
    /// Loopback fakes of a master server and a game server, and of a game.
    /// </summary>
    static class Fakes
    {
        /// <summary>
        /// Serves the body to as many HTTP requests as given, one by default, and returns the list's Uri.
        /// </summary>
        public static Uri ServeList(string body, int requests = 1)
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Task.Run(() =>
            {
                for (int i = 0; i < requests; i++)
                    using (TcpClient client = listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        StreamReader reader = new StreamReader(stream);
                        while (!string.IsNullOrEmpty(reader.ReadLine())) { }
                        byte[] reply = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Length: " + body.Length + "\r\n\r\n" + body);
                        stream.Write(reply, 0, reply.Length);
                    }
                listener.Stop();
            });
            return new Uri("http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/list");
        }

        /// <summary>
        /// Answers one UDP query with the reply and returns the endpoint it listens on, a free port
        /// unless one is given.
        /// </summary>
        public static IPEndPoint AnswerOnce(byte[] reply, IPEndPoint at = null)
        {
            UdpClient server = new UdpClient(at ?? new IPEndPoint(IPAddress.Loopback, 0));
            Task.Run(() =>
            {
                IPEndPoint from = null;
                server.Receive(ref from);
                server.Send(reply, reply.Length, from);
                server.Close();
            });
            return (IPEndPoint)server.Client.LocalEndPoint;
        }

        /// <summary>
        /// Writes a stand-in game that saves its config's last line to seen.txt and exits with 3.
        /// </summary>
        public static void InstallGame(string directory, string gameFile, string config)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(directory, config)));
            File.WriteAllText(Path.Combine(directory, config), "echo original\n");
            File.WriteAllText(Path.Combine(directory, gameFile), "#!/bin/sh\ntail -n 1 " + config + " > seen.txt\nexit 3\n");
            Process.Start("chmod", "755 " + Path.Combine(directory, gameFile)).WaitForExit();
        }

        /// <summary>
        /// Encodes ints and null-terminated strings the way EnetDecoder reads them.
        /// </summary>
        public static byte[] Encode(params object[] fields)
        {
            List<byte> bytes = new List<byte>();
            foreach (object field in fields)
            {
                if (field is string)
                {
                    bytes.AddRange(Encoding.ASCII.GetBytes((string)field));
                    bytes.Add(0);
                    continue;
                }
                int value = (int)field;
                if (value >= 0 && value < 0x80)
                    bytes.Add((byte)value);
                else if (value >= 0 && value < 0x10000)
                    bytes.AddRange(new byte[] { 0x80, (byte)value, (byte)(value >> 8) });
                else
                {
                    bytes.Add(0x81);
                    bytes.AddRange(BitConverter.GetBytes(value));
                }
            }
            return bytes.ToArray();
        }
    }
}
