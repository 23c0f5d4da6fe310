/*
 * Delegate signature for handlers that receive the server and arguments of a game start.
 */
namespace LannoRix.CubeMon
{
    public delegate void GameStartEventHandler(object sender, GameStartEventArgs e);
}
