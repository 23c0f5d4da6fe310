/*
 * Contract for one server's details that is comparable and formattable; its nullable members let
 * unknown values stay unset, and ModeName is read-only.
 */
using System;
using System.Net;

namespace LannoRix.CubeMon
{
    public interface IServerInfo : IComparable<IServerInfo>, IFormattable
    {
        IPEndPoint Socket { get; set; }

        string Description { get; set; }

        string Map { get; set; }

        int? Mode { get; set; }

        string ModeName { get; }

        int? Ping { get; set; }

        int? Protocol { get; set; }
    }
}
