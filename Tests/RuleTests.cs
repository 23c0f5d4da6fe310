/*
 * Checks EnetDecoder's integer widths and end-of-buffer behaviour, and the rules and ordering of
 * the ActionCube ServerInfo.
 */
using System;
using System.Collections.Generic;
using LannoRix.CubeMon.Games.CubeEngineBase;
using Xunit;

namespace LannoRix.CubeMon.Tests
{
    public class RuleTests
    {
        [Fact]
        public void DecoderReadsEachWidthAndStopsAtTheEnd()
        {
            // Encodes a single byte 7, then 0x80 followed by two little-endian bytes (0x1234),
            // then 0x81 followed by four bytes (-1). The last 0x80 has only one byte after it, and
            // the test expects 0 and the end flag for it.
            EnetDecoder decoder = new EnetDecoder(new byte[] { 7, 0x80, 0x34, 0x12, 0x81, 0xFF, 0xFF, 0xFF, 0xFF, 0x80, 1 });

            Assert.Equal(7, decoder.GetInt32());
            Assert.Equal(0x1234, decoder.GetInt32());
            Assert.Equal(-1, decoder.GetInt32());
            Assert.Equal(0, decoder.GetInt32());
            Assert.True(decoder.EndOfBuffer);
            Assert.Null(decoder.GetString());
        }

        [Fact]
        public void ServerInfoRules()
        {
            Games.ActionCube.ServerInfo silent = new Games.ActionCube.ServerInfo();
            // Mode 12 is out of range, and a negative ping is expected to be stored as null.
            Assert.Throws<ArgumentOutOfRangeException>(() => silent.Mode = 12);
            silent.Ping = -5;
            Assert.Null(silent.Ping);
            silent.NumClients = 5;
            silent.MaxClients = 16;
            Assert.Equal("  5/16 ", silent.NumMaxClients);

            Games.ActionCube.ServerInfo answered = new Games.ActionCube.ServerInfo();
            answered.Ping = 40;
            List<IServerInfo> list = new List<IServerInfo> { silent, answered };
            list.Sort();
            // A server with a ping sorts ahead of one without a ping.
            Assert.Same(answered, list[0]);
        }
    }
}
