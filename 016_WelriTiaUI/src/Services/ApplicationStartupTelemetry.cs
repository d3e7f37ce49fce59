using System;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Licensing.Client.Models.ActivationModels;
using WelriTia.Shared.Services;
using WelriTia.Licensing.Client;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Reports how long the application startup took, once. The normal exit is when the activation flow has
    /// finished and the license state is known, so that measurement can include license checking. A deadline
    /// reports the time anyway if activation hasn't finished by then. Also reports when the activation state
    /// changes to a known one.
    /// </summary>
    internal sealed class ApplicationStartupTelemetry
    {
        /// <summary>The deadline after which the time since launch is reported anyway.</summary>
        internal static readonly TimeSpan DefaultTimeout = TimeSpan.FromSeconds(30);

        [Localizable(false)]
        internal const string UserAction = "ApplicationStartup";

        private ITelemetry telemetry;
        private IActivationFlow activationFlow;
        private TimeSpan startupTime;
        /// <summary>
        /// Set to 1 by the first Send. Exchange makes the three possible triggers report only once,
        /// even if they race.
        /// </summary>
        private int sent;

        public ApplicationStartupTelemetry(ITelemetry telemetry, IActivationFlow activationFlow, TimeSpan startupTime)
        {
            this.telemetry = telemetry;
            this.activationFlow = activationFlow;
            this.startupTime = startupTime;
        }

        public void Start(Task activationTask, TaskScheduler scheduler, TimeSpan timeout)
        {
            // Both continuations run on the given scheduler whether the activation task succeeded,
            // faulted or was cancelled. The first one to run sends, and the other is ignored.
            activationTask.ContinueWith(_ => Send(), CancellationToken.None, TaskContinuationOptions.None, scheduler);
            // The delay is not cancelled once activation has finished. Its later Send is then a
            // no-op.
            Task.Delay(timeout).ContinueWith(_ => Send(), CancellationToken.None, TaskContinuationOptions.None, scheduler);
        }

        public void OnActivationStateChanged()
        {
            // Only a known activation state counts as finished. Changes that leave ActivationInfo
            // null keep waiting for the task or the deadline.
            if (activationFlow.ActivationInfo is not null)
            {
                Send();
            }
        }

        public void Send()
        {
            if (Interlocked.Exchange(ref sent, 1) == 1)
            {
                return;
            }

            telemetry.SetProductDetails(activationFlow);
            // Reports the duration captured at construction, not the time elapsed until this call.
            // Waiting for activation only decides when the report is sent and which product
            // details go with it.
            telemetry.TrackUserAction(UserAction, startupTime.TotalMilliseconds, UserActionOutcome.Success);
        }
    }
}
