/*
 * Records usage telemetry: timed user actions with an outcome, named events, exceptions, metrics
 * and error reports, each optionally tagged with string properties. Action overloads either take
 * an already measured time or take a delegate to run, with the async forms passing a cancellation
 * token through. Session, user and role identity plus GlobalProperties describe the sender, and
 * Flush sends pending data.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Marked not localizable so its event names and property strings stay untranslated.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    public interface ITelemetry
    {
        string SessionId { get; }
        bool IsEnabled { get; }
        bool IsDisabled { get; }
        string Version { get; set; }
        string RoleName { get; set; }
        string RoleInstance { get; set; }
        string UserId { get; set; }
        IDictionary<string, string> GlobalProperties { get; }

        void TrackUserAction(string userAction, double elapsedMilliseconds, UserActionOutcome outcome, IDictionary<string, string> properties = null);
        /// <summary>
        /// Takes the action as a delegate and returns a UserActionOutcome, the same type the
        /// delegate yields, instead of a caller-measured time.
        /// </summary>
        UserActionOutcome TrackUserAction(string userAction, Func<UserActionOutcome> action, IDictionary<string, string> properties = null);
        void TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);
        void TrackEvent(string eventName, double elapsedMilliseconds, IDictionary<string, string> properties = null);
        void TrackException(Exception exception, string userAction, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);
        void TrackUnhandledException(Exception exception, string userAction);
        void TrackMetric(string name, double value, IDictionary<string, string> properties = null);
        void ErrorReport(string errorReport, Exception exception, string userAction);
        void SetUserDetails(string licenseKey, string userMail);
        Task<T> TrackUserActionAsync<T>(string userAction, Func<CancellationToken, Task<T>> action, IDictionary<string, string> properties = null, CancellationToken cancellationToken = default);
        Task TrackUserActionAsync(string userAction, Func<CancellationToken, Task> action, IDictionary<string, string> properties = null, CancellationToken cancellationToken = default);
        void TrackException(Exception exception, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null);
        void Flush();
        /// <summary>
        /// Bounds the flush by a timeout in milliseconds, unlike the parameterless overload.
        /// </summary>
        void Flush(int timeoutMilliseconds);
    }
}
