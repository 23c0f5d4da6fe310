/*
 * Decodes v0.94 replies, which carry the game port after the shared fields. The base decode runs
 * first, its values are copied into a v0.94 ServerInfo, and then one more integer is read as the
 * port.
 */
using LannoRix.CubeMon.Games.CubeEngineBase;

namespace LannoRix.CubeMon.Games.ActionCube.v094
{
	public class Client : LannoRix.CubeMon.Games.ActionCube.Client
	{
		protected override LannoRix.CubeMon.Games.ActionCube.ServerInfo DecodeInfo(EnetDecoder decoder)
		{
			LannoRix.CubeMon.Games.ActionCube.ServerInfo baseInfo = base.DecodeInfo(decoder);

			ServerInfo info = new ServerInfo();
			info.Description = baseInfo.Description;
			info.Map = baseInfo.Map;
			info.MaxClients = baseInfo.MaxClients;
			info.MinRemaining = baseInfo.MinRemaining;
			info.Mode = baseInfo.Mode;
			info.NumClients = baseInfo.NumClients;
			info.Ping = baseInfo.Ping;
			info.Protocol = baseInfo.Protocol;

			info.Socket = baseInfo.Socket;
			info.Port = info.Socket.Port = decoder.GetInt32();

			return info;
		}
	}

}
