namespace LannoRix.CubeMon.Games.ActionCube.v094
{
	/// <summary>
	/// Only v0.94 replaces the server info type, to expose the extra Port column.
	/// </summary>
	[GameModuleAttribute("ActionCube", "v0.94")]
	public class Game : LannoRix.CubeMon.Games.ActionCube.Game
	{
		public override IServerInfo CreateServerInfo()
		{
			return new LannoRix.CubeMon.Games.ActionCube.v094.ServerInfo();
		}
	}
}
