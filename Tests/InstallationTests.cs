/*
 * Runs games against game files written into a random temporary directory, which Dispose removes
 * after each test.
 */
using System;
using System.IO;
using System.Threading;
using Microsoft.Win32;
using Xunit;

namespace LannoRix.CubeMon.Tests
{
    public class InstallationTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

        [Theory]
        [InlineData(typeof(Games.ActionCube.v093.Game), "config/autoexec.cfg")]
        [InlineData(typeof(Games.Cube.Game), "packages/base/metl3.cfg")]
        public void GameSeesTheConnectLineAndItsConfigIsRestored(Type gameType, string config)
        {
            // Installs a game whose script copies the config's last line to seen.txt and exits
            // with 3; this lets the test see what Run wrote to the config while the game was
            // running.
            IGame game = (IGame)Activator.CreateInstance(gameType);
            Fakes.InstallGame(directory, game.DefaultGameFile, config);
            GameStartEventArgs started = null;
            int exitCode = 0;
            ManualResetEvent exited = new ManualResetEvent(false);
            game.OnGameStarted += (sender, e) => started = e;
            game.OnGameExited += (sender, e) => { exitCode = e.ExitCode; exited.Set(); };

            game.Run(directory, game.DefaultGameFile, "127.0.0.1");

            Assert.True(exited.WaitOne(10000));
            // IsRunning is polled because the test allows it to turn false up to five seconds
            // after the exit event.
            Assert.True(SpinWait.SpinUntil(() => !game.IsRunning, 5000));
            Assert.Equal("127.0.0.1", started.Server);
            Assert.Equal(3, exitCode);
            // seen.txt holds the config's last line as the game saw it, so Run must have appended
            // the connect line before starting the game.
            Assert.Contains("connect 127.0.0.1", File.ReadAllText(Path.Combine(directory, "seen.txt")));
            // After the exit, the config must hold only its installed text again, with no backup
            // file left behind.
            Assert.Equal("echo original\n", File.ReadAllText(Path.Combine(directory, config)));
            Assert.False(File.Exists(Path.Combine(directory, config + ".bak")));
        }

        [Fact]
        public void MissingConfigThrowsAndLeavesTheGameStopped()
        {
            IGame game = new Games.ActionCube.v092.Game();
            Directory.CreateDirectory(directory);

            // The directory holds no config, so Run must throw and leave IsRunning false.
            Assert.Throws<ApplicationException>(() => game.Run(directory, game.DefaultGameFile, "127.0.0.1"));
            Assert.False(game.IsRunning);
        }

        [Fact]
        public void RegistryEntryLocatesTheInstallation()
        {
            IGame game = new Games.ActionCube.v094.Game();
            Fakes.InstallGame(directory, game.DefaultGameFile, "config/autoexec.cfg");
            // Writes a "path" value under HKCU\Software\<game name>, which
            // LocateInstallationDirectory is expected to return; the finally block deletes the
            // key.
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey("Software\\" + game.Name))
                key.SetValue("path", directory);
            try
            {
                Assert.Equal(directory, game.LocateInstallationDirectory());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree("Software\\" + game.Name);
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }
    }
}
