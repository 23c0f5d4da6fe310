/*
 * Contract for one game: its name, protocol and default port, factories for its server-info,
 * client and master-server objects, lookup of its install directory, and Run overloads that take
 * either a directory plus a file or one path.
 */
namespace LannoRix.CubeMon
{
    public interface IGame
    {
        string Name { get; }

        int Protocol { get; }

        int DefaultPort { get; }

        bool IsRunning { get; }

        string DefaultGameFile { get; }

        IServerInfo CreateServerInfo();

        IClient CreateClient();

        IMasterServer CreateMasterServer();

        string LocateInstallationDirectory();

        void Run(string gameDirectory, string gameFile, string server, params string[] args);

        void Run(string gamePath, string server, params string[] args);

        event GameStartEventHandler OnGameStarted;
        event GameExitEventHandler OnGameExited;
    }
}
