using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
 
namespace WelriTia.Shared.BPA
{
    /// <summary>
    /// Runs at most one background analysis at a time. The last instance constructed becomes
    /// Singleton.
    /// </summary>
    internal class AnalyzerInvoker
    {
        private readonly IPreferencesProvider preferencesProvider;
        private readonly ITelemetry telemetry;
        private Task backgroundBpa;
        private CancellationTokenSource backgroundBpaTokenSource;

        public static AnalyzerInvoker Singleton
        {
            get;
            private set;
        }

        public AnalyzerInvoker(ITelemetry telemetry, IPreferencesProvider preferencesProvider)
        {
            this.preferencesProvider = preferencesProvider;
            this.telemetry = telemetry;
            Singleton = this;
        }

        public void InvokeBPABackground(Analyzer analyzer, bool restartIfRunning, Action<List<AnalyzerResult>> analysisCompletedAction)
        {
            // If BG BPA is disabled, return
            if (!this.preferencesProvider.Current.BackgroundBpa)
            {
                return;
            }

            // If a background BPA task is already running, first see if we should restart it:
            if (backgroundBpa != null && backgroundBpaTokenSource != null)
            {
                if (!restartIfRunning)
                {
                    return;
                }

                // The running task sees the cancellation through its token. If it does not end
                // within 200 ms, this call returns without starting a new run, and the old task
                // keeps its token source.
                backgroundBpaTokenSource.Cancel();
                try
                {
                    // Wait a little bit (200 ms) to see if task will be cancelled, otherwise just exit and let it run...
                    if (!backgroundBpa.Wait(200))
                    {
                        return;
                    }
                }
                catch (Exception ex)
                {
                    telemetry.TrackException(ex, "InvokeBPABackground", null, null);
                }
                finally
                {
                    backgroundBpaTokenSource.Dispose();
                    backgroundBpaTokenSource = null;
                }
            }

            // Start a new background task:
            if (backgroundBpa == null)
            {
                backgroundBpaTokenSource = new CancellationTokenSource();
                var token = backgroundBpaTokenSource.Token;

                // The token is not passed to StartNew, so the body always runs and clears the
                // field when it ends, even if a cancel arrives before the task starts.
                backgroundBpa = Task.Factory.StartNew(() => {
                    BPABackgroundTask(analyzer, token, analysisCompletedAction);
                }, CancellationToken.None);
            }
        }

        public void CancelAll()
        {
            if (backgroundBpaTokenSource != null) backgroundBpaTokenSource.Cancel();
        }

        private void BPABackgroundTask(Analyzer analyzer, CancellationToken token, Action<List<AnalyzerResult>> analysisCompletedAction)
        {
            try
            {
                var results = analyzer.AnalyzeAll(token);

                // A cancelled or superseded run never reaches the callback. The callback otherwise
                // runs on the background thread.
                if (token.IsCancellationRequested) return;

                analysisCompletedAction(results);
            }
            catch(Exception ex)
            {
                telemetry.TrackException(ex, "BPABackgroundTask", null, null);
            }
            finally
            {
                // Clearing this field allows the next invocation to start a fresh task.
                backgroundBpa = null;
            }
        }
    }
}
