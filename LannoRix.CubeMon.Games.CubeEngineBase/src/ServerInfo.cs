/*
 * Holds one game server's query results, with setters that normalise input: a negative ping or an
 * empty map name is stored as null, and a mode index must fall within the protected modeNames
 * table, which ModeName reads through. Servers order by ping, and formatting passes the object
 * itself to String.Format.
 */
using System;
using System.Net;
using LannoRix.CubeMon;


namespace LannoRix.CubeMon.Games.CubeEngineBase
{
	
	public abstract class ServerInfo : IServerInfoClientsCountable
	{
		private IPEndPoint socket;
		private string description;
		private string map;
		private int? mode;
		private int? ping;
		private int? protocol;
		private int? numClients;
		/// <summary>
		/// Empty by default, so any non-null Mode throws until a derived class assigns names.
		/// </summary>
		protected string[] modeNames = new string[0];


		[ServerInfoFormat("Ping", -6)]
		public int? Ping
		{
			get
			{
				return ping;
			}
			set
			{
				if (!value.HasValue || (value.Value >= 0))
				{
					ping = value;
				}
				else
				{
					ping = null;
				}
			}
		}



		[ServerInfoFormat("Map", -16)]
		public string Map
		{
			get
			{
				return map;
			}
			set
			{
				map = value;
				if (map != null && map.Length == 0)
				{
					map = null;
				}
			}
		}


		public int? Mode
		{
			get
			{
				return mode;
			}
			set 
			{
				// With three mode names, 0 to 2 are stored and 3 or -1 throws.
				if (value == null || (value >= 0 && value < modeNames.Length))
				{
					mode = value;
				}
				else
				{
					throw new ArgumentOutOfRangeException();
				}

			}
		}


		[ServerInfoFormat("Mode", -24)]
		public string ModeName
		{
			get
			{
				return mode.HasValue ? modeNames[mode.Value] : null;
			}
		}


		[ServerInfoFormat("Description", -24)]
		public string Description
		{
			get
			{
				return description;
			}
			set
			{
				description = value;
			}
		}


		[ServerInfoFormat("Address", -20)]
		public IPEndPoint Socket
		{
			get
			{
				return socket;
			}
			set
			{
				socket = value;
			}
		}


		public int? Protocol
		{
			get
			{
				return protocol;
			}
			set
			{
				protocol = value;
			}
		}


		public int? NumClients
		{
			get
			{
				return numClients;
			}
			set
			{
				numClients = value;
			}
		}


		public int CompareTo(IServerInfo other)
		{
			// An unknown ping compares as 999, so a server at 40 sorts before one without a ping.
			return (Ping ?? 999).CompareTo(other.Ping ?? 999);
		}


		public string ToString(string format, IFormatProvider formatProvider)
		{
			// The object is the only format argument, so the format string refers to it as {0}.
			return String.Format(formatProvider, format, this);
		}
	}
}
