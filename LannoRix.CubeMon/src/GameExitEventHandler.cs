/*
 * Delegate signature for handlers that receive a game's exit code through GameExitEventArgs.
 */
namespace LannoRix.CubeMon
{
    public delegate void GameExitEventHandler(object sender, GameExitEventArgs e);
}
