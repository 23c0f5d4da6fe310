/*
 * Event data for a game start that holds a server string and extra arguments; the arguments array
 * is stored by reference, not copied.
 */
using System;

namespace LannoRix.CubeMon
{
    public class GameStartEventArgs : EventArgs
    {
        public readonly string Server;
        public readonly string[] Arguments;

        public GameStartEventArgs(
            string server,
            params string[] arguments)
        {
            this.Server = server;
            this.Arguments = arguments;
        }
    }
}
