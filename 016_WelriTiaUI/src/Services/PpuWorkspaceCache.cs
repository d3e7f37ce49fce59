using System.Collections.Concurrent;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Remembers for this session, per Power BI workspace, whether it is a Premium Per User workspace,
    /// so the model handler asks the service once. A server that is not a workspace (no id) reads as
    /// Unknown and is not stored.
    /// </summary>
    internal class PpuWorkspaceCache : IPpuWorkspaceCache
    {
        private readonly ConcurrentDictionary<string, bool> workspaces = new(StringComparer.OrdinalIgnoreCase);

        public PpuStatus GetCachedPpuStatus(string workspaceId) =>
            workspaceId != null && workspaces.TryGetValue(workspaceId, out var isPpu) ? (isPpu ? PpuStatus.Ppu : PpuStatus.NotPpu) : PpuStatus.Unknown;

        public void SetCachedPpuStatus(string workspaceId, bool isPpu)
        {
            if (workspaceId != null) workspaces[workspaceId] = isPpu;
        }
    }
}
