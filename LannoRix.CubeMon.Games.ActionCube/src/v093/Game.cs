/*
 * Registers the shared ActionCube behaviour unchanged as the v0.93 module.
 */
namespace LannoRix.CubeMon.Games.ActionCube.v093
{
	[GameModuleAttribute("ActionCube", "v0.93")]
	public class Game : LannoRix.CubeMon.Games.ActionCube.Game
	{
	}
}
