/*
 * Contract for a master server, addressed by a URI, that returns server endpoints.
 */
using System;
using System.Net;

namespace LannoRix.CubeMon
{
    public interface IMasterServer
    {
        Uri MasterUri { get; set; }

        IPEndPoint[] GetServerAddresses();
    }
}
