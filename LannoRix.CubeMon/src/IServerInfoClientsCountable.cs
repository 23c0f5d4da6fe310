/*
 * Extends server info with a nullable count of current clients.
 */
namespace LannoRix.CubeMon
{
    public interface IServerInfoClientsCountable : IServerInfo
    {
        int? NumClients { get; set; }
    }
}
