/*
 * Extends server info with a nullable MinRemaining value for time-limited servers.
 */
namespace LannoRix.CubeMon
{
    public interface IServerInfoTimeLimitable : IServerInfo
    {
        int? MinRemaining { get; set; }
    }
}
