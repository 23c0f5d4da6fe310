/*
 * Extends the shared server info with ActionCube mode names, a client-count column, a sanitized
 * map name and the remaining minutes. Each column is marked with its title and display width.
 */
using System;
using LannoRix.CubeMon.Games.CubeEngineBase;

namespace LannoRix.CubeMon.Games.ActionCube
{
	public class ServerInfo : LannoRix.CubeMon.Games.CubeEngineBase.ServerInfo, IServerInfoClientsLimitable, IServerInfoTimeLimitable
	{
		private System.Nullable<int> maxClients;
		private System.Nullable<int> minRemaining;

		private void InitializeModeNames()
		{
			// Empty strings leave those positions without a name.
			modeNames = new string[]
			{
				"Team Deathmatch",
				"",
				"Deathmatch",
				"Last Man Standing",
				"Team Survivor",
				"Capture The Flag",
				"Pistol Frenzy",
				"",
				"",
				"Last Swiss Standing",
				"One Shot, One Kill",
				"Team One Shot, One Kill"
			};
		}

		public ServerInfo()
		{
			InitializeModeNames();
		}

		public ServerInfo(System.Net.IPEndPoint address)
		{
			InitializeModeNames();
			Socket = address;
		}

		[ServerInfoFormat("Clients", 8)]
		public string NumMaxClients
		{
			get
			{
				// Returns null only when both counts are missing; otherwise a missing count prints
				// as blanks, e.g. 5 of 16 gives "  5/16 ".
				if (!NumClients.HasValue && !MaxClients.HasValue) return null;
				return string.Format("{0,3:D}/{1,-3:D}", NumClients.ToString(), MaxClients.ToString());
			}
		}

		private System.Text.RegularExpressions.Regex nonAlphaRegex = new System.Text.RegularExpressions.Regex(@"[^a-zA-Z0-9/_-]", System.Text.RegularExpressions.RegexOptions.Compiled);

		[ServerInfoFormat("Map", -16)]
		public new string Map
		{
			get
			{
				return base.Map;
			}
			set
			{
				if (null != value && value.Length > 0)
				{
					// Strips every character other than letters, digits, slash, underscore and
					// hyphen, then keeps only the last slash segment, so "maps/ac_depot" becomes
					// "ac_depot".
					value = nonAlphaRegex.Replace(value, "");

					if (value.Contains("/"))
						value = System.IO.Path.GetFileName(value);
				}
				base.Map = value;
			}
		}

		public System.Nullable<int> MaxClients
		{
			get
			{
				return maxClients;
			}

			set
			{
				// Zero or negative counts are stored as null.
				if ((value == null || (value <= 0)))
					value = null;

				maxClients = value;
			}
		}

		[ServerInfoFormat("Time", 4)]
		public System.Nullable<int> MinRemaining
		{
			get
			{
				return minRemaining;
			}

			set
			{
				minRemaining = value;
			}
		}
	}
}
