using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared;

namespace WelriTia.Shared.Services;

internal class SafeDataOperationsHandler
{
    private readonly ISimpleMessageDialogService messageDialogs;
    private readonly ITelemetry telemetry;
    private readonly SynchronizationContext synchronizationContext;
    /// <summary>
    /// Admits one data operation at a time per instance. The certificate retry below runs while the
    /// slot is still held.
    /// </summary>
    private readonly SemaphoreSlim connectionSemaphore = new SemaphoreSlim(1, 1);

    public SafeDataOperationsHandler(ISimpleMessageDialogService messageDialogService, ITelemetry telemetry)
    {
        this.messageDialogs = messageDialogService;
        this.telemetry = telemetry;
        // Captured at construction, so the instance must be created on the UI thread. The
        // certificate prompt is marshalled back to this context.
        synchronizationContext = SynchronizationContext.Current!;
    }

    public async Task<T?> RunAsync<T>(Func<Task<T?>> asyncDataOp, Func<T?> emptyResult, TableImportSettings settings)
    {
        // Continuations run on pool threads from here on, which is why UI work goes through
        // synchronizationContext.Send.
        await connectionSemaphore.WaitAsync().ConfigureAwait(false);
        try
        {
            // Avoid triggering the (potentially long) auto-detection flows against a known
            // cached-bad credential within a single batch detect. The user can clear
            // NeedsNewCredentials to retry.
            if (settings.NeedsNewCredentials)
            {
                telemetry.TrackEvent("SafeDataOperationsHandler:SkippedDueToNeedsNewCredentials", new Dictionary<string, string> { { "ServerType", settings.ServerType.ToString() } });
                // The operation is never invoked for a connection already flagged. The caller gets
                // its empty placeholder instead.
                return emptyResult();
            }

            return await asyncDataOp().ConfigureAwait(false);
        }
        catch (Exception ex)
        {
            telemetry.TrackException(ex, "SafeDataOperationsHandler:RunAsync", new Dictionary<string, string> { { "ServerType", settings.ServerType.ToString() } });
            if (SqlConnectionHelper.IsAuthenticationCancelled(ex))
            {
                // Flag the connection as needing new credentials so that the Update All Schemas Threadpool worker
                // does not trigger another Credentials Dialog later on. It can still be updated manually.
                settings.NeedsNewCredentials = true;
                // The original exception is already recorded in telemetry above. Callers only see
                // a plain cancellation.
                throw new OperationCanceledException();
            }

            if (SqlConnectionHelper.IsCertificateChainNotTrusted(ex))
            {
                var retry = false;
                // Send blocks this pool thread until the user has answered the prompt on the UI
                // thread.
                synchronizationContext.Send(_ => retry = SqlConnectionHelper.HandleCertificateChainNotTrusted(messageDialogs, settings, ex), null);
                if (retry)
                {
                    // Add our new connection string option and retry once.
                    settings.Options["TrustServerCertificate"] = "true";
                    // Retried exactly once. If this call throws, the exception leaves directly,
                    // without telemetry or setting NeedsNewCredentials.
                    return await asyncDataOp().ConfigureAwait(false);
                }
            }

            // Flag the connection as needing new credentials so that the Update All Schemas Threadpool worker
            // does not trigger other connection error messages later on. It can still be updated manually.
            settings.NeedsNewCredentials = true;
            // Rethrow keeps the original stack trace.
            throw;
        }
        finally
        {
            connectionSemaphore.Release();
        }
    }

    public async Task RunAsync(Func<Task> asyncDataOp, TableImportSettings settings)
    {
        // Adapts a void operation to the generic path, with null as both result and empty result.
        await RunAsync<object>(async () =>
        {
            await asyncDataOp().ConfigureAwait(false);
            return null;
        }, () => null, settings).ConfigureAwait(false);
    }
}
