/*
 * Defines five Kb update outcomes and an async check-and-update call that returns one, given a
 * user Kb path, an optional installed path and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.AI.KbSearcher
{
    internal enum KbUpdateResult
    {
        CheckSkipped,
        UpToDate,
        Updated,
        UnsupportedSchema,
        Failed
    }

    internal interface IKbUpdateService
    {
        Task<KbUpdateResult> CheckAndUpdateAsync(string userKbPath, string installedKbPath = null, CancellationToken cancellationToken = default);
    }
}
