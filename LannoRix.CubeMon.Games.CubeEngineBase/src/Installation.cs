using System;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace LannoRix.CubeMon.Games.CubeEngineBase {
    /// <summary>
    /// a shared method to fetch information about the installation of a game
    /// </summary>
    public class Installation {
        /// <summary>
        /// the type of script loading to exploit
        /// </summary>
        public enum InjectionType {
            /// <summary>
            /// use the autoexec.cfg file
            /// </summary>
            AutoexecConfig,
            /// <summary>
            /// use a startmap config, must be specified by the game varsetup class
            /// </summary>
            OriginalStartmapConfig,
            /// <summary>
            /// create an own startmap config, which overwrites map startmap options (taking effect only on singleplayer or on the first try of multilayer)
            /// </summary>
            OwnStartmapConfig
        }

        /// <summary>
        /// the type of script loading to exploit
        /// </summary>
        private InjectionType injectionType;
        /// <summary>
        /// the filepath to the cfg file to be injected with the autoconnect code
        /// </summary>
        private string injectionCfg;

        /// <summary>
        /// tries to locate the directory where the game is installed
        /// </summary>
        /// <returns>the installation directory or <tt>null</tt> if none could be found</returns>
        public static String LocateInstallationDirectory(string registryKey, string directoryName, string startupFile, string injectionCfg) {
            // The registry result wins, and Program Files is searched only when no valid registry
            // path is found.
            String path = FindInRegistry(registryKey, startupFile, injectionCfg);
            if (path == null) path = FindInProgramfiles(directoryName, startupFile, injectionCfg);

            return path;
        }
        /// <summary>
        /// tries to locate the directory where the game is installed via the registry
        /// </summary>
        /// <param name="registryKey">at which registry key to lookup an installation (key is HKCU\Software\registryKey or HKLM\Software\registryKey)</param>
        /// <param name="startupFile">the file that needs to exist once the right installation directory is found</param>
        /// <param name="injectionCfg">the cfg file that needs to exist once the right installation directory is found</param>
        /// <returns>the installation directory or <tt>null</tt> if none could be found</returns>
        private static String FindInRegistry(String registryKey, String startupFile, string injectionCfg) {
            if (registryKey == null) return null;

            // first check the current user registry, because if the user installed the game for himself, more current or contradicting informations may reside in the user's keys
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\" + registryKey)??
                              Registry.LocalMachine.OpenSubKey("Software\\" + registryKey);
            using (key)
                if (key != null && key.ValueCount > 0) {
                    String[] values = key.GetValueNames();
                    if (values.Length > 0) {
                        String path = key.GetValue(values[0]) as String;
                        if (path != null) {
                            // Both the executable and the injection cfg must exist, so a directory
                            // without the cfg is rejected even when the game is installed there.
                            if (File.Exists(Path.Combine(path, startupFile)) && File.Exists(Path.Combine(path, injectionCfg)))
                                return path;
                        }
                    }
                }
            return null;
        }
        /// <summary>
        /// tries to locate the directory where the game is installed in the program files directory
        /// </summary>
        /// <param name="directoryName">which directory to search in the program files directory</param>
        /// <param name="startupFile">the file that needs to exist once the right installation directory is found</param>
        /// <param name="injectionCfg">the cfg file that needs to exist once the right installation directory is found</param>
        /// <returns>the installation directory or <tt>null</tt> if none could be found</returns>
        private static String FindInProgramfiles(String directoryName, String startupFile, string injectionCfg) {
            if (directoryName == null) return null;

            DirectoryInfo pf = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles)); // use the environment variables here because the Program Files directory may have a different drive letter (!)
            // The wildcard matches any folder that contains directoryName, and the first folder
            // holding both files wins.
            DirectoryInfo[] subdirs = pf.GetDirectories("*" + directoryName + "*");
            foreach (DirectoryInfo directory in subdirs) {
                if (File.Exists(Path.Combine(directory.FullName, startupFile)) && File.Exists(Path.Combine(directory.FullName, injectionCfg)))
                    return directory.FullName;
            }
            return null;
        }

        /// <summary>
        /// the directory where the game is installed
        /// </summary>
        private string gameDirectory;
        /// <summary>
        /// the executable to run (with path)
        /// </summary>
        private string gameFile;
        /// <summary>
        /// the script file (to be enriched with autoconnect code)
        /// </summary>
        private ConnectionScript script;
        /// <summary>
        /// the game process (once the game has started)
        /// </summary>        
        private Process process;

        /// <summary>
        /// a list of files to cleanup afterwards (appeared through a script code injection occurred by this class instance)
        /// </summary>
        List<String> filesToCleanup = new List<string>();

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="gameDirectory">the directory where the game is installed</param>
        /// <param name="gameFile">the executable to run (with path)</param>
        public Installation(String gameDirectory, String gameFile, InjectionType injectionType, String injectionCfg) {
            this.gameDirectory = gameDirectory;
            this.gameFile = gameFile;
            this.injectionType = injectionType;
            this.injectionCfg = injectionCfg;
        }

        /// <summary>
        /// executes the executable with the given arguments and hooks the auto connect functionality, configured before
        /// </summary>
        /// <param name="server">the server to auto connect to when game started</param>
        /// <param name="args">the arguments to be passed to the executable, or <tt>null</tt></param>
        public void Run(String server, params string[] args) {
            if (gameDirectory == null || gameFile == null)
                throw new InvalidOperationException();

            try {
                // prepare script loading and evt. upload autoconnect string into config files
                string cfgPath = null, fallbackMap = null;
                switch (injectionType) {
                    // This mode copies the startmap files under a fixed name and points the game
                    // at that copy with -l, so the game's own map cfg is left untouched.
                    case InjectionType.OwnStartmapConfig:
                        string tmpcfg = Path.Combine(gameDirectory, injectionCfg);
                        // The startmap file may have a different extension, and its .cfg sibling
                        // must also exist, otherwise File.Copy throws and the run is undone.
                        string stdcfg = Path.ChangeExtension(tmpcfg, ".cfg"); // original cfg file
                        string autoexeccfg = Path.Combine(Path.GetDirectoryName(tmpcfg), "CubeMon autoconnect hack" + Path.GetExtension(tmpcfg)); // copy of original (standard) startmap cfg
                        string mapcfg = Path.ChangeExtension(autoexeccfg, ".cfg"); // copy of standard map cfg

                        // These files are listed before copying so that a copy that fails partway
                        // is still removed by ResetToOriginalState.
                        cfgPath = mapcfg;
                        filesToCleanup.Add(autoexeccfg);
                        filesToCleanup.Add(mapcfg);

                        File.Copy(tmpcfg, autoexeccfg, true);
                        File.Copy(stdcfg, mapcfg, true); //  <- this file is the cfg to be injected with connection string

                        // also add a command-line arg to the game to use this "new" cfg file as startmap
                        if (args == null) args = new string[1];
                        else Array.Resize(ref args, args.Length + 1);
                        // The quoted name must match the base name of autoexeccfg and mapcfg,
                        // because the game loads the map by that name.
                        args[args.Length - 1] = "-l\"CubeMon autoconnect hack\""; // load this map instead of standard map

                        // If the connection fails, the injected script loads the game's original
                        // startmap.
                        fallbackMap = Path.ChangeExtension(Path.GetFileName(tmpcfg), null);

                        break;
                    case InjectionType.OriginalStartmapConfig: // use the startmap cfg residing with the game
                        fallbackMap = Path.ChangeExtension(Path.GetFileName(injectionCfg), null);
                        // This falls through so the script injection also goes into the original
                        // startmap cfg, but with a fallback map set.
                        goto case InjectionType.AutoexecConfig;
                    case InjectionType.AutoexecConfig: // use the standard cfg file
                        cfgPath = Path.Combine(gameDirectory, injectionCfg);
                        break;
                    default:
                        throw new InvalidOperationException("the InjectionType is not set properly");
                }

                script = new ConnectionScript(cfgPath);
                script.InjectAutoconnect(server, fallbackMap);

                ProcessStartInfo process_start = new ProcessStartInfo();
                process_start.FileName = Path.Combine(gameDirectory, gameFile);
                // Arguments are joined with spaces and are not quoted, so any argument that needs
                // quoting must already carry its quotes.
                process_start.Arguments = args != null ? String.Join(" ", args) : null;
                process_start.WorkingDirectory = gameDirectory;
                process = new Process();
                process.StartInfo = process_start;
                // The handler is attached before Start so a game that exits quickly still triggers
                // cleanup.
                process.Exited += new EventHandler(process_Exited);
                process.EnableRaisingEvents = true;
                process.Start();
            } catch (Exception e) {
                // Any failure during setup, including a failed Start, restores the cfg and deletes
                // the copies, then wraps the error.
                ResetToOriginalState();
                throw new ApplicationException("error during game startup", e);
            }
        }

        /// <summary>
        /// reset the game to its original state (original cfgs) and cleanup any temporary files the script may have created
        /// </summary>
        private void ResetToOriginalState() {
            // Running this twice is harmless because the script reference is cleared and the
            // cleanup list is emptied.
            if (script != null) { 
                // remove autoconnect script
                if (script.Injected)
                    script.RemoveAutoconnect();
                script = null;
            }

            // delete any leftover files (originally created the Installation instance)
            foreach (String file in filesToCleanup)
                try { File.Delete(file); } catch { }
            filesToCleanup.Clear();
        }
        /// <summary>
        /// the game has exited, so remove autoconnect files
        /// </summary>
        private void process_Exited(object sender, EventArgs e) {
            // This runs on the thread that raises Exited, not on the UI thread, so OnGameExited
            // handlers must marshal any work on Forms controls.
            ResetToOriginalState();

            // fire notification event
            if (OnGameExited != null && process != null)
                OnGameExited(this, new GameExitEventArgs(process.ExitCode));
        }
        /// <summary>
        /// occurs when the game exits
        /// </summary>
        public event GameExitEventHandler OnGameExited;

        /// <summary>
        /// a class to inject the soft connection code to script language files
        /// </summary>
        /// <remarks>
        /// beware of file permissions and leftover files when using such a connection script
        /// </remarks>
        class ConnectionScript {
            /// <summary>
            /// the script file to enhance
            /// </summary>
            string cfg;

            /// <summary>
            /// denotes whether the soft connection code was injected
            /// </summary>
            bool injected = false;
            /// <summary>
            /// denotes whether the soft connection code was injected
            /// </summary>
            public bool Injected { get { return injected; } }

            /// <summary>
            /// constructor
            /// </summary>
            /// <param name="cfg">the path to the cfg file to inject the soft connection code to</param>
            public ConnectionScript(String cfg) {
                if (cfg == null)
                    throw new ArgumentNullException();
                if (!File.Exists(cfg))
                    throw new ArgumentException("cfg file does not exist: " + cfg);
                this.cfg = cfg;
            }

            /// <summary>
            /// injects the soft connection code to connect to the given server
            /// </summary>
            /// <param name="server">the server to connect to after the time has passed</param>
            /// <param name="fallbackMap">the map to load if the server does not respond in time (or <tt>null</tt> if nothing should happen then)</param>
            public void InjectAutoconnect(String server, string fallbackMap) {
                if (injected)
                    throw new InvalidOperationException("a script code is already injected");

                // keep script syntax characters out of the server address
                string safeServer = server == null ? null : System.Text.RegularExpressions.Regex.Replace(server, "[\\[\\];\"\\r\\n]", "");

                // The backup is made before the flag is set, so a failed copy leaves nothing that
                // RemoveAutoconnect would try to restore.
                File.Copy(cfg, cfg + ".bak", true);
                injected = true;

                // append some functionality
                FileStream stream = new FileStream(cfg, FileMode.Append, FileAccess.Write);
                StreamWriter writer = new StreamWriter(stream, Encoding.ASCII);
                // The format string has no {1} placeholder, so the fallback map command is built
                // but never written to the file.
                writer.Write(Environment.NewLine + String.Format(
                    /*connect to the server*/                        "sleep 3000 [ connect {0} ] " +
                                                                     "// {2}",
                    safeServer, fallbackMap != null ? "map "+fallbackMap : "",
                    "CubeMon temp connection script"));
                writer.Close();
            }

            /// <summary>
            /// removes the injected soft connection code
            /// </summary>
            /// <remarks>
            /// This method makes the file as it was before the modification. Use InjectAutoconnect before calling this method and check whether a connection was injected beforehand.
            /// </remarks>
            public void RemoveAutoconnect() {
                if (!injected) throw new InvalidOperationException("no code was injected");

                string bakfile = cfg + ".bak";
                try {
                    // The flag is cleared only after a successful restore, and if the copy throws,
                    // the .bak file stays on disk.
                    File.Copy(bakfile, cfg, true);
                    injected = false;
                    File.Delete(bakfile);
                } catch { } // do not care about these exceptions
            }

        } // end class
    }
}
