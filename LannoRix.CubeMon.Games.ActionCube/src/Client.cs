/*
 * Queries an ActionCube server for its status. RequestInfo pings the socket endpoint, times the
 * round trip and passes the reply to DecodeInfo, which reads the fields in a fixed order into a
 * ServerInfo. Subclasses override DecodeInfo to read further trailing fields after the shared
 * ones.
 */
using System;
using System.Text;
using System.Net;
using LannoRix.CubeMon.Games.CubeEngineBase;

namespace LannoRix.CubeMon.Games.ActionCube
{
	public class Client : IClient
	{
		private IPEndPoint socket;

		public IPEndPoint Socket
		{
			get { return socket; }
			set
			{
				socket = value;

				// A port of 0 is replaced with DefaultPort on the assigned endpoint object itself,
				// so RequestInfo's port check passes after any non-null assignment.
				if (null != socket && socket.Port == 0)
					socket.Port = DefaultPort;
			}
		}

		private static readonly int defaultPort = 28764;

		public static int DefaultPort
		{
			get { return defaultPort; }
		}

		protected virtual ServerInfo DecodeInfo(EnetDecoder decoder)
		{
			// A copy of the query socket, whose port v0.94 overwrites with the game port.
			ServerInfo info = new ServerInfo(new System.Net.IPEndPoint(socket.Address, socket.Port));
			// The first integer of the reply is read and discarded. The reads below must stay in
			// the reply's field order, because subclasses continue reading where this method
			// stops.
			decoder.GetInt32();
			info.Ping = null;
			info.Protocol = decoder.GetInt32();
			info.Mode = decoder.GetInt32();
			info.NumClients = decoder.GetInt32();
			info.MinRemaining = decoder.GetInt32();
			info.Map = decoder.GetString();
			info.Description = decoder.GetString();
			info.MaxClients = decoder.GetInt32();
			return info;
		}

		public IServerInfo RequestInfo()
		{
			if (null == socket || socket.Port == 0)
				throw new InvalidOperationException("socket must be set properly");

			Ping ping = new Ping(socket);
			System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
			byte[] data = null;

			timer.Start();
			try
			{
				data = ping.Send();
			}
			catch (Exception ex)
			{
				throw new ApplicationException("Could not ping the server", ex);
			}
			timer.Stop();

			// A null or empty reply returns null rather than throwing; only failures inside Send
			// are wrapped in an exception.
			if (data != null && data.Length > 0)
			{
				EnetDecoder decoder = new EnetDecoder(data);
				ServerInfo info = this.DecodeInfo(decoder);
				info.Ping = (int)timer.ElapsedMilliseconds;
				return info;
			}
			else return null;
		}

	}
}
