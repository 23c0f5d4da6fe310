using System;
using System.IO;
using System.Net;
using Xunit;

namespace LannoRix.CubeMon.Tests
{
    /// <summary>
    /// Drives Program.Main through redirected console input and output and checks its text and its
    /// return code.
    /// </summary>
    public class ProgramTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        private readonly TextWriter console = Console.Out;

        private int Run(string input, out string output, params string[] args)
        {
            StringWriter writer = new StringWriter();
            Console.SetIn(new StringReader(input));
            // Console.Out is restored after Main returns here, and again in Dispose in case Main
            // throws first.
            Console.SetOut(writer);
            int code = Program.Main(args);
            Console.SetOut(console);
            output = writer.ToString();
            return code;
        }

        [Fact]
        public void UnknownModuleListsTheModules()
        {
            string output;
            // No module has version "v0.95", so Main prints the module list and returns 1.
            Assert.Equal(1, Run("", out output, "ActionCube", "v0.95", "http://127.0.0.1/list"));
            Assert.Contains("ActionCube v0.94", output);
            Assert.Contains("Cube 2005_08_29", output);
        }

        [Fact]
        public void UpdateListsTheServersAndJoinRunsTheGame()
        {
            // The game file name must be the v0.94 DefaultGameFile, because that is the file
            // Program runs.
            Fakes.InstallGame(directory, "actioncube.bat", "config/autoexec.cfg");
            IPEndPoint server = new IPEndPoint(IPAddress.Parse("127.0.0.77"), 28764);
            // The listing below gives no port, so the query reaches 28764 only through the
            // client's default port. The reply's last field, 28763, becomes the Socket that join
            // connects to.
            Fakes.AnswerOnce(Fakes.Encode(1, 1201, 5, 4, 12, "ac_desert", "one", 16, 28763), server);
            Uri list = Fakes.ServeList("addserver 127.0.0.77\n");

            string output;
            Assert.Equal(0, Run("update\njoin 1\nquit\n", out output, "ActionCube", "v0.94", list.ToString(), directory));

            Assert.Contains("Port", output);
            Assert.Contains("ac_desert", output);
            // Joining uses the port from the reply (28763), not the queried port (28764).
            Assert.Contains("game started, connecting to 127.0.0.77:28763", output);
            Assert.Contains("game exited with code 3", output);
            Assert.Contains("connect 127.0.0.77:28763", File.ReadAllText(Path.Combine(directory, "seen.txt")));
        }

        public void Dispose()
        {
            Console.SetOut(console);
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
        }
    }
}
