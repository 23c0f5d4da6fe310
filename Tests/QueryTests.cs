/*
 * Queries fake masters and fake UDP servers on loopback and checks the master list parsing, the
 * decoding of each game's reply, and the failure results.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Xunit;

namespace LannoRix.CubeMon.Tests
{
    public class QueryTests
    {
        [Fact]
        public void MasterListGivesTheAddserverEndpoints()
        {
            IGame game = new Games.ActionCube.v093.Game();
            IMasterServer master = game.CreateMasterServer();
            // The list is served three times, once for each call below.
            master.MasterUri = Fakes.ServeList("addserver 127.0.0.1\nremark\naddserver master.invalid\naddserver 127.0.0.2 28763\n", 3);
            IPEndPoint[] servers = null;

            // each call gives its connection back, so repeated updates never wait for a free one
            Assert.True(Task.Run(() => { for (int i = 0; i < 3; i++) servers = master.GetServerAddresses(); }).Wait(10000));

            // The "remark" line and the host that cannot be resolved are dropped, and a port
            // written after the address is not kept: both endpoints come back with port 0.
            Assert.Equal(new[] { "127.0.0.1:0", "127.0.0.2:0" }, servers.Select(server => server.ToString()));
            IClient client = game.CreateClient();
            client.Socket = servers[0];
            // Setting a client's Socket to an endpoint with port 0 gives it the game's
            // DefaultPort.
            Assert.Equal(game.DefaultPort, client.Socket.Port);
        }

        [Fact]
        public void MasterFailures()
        {
            IMasterServer master = new Games.Cube.Game().CreateMasterServer();
            // Without a MasterUri the call throws; when the URI's port is closed it returns null.
            Assert.Throws<InvalidOperationException>(() => master.GetServerAddresses());

            System.Net.Sockets.TcpListener closed = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            closed.Start();
            master.MasterUri = new Uri("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/list");
            closed.Stop();
            Assert.Null(master.GetServerAddresses());
        }

        [Fact]
        public void CubeReplyIsDecoded()
        {
            byte[] reply = Fakes.Encode(1, 1024, 5, 3, 12, "metl3", "fun server");
            // Every byte after the first is XOR-ed with 0x61, and the Cube client is expected to
            // reverse this and decode the listed values.
            for (int i = 1; i < reply.Length; i++)
                reply[i] ^= 0x61;
            IClient client = new Games.Cube.Game().CreateClient();
            client.Socket = Fakes.AnswerOnce(reply);

            Games.Cube.ServerInfo info = Assert.IsType<Games.Cube.ServerInfo>(client.RequestInfo());

            Assert.Equal(1024, info.Protocol);
            Assert.Equal("teamplay", info.ModeName);
            Assert.Equal(3, info.NumClients);
            Assert.Equal(12, info.MinRemaining);
            Assert.Equal("metl3", info.Map);
            Assert.Equal("fun server", info.Description);
            Assert.NotNull(info.Ping);
            // the query's socket is closed once the reply is in
            string server = string.Concat(client.Socket.Address.GetAddressBytes().Reverse().Select(b => b.ToString("X2"))) + ":" + client.Socket.Port.ToString("X4");
            Assert.DoesNotContain(File.ReadLines("/proc/net/udp"), line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)[2] == server);
        }

        [Fact]
        public void FailedQueries()
        {
            IClient client = new Games.Cube.Game().CreateClient();
            client.Socket = Fakes.AnswerOnce(new byte[] { 2, 0 });
            // A reply of {2, 0} does not match the query, so the result is null rather than an
            // exception.
            Assert.Null(client.RequestInfo());

            client.Socket = new IPEndPoint(client.Socket.Address, client.Socket.Port);
            // The endpoint answers only once, so a second query there must throw
            // ApplicationException.
            Assert.Throws<ApplicationException>(() => client.RequestInfo());
        }

        [Fact]
        public void ActionCubeReplyGivesMaxClientsAndTheMapFileName()
        {
            IClient client = new Games.ActionCube.v093.Game().CreateClient();
            client.Socket = Fakes.AnswerOnce(Fakes.Encode(1, 1128, 5, 4, 9, "maps/ac_desert", "ac server", 16));

            Games.ActionCube.ServerInfo info = Assert.IsType<Games.ActionCube.ServerInfo>(client.RequestInfo());

            Assert.Equal(client.Socket, info.Socket);
            Assert.Equal("Capture The Flag", info.ModeName);
            Assert.Equal(4, info.NumClients);
            Assert.Equal(16, info.MaxClients);
            // The "maps/" prefix is removed from the map name.
            Assert.Equal("ac_desert", info.Map);
            Assert.Equal("ac server", info.Description);
        }

        [Fact]
        public void V094ReplyAlsoGivesTheGamePort()
        {
            IClient client = new Games.ActionCube.v094.Game().CreateClient();
            client.Socket = Fakes.AnswerOnce(Fakes.Encode(1, 1201, 0, 2, 10, "ac_depot", "v94", 8, 28763));

            Games.ActionCube.v094.ServerInfo info = Assert.IsType<Games.ActionCube.v094.ServerInfo>(client.RequestInfo());

            Assert.Equal(8, info.MaxClients);
            Assert.Equal(28763, info.Port);
            // The game port from a v0.94 reply replaces the queried port in Socket.
            Assert.Equal(28763, info.Socket.Port);
        }
    }
}
