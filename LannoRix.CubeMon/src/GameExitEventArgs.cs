/*
 * Event data that carries the integer exit code reported when a game exits.
 */
using System;

namespace LannoRix.CubeMon
{
    public class GameExitEventArgs : EventArgs
    {
        public readonly int ExitCode;

        public GameExitEventArgs(int exitCode)
        {
            this.ExitCode = exitCode;
        }
    }
}
