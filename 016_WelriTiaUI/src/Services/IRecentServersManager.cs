namespace WelriTia.UI.Services;

using System.Collections.Generic;
using WelriTia.Properties;
using WelriTia.UI.Dialogs;

/// <summary>Service that manages the recent/pinned server connection profiles.</summary>
internal interface IRecentServersManager
{
    /// <summary>
    /// Recent is a single profile, apart from this full history list.
    /// </summary>
    IReadOnlyList<ConnectionProfile> RecentHistory { get; }

    ConnectionProfile Recent { get; }

    /// <summary>True when at least one recently-used server exists.</summary>
    bool HasAnyServers { get; }

    /// <summary>
    /// Pinning and removal are keyed by server name, while Add and Update take a whole profile.
    /// </summary>
    bool IsPinned(string serverName);

    void Add(ConnectionProfile profile);

    void Update(ConnectionProfile profile);

    void Remove(string serverName);

    void Pin(string serverName);

    void Unpin(string serverName);

    /// <summary>Returns up to <paramref name="cap"/> servers in display order.</summary>
    IReadOnlyList<ConnectionProfile> GetOrdered(int cap);

    /// <summary>
    /// Afterwards HasAnyServers is expected to report that no servers remain.
    /// </summary>
    void Clear();
}
