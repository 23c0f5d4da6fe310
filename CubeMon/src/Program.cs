/*
 * Main loads the game module assemblies found beside the executable and picks the type whose
 * GameModuleAttribute Name and Version match args[0] and args[1]. If there are fewer than three
 * arguments or no match, it lists the modules, prints usage and returns 1. It then connects the
 * console view's events to the game. "update" replaces the shared addresses array from the master
 * and queries each address, and "refresh" re-queries the kept addresses. "join" runs the game and
 * waits on the shared exited event until the game reports its exit. Main returns 0 once
 * ReadCommands stops.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading;

namespace LannoRix.CubeMon
{
    /// <summary>
    /// The console host: finds the game modules beside it, then lists, queries and joins the servers
    /// of the one named on the command line.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            List<Type> modules = new List<Type>();
            foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "LannoRix.CubeMon.Games.*.dll"))
                foreach (Type type in Assembly.LoadFrom(file).GetTypes())
                    if (type.IsDefined(typeof(GameModuleAttribute), false))
                        modules.Add(type);
            // Sorts by Name and Version joined with no separator, using ordinal comparison, so
            // "ActionCubev0.92" comes before "Cube2005_08_29".
            modules.Sort((a, b) => String.CompareOrdinal(Module(a).Name + Module(a).Version, Module(b).Name + Module(b).Version));

            Type module = args.Length < 3 ? null : modules.Find(type => Module(type).Name == args[0] && Module(type).Version == args[1]);
            if (module == null)
            {
                Console.WriteLine("Game modules:");
                foreach (Type type in modules)
                    Console.WriteLine("  {0} {1}", Module(type).Name, Module(type).Version);
                Console.WriteLine("Usage: mono CubeMon.exe <game> <version> <master-uri> [game-directory]");
                return 1;
            }

            // The module type needs a public parameterless constructor; GameModuleTests creates
            // each module the same way.
            IGame game = (IGame)Activator.CreateInstance(module);
            IMasterServer master = game.CreateMasterServer();
            master.MasterUri = new Uri(args[2]);
            // When there is no fourth argument, the directory is located at join time through
            // LocateInstallationDirectory.
            string gameDirectory = args.Length > 3 ? args[3] : null;
            ConsoleServerListView view = new ConsoleServerListView();
            // Stays empty until an update succeeds, so "refresh" before then prints "no servers".
            IPEndPoint[] addresses = new IPEndPoint[0];
            ManualResetEvent exited = new ManualResetEvent(false);

            // Queries the kept addresses, not an answer's Socket, which holds the game port on v0.94.
            void Refresh()
            {
                // Each address adds exactly one entry, whether or not its query succeeds, so the
                // table has one row per kept address.
                view.Servers.Clear();
                foreach (IPEndPoint address in addresses)
                {
                    IServerInfo info;
                    try
                    {
                        IClient client = game.CreateClient();
                        client.Socket = address;
                        info = client.RequestInfo();
                        // A null result means the reply did not fit the query (QueryTests gets
                        // null for the bytes {2, 0}), and it is handled like a failed query.
                        if (info == null)
                            throw new ApplicationException("the reply does not answer this query");
                    }
                    catch (Exception e)
                    {
                        Console.WriteLine("{0}: {1}", address, Describe(e));
                        // A blank info that has only its Socket set keeps the row in the table and
                        // still lets it be joined.
                        info = game.CreateServerInfo();
                        info.Socket = address;
                    }
                    view.Servers.Add(info);
                }
                view.RefreshView();
            }

            view.UpdateFromMaster += (sender, e) =>
            {
                IPEndPoint[] listed = master.GetServerAddresses();
                // A null result means the master could not be reached; the previous addresses are
                // kept. Exceptions from the master propagate to the catch in ReadCommands.
                if (listed == null)
                {
                    Console.WriteLine("the master server could not be reached: " + master.MasterUri);
                    return;
                }
                addresses = listed;
                Refresh();
            };
            view.UpdateServerInfo += (sender, e) => Refresh();
            view.GameStart += (sender, e) =>
            {
                // Resetting before Run keeps a Set left over from an earlier game from releasing
                // the WaitOne at once.
                exited.Reset();
                game.Run(gameDirectory ?? game.LocateInstallationDirectory(), game.DefaultGameFile, e.Server, e.Arguments);
                // Blocks the command loop until OnGameExited sets the event. If Run throws, for
                // example because the config is missing, the exception reaches the catch in
                // ReadCommands instead.
                exited.WaitOne();
            };
            game.OnGameStarted += (sender, e) => Console.WriteLine("game started, connecting to " + e.Server);
            game.OnGameExited += (sender, e) =>
            {
                Console.WriteLine("game exited with code " + e.ExitCode);
                exited.Set();
            };

            view.ReadCommands(Console.In);
            return 0;
        }

        private static GameModuleAttribute Module(Type type)
        {
            return (GameModuleAttribute)Attribute.GetCustomAttribute(type, typeof(GameModuleAttribute));
        }

        /// <summary>
        /// The message of an error and of the error inside it, on one line.
        /// </summary>
        public static string Describe(Exception e)
        {
            // Covers only one level of inner exception: "a: b" for an error whose inner error says
            // "b".
            return e.InnerException == null ? e.Message : e.Message + ": " + e.InnerException.Message;
        }
    }
}
