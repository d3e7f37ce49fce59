/*
 * Adapts the IPpuWorkspaceCache, which is keyed by workspace id, to Server objects by taking the
 * id from the connection info. A null cache reads as Unknown and ignores writes, so callers need
 * no null check.
 */
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    static class PpuWorkspaceCacheExtensions
    {
        public static PpuStatus GetCachedPpuStatus(this IPpuWorkspaceCache cache, Server server)
        {
            if (cache is null)
                return PpuStatus.Unknown;

            string workspaceId = server.ConnectionInfo.GetPbiPremiumWorkspaceId();

            return cache.GetCachedPpuStatus(workspaceId);
        }

        public static void SetCachedPpuStatus(this IPpuWorkspaceCache cache, Server server, bool isPpu)
        {
            if (cache is null)
                return;

            string workspaceId = server.ConnectionInfo.GetPbiPremiumWorkspaceId();

            cache.SetCachedPpuStatus(workspaceId, isPpu);
        }
    }
}
