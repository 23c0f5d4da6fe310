/*
 * Adds a nullable Port column, three wide, that stays null until it is set from a v0.94 reply.
 */
using System;
using LannoRix.CubeMon.Games.CubeEngineBase;

namespace LannoRix.CubeMon.Games.ActionCube.v094
{
	public class ServerInfo : LannoRix.CubeMon.Games.ActionCube.ServerInfo
	{
		private System.Nullable<int> port = null;

		[ServerInfoFormat("Port", 3)]
		public System.Nullable<int> Port
		{
			get
			{
				return port;
			}
			set
			{
				port = value;
			}
		}
	}
}
