/*
 * Cube-specific server info that adds a table of mode names and an optional minutes-remaining
 * value to the shared engine ServerInfo. Both constructors fill the mode table, and the endpoint
 * constructor also sets Socket.
 */
using System;
using System.Net;
using LannoRix.CubeMon.Games.CubeEngineBase;
using LannoRix.CubeMon.Games;

namespace LannoRix.CubeMon.Games.Cube {
    public class ServerInfo : LannoRix.CubeMon.Games.CubeEngineBase.ServerInfo, IServerInfoTimeLimitable {
		#region Member Variables
        private int? minRemaining;
        #endregion
		
		private void InitializeModeNames() {
			modeNames = new string[] {
				"SP",
				"DMSP",
				"ffa/default",
				"coopedit",
				"ffa/duel",
				"teamplay",
				"instagib",
				"instagib team",
				"efficiency",
				"efficiency team",
				"insta arena",
				"insta clan arena",
				"tactics arena",
				"tactics clan arena"
			};
		}
        
        #region Server Constructor
        public ServerInfo() : base() {
			InitializeModeNames();
        }

        public ServerInfo(IPEndPoint address) : base() {
			InitializeModeNames();
            Socket = address;
        }
        #endregion

        #region Properties
        [ServerInfoFormat("Clients", 8)]
        public string NumMaxClients {
            // Formats NumClients alone as text; for example, 12 connected clients gives "12".
            get { return Convert.ToString(NumClients); }
        }
		
		[ServerInfoFormat("Time", 4)]
		public int? MinRemaining {
			get { return this.minRemaining; }
			set { this.minRemaining = value; }
		}
        #endregion
    }
}
