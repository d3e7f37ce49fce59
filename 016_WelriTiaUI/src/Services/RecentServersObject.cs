using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services;

/// <summary>What RecentServers.json holds: the last server, the history (oldest first) and the pinned server names.</summary>
internal class RecentServersObject
{
    public ConnectionProfile? Recent { get; set; }
    public List<ConnectionProfile> RecentHistory { get; set; } = [];
    public List<string> Pinned { get; set; } = [];
}
