/*
 * Registers Cube as a game module and acts as its factory for client, server-info and
 * master-server objects. Run builds an Installation for the game directory, subscribes to its exit
 * event and starts it. It then marks the game as running and raises OnGameStarted. When the
 * installation reports an exit, OnGameExited is forwarded and the running flag is cleared.
 */
using System.IO;
using LannoRix.CubeMon.Games.CubeEngineBase;

namespace LannoRix.CubeMon.Games.Cube {
	[GameModule("Cube", "2005_08_29")]
	public class Game : IGame {
		private const string name = "Cube";
		private const int protocol = 1024;

		private bool isRunning = false;
        
		#region IGame Members
		public IClient CreateClient() {
			return new Client();
		}
		
		public IServerInfo CreateServerInfo() {
			return new ServerInfo();
		}
		
		public IMasterServer CreateMasterServer() {
			return new MasterServer();
		}
		
		public bool IsRunning {
			get { return isRunning; }
		}
		
		public string Name {
			get { return name; }
		}
		
		public int Protocol {
			get { return protocol; }
		}
		
		public int DefaultPort {
			get { return Client.DefaultPort; }
		}
		
		public string DefaultGameFile {
			get { return "cube.bat"; }
		}
		
		public event GameStartEventHandler OnGameStarted;
		public event GameExitEventHandler OnGameExited;
		
		public string LocateInstallationDirectory() {
            return Installation.LocateInstallationDirectory(name, name, DefaultGameFile, "packages/base/metl3.cfg");
        }
		
		/// <summary>
		/// The event is raised before isRunning is cleared, so handlers still see IsRunning as
		/// true.
		/// </summary>
		private void installation_OnGameExited(object sender, GameExitEventArgs e) {
			if (OnGameExited != null)
				OnGameExited(this, e);
			isRunning = false;
		}
		
        public void Run(string gameDirectory, string gameFile, string server, params string[] args) {
            Installation installation = new Installation(gameDirectory, gameFile, Installation.InjectionType.OriginalStartmapConfig, "packages/base/metl3.cfg");
			installation.OnGameExited += new GameExitEventHandler(installation_OnGameExited);
			installation.Run(server, args);
			isRunning = true;
			
			if (OnGameStarted != null)
				OnGameStarted(this, new GameStartEventArgs(server, args));
        }
		
		public void Run(string gamePath, string server, params string[] args) {
			// Splits a full path, such as a directory ending in cube.bat, into a directory and a
			// file name, then passes both to the four-argument overload.
			Run(Path.GetDirectoryName(gamePath), Path.GetFileName(gamePath), server, args);
		}
		
		#endregion
	}
}
