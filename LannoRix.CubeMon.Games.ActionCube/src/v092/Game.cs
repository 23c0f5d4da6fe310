/*
 * Registers the shared ActionCube behaviour unchanged as the v0.92 module.
 */
namespace LannoRix.CubeMon.Games.ActionCube.v092
{
	[GameModuleAttribute("ActionCube", "v0.92")]
	public class Game : LannoRix.CubeMon.Games.ActionCube.Game
	{
	}
}
