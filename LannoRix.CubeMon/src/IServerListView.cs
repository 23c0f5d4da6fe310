/*
 * A refreshable server list view that raises game-start, master-update and server-info-update
 * events.
 */
using System;

namespace LannoRix.CubeMon
{
    public interface IServerListView
    {
        void RefreshView();

        event GameStartEventHandler GameStart;

        event EventHandler UpdateFromMaster;

        event EventHandler UpdateServerInfo;
    }
}
