using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    internal static class TelemetryUserActionExtensions
    {
        /// <summary>Records a user action that has no duration or outcome of its own (it happened).</summary>
        public static void TrackUserAction(this ITelemetry telemetry, string userAction) => telemetry?.TrackUserAction(userAction, 0, UserActionOutcome.Success);
    }
}
