/*
 * Extends server info with a nullable maximum number of clients.
 */
namespace LannoRix.CubeMon
{
    public interface IServerInfoClientsLimitable : IServerInfo
    {
        int? MaxClients { get; set; }
    }
}
