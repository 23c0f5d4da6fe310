/*
 * Base for the versioned ActionCube game modules. It creates the client, server info and master
 * server objects, finds the installation, and launches the game through an Installation that
 * injects the server connect line into the autoexec config. IsRunning turns true after launch and
 * false once the installation reports that the game exited.
 */
using LannoRix.CubeMon.Games.CubeEngineBase;
using System.IO;

namespace LannoRix.CubeMon.Games.ActionCube
{
	public abstract class Game : IGame
	{
		private const string name = "ActionCube";
		private const int protocol = 1024;

		private bool isRunning = false;

		public virtual IClient CreateClient()
		{
			return new LannoRix.CubeMon.Games.ActionCube.Client();
		}

		public virtual IServerInfo CreateServerInfo()
		{
			return new LannoRix.CubeMon.Games.ActionCube.ServerInfo();
		}

		public virtual IMasterServer CreateMasterServer()
		{
			return new LannoRix.CubeMon.Games.CubeEngineBase.MasterServer();
		}

		public bool IsRunning
		{
			get { return isRunning; }
		}

		public string Name
		{
			get { return name; }
		}

		public int Protocol
		{
			get { return protocol; }
		}

		public int DefaultPort
		{
			get { return Client.DefaultPort; }
		}


		public string DefaultGameFile
		{
			get { return "actioncube.bat"; }
		}

		#region IGame Members

		public event GameStartEventHandler OnGameStarted;

		public event GameExitEventHandler OnGameExited;

		private void installation_OnGameExited(object sender, GameExitEventArgs e)
		{
			// Subscribers are notified before isRunning is cleared, so IsRunning still reads true
			// inside their handlers.
			if (null != OnGameExited)
				OnGameExited(this, e);

			isRunning = false;
		}

		public string LocateInstallationDirectory()
		{
			return Installation.LocateInstallationDirectory(name, name, this.DefaultGameFile, "config/autoexec.cfg");
		}

		public void Run(string gameDirectory, string gameFile, string server, params string[] args)
		{
			// The connect line is injected into the game's autoexec config.
			Installation installation = new Installation(gameDirectory, gameFile, Installation.InjectionType.AutoexecConfig, "config/autoexec.cfg");
			installation.OnGameExited += new GameExitEventHandler(installation_OnGameExited);
			installation.Run(server, args);
			// Set only after installation.Run returns, so an exception there leaves IsRunning
			// false and raises no start event.
			isRunning = true;
			if (OnGameStarted != null)
				OnGameStarted(this, new GameStartEventArgs(server, args));
		}

		public void Run(string gamePath, string server, params string[] args)
		{
			// Splits a full path, so games/ac/actioncube.bat becomes directory games/ac and file
			// actioncube.bat.
			this.Run(Path.GetDirectoryName(gamePath), Path.GetFileName(gamePath), server, args);
		}
		#endregion
	}
}
