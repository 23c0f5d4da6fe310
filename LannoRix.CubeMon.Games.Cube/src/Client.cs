/*
 * Queries a Cube game server for its status. RequestInfo pings the endpoint held in Socket and
 * times the round trip, then unmasks the reply and decodes it into a ServerInfo. Socket must be
 * set before calling it, and a zero port is replaced with the default when assigned.
 */
using System;
using System.Net;
using LannoRix.CubeMon.Games.CubeEngineBase;
using System.Diagnostics;

namespace LannoRix.CubeMon.Games.Cube {
	public class Client : IClient {
		private static readonly int defaultPort = 28766;
		
		private IPEndPoint socket;
		public IPEndPoint Socket {
			get { return socket; }
			set {
				socket = value;
				// Only port 0 is replaced, so an endpoint built with an explicit port keeps it;
				// port 0 becomes 28766.
				if (socket != null && socket.Port == 0)
					socket.Port = DefaultPort;
			}
		}
		
		public Client() {
		}
		
		public static int DefaultPort {
			get { return defaultPort; }
		}
		
		[DebuggerStepThrough]
		public IServerInfo RequestInfo() {
			if (socket == null || socket.Port == 0)
				throw new InvalidOperationException("socket must be set properly");
			
			ServerInfo retval = new ServerInfo(socket);
			
			Ping pinger = new Ping(socket);
			Stopwatch timer = new Stopwatch();
			timer.Start();
			byte[] res = null;
			try {
				res = pinger.Send();
			} catch (Exception ex) {
				throw new ApplicationException("Could not ping server", ex);
			}
			timer.Stop();
			if (res == null)
				return null;
			
			// Starts at index 1, so the first byte stays as received and every later byte is XORed
			// with 0x61.
			for(int i = 1; i < res.Length; i++)
				res[i] ^= 0x61;
			
			if (res != null && res.Length > 0) {
				EnetDecoder dec = new EnetDecoder(res);
				// The first integer is skipped; the remaining fields must be read in exactly this
				// order.
				dec.GetInt32();
				
				retval.Ping = (int)timer.ElapsedMilliseconds;
				retval.Protocol = dec.GetInt32();
				retval.Mode = dec.GetInt32();
				retval.NumClients = dec.GetInt32();
				retval.MinRemaining = dec.GetInt32();
				retval.Map = dec.GetString();
				retval.Description = dec.GetString();
			}
			
			return retval;
		}
	}
}
