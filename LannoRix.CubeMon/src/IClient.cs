using System.Net;

namespace LannoRix.CubeMon
{
    /// <summary>
    /// IClient should be implemented by a client-communication class.
    /// </summary>
    public interface IClient
    {
        IPEndPoint Socket { get; set; }

        /// <summary>
        /// Queries the server at Socket, so Socket must be set beforehand.
        /// </summary>
        IServerInfo RequestInfo();
    }
}
