namespace LannoRix.CubeMon.Games.ActionCube.v094
{
	/// <summary>
	/// Only v0.94 replaces the client and server info types, to read and expose the extra Port column.
	/// </summary>
	[GameModuleAttribute("ActionCube", "v0.94")]
	public class Game : LannoRix.CubeMon.Games.ActionCube.Game
	{
		public override IClient CreateClient()
		{
			return new LannoRix.CubeMon.Games.ActionCube.v094.Client();
		}

		public override IServerInfo CreateServerInfo()
		{
			return new LannoRix.CubeMon.Games.ActionCube.v094.ServerInfo();
		}
	}
}
