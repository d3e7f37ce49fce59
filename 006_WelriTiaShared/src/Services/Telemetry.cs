/*
 * Wraps an Application Insights TelemetryClient so the rest of the program reports events,
 * metrics, exceptions and timed user actions through one object. The constructor builds a
 * configuration in a fixed order: connection string, a RetainInitializer, a channel from the
 * supplied factory, a processor chain that routes items through SensitiveProcessor, then the
 * client with hashed identity and platform global properties. Exceptions are not sent as exception
 * telemetry but as "Exception" events whose properties come from ExceptionProperties. A weak table
 * keyed by exception object makes a repeat report of the same instance either drop out or gain a
 * FirstReportedAs property. Every tracking method ends in TrackEvent or TrackMetric, which return
 * early when telemetry is disabled and flush synchronously when AutoFlush is set.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Channel;
using Microsoft.ApplicationInsights.DataContracts;
using Microsoft.ApplicationInsights.Extensibility;
using Microsoft.ApplicationInsights.WindowsServer.TelemetryChannel;


namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Implements ITelemetry. Each instance owns one TelemetryClient and its own reported-exception
    /// table, so duplicate detection only covers reports made through the same object.
    /// </summary>
    internal class Telemetry : ITelemetry
    {
        /// <summary>
        /// Created once in the constructor; every property, global property and track call goes
        /// through it.
        /// </summary>
        private readonly TelemetryClient telemetryClient;

        /// <summary>
        /// Length limit handed to ExceptionFormatter.FormatExceptionChain for the text of the
        /// Exception property.
        /// </summary>
        internal const int MaxPropertyLength = 8192;

        /// <summary>
        /// When true, TrackEvent and TrackMetric call telemetryClient.Flush after every item they
        /// send, which blocks the caller on each call.
        /// </summary>
        public bool AutoFlush { get; set; }

        /// <summary>
        /// Both read the client's live state, which follows TelemetryConfiguration.DisableTelemetry
        /// as set from the disabled constructor argument.
        /// </summary>
        public bool IsEnabled => telemetryClient.IsEnabled();
        public bool IsDisabled => !telemetryClient.IsEnabled();

        /// <summary>
        /// These accessors read and write the client's shared context directly, so a value set here
        /// is stamped on every item sent afterwards; RoleInstance starts as the hashed
        /// user/machine/domain string set in the constructor.
        /// </summary>
        public string SessionId { get => telemetryClient.Context.Session.Id; set => telemetryClient.Context.Session.Id = value; }
        public string Version { get => telemetryClient.Context.Component.Version; set => telemetryClient.Context.Component.Version = value; }
        public string RoleName { get => telemetryClient.Context.Cloud.RoleName; set => telemetryClient.Context.Cloud.RoleName = value; }
        public string RoleInstance { get => telemetryClient.Context.Cloud.RoleInstance; set => telemetryClient.Context.Cloud.RoleInstance = value; }
        public string UserId { get => telemetryClient.Context.User.Id; set => telemetryClient.Context.User.Id = value; }

        public void SetUserDetails(string licenseKey, string userMail = null)
        {
            // A null or empty license key leaves UserId unchanged. Otherwise the hashed input is
            // the key alone, or the key with the mail appended, so the same key with and without a
            // mail gives different ids.
            if (string.IsNullOrEmpty(licenseKey)) return;

            UserId = Crypto.Hash(string.IsNullOrEmpty(userMail) ? licenseKey : licenseKey + userMail, true);
        }

        /// <summary>
        /// Live view of the context's dictionary, not a copy: writes here are added to every later
        /// item. The constructor fills it from PlatformProperties.
        /// </summary>
        public IDictionary<string, string> GlobalProperties => telemetryClient.Context.GlobalProperties;

        /// <summary>
        /// Supplies a factory that builds a ServerTelemetryChannel storing unsent items in
        /// cacheFolder with the given storage and buffer limits. The factory runs inside the
        /// internal constructor, after DisableTelemetry and the connection string are set, and
        /// initializes the channel with that same configuration.
        /// </summary>
        public Telemetry(string cacheFolder, bool disabled) : this(disabled, config =>
        {
            var channel = new ServerTelemetryChannel
            {
                StorageFolder = cacheFolder,
                MaxTransmissionStorageCapacity = 16777216,
                MaxTransmissionBufferCapacity = 1048576
            };
            channel.Initialize(config);
            return channel;
        })
        { }

        /// <summary>
        /// Applied to every configuration built by the internal constructor, whichever channel the
        /// factory returns.
        /// </summary>
        private const string ConnectionString = "InstrumentationKey=00000000-0000-0000-0000-000000000000;IngestionEndpoint=https://westeurope-1.in.applicationinsights.azure.com/;LiveEndpoint=https://westeurope.livediagnostics.monitor.azure.com/;ApplicationId=00000000-0000-0000-0000-000000000000";

        /// <summary>
        /// Maps each reported exception object to the user action it was first reported under.
        /// ConditionalWeakTable compares keys by reference and does not keep the exceptions alive,
        /// so entries vanish once an exception is collected. TryAdd fails for an instance already
        /// present, which is how repeats are spotted.
        /// </summary>
        private readonly ConditionalWeakTable<Exception, ReportedException> reportedExceptions = new();

        /// <summary>
        /// The processor chain is built before the TelemetryClient is created, so items sent by the
        /// client pass through SensitiveProcessor.
        /// </summary>
        internal Telemetry(bool disabled, Func<TelemetryConfiguration, ITelemetryChannel> createChannel)
        {
            var config = TelemetryConfiguration.CreateDefault();
            config.DisableTelemetry = disabled;
            config.ConnectionString = ConnectionString;
            // RetainInitializer is registered here so it runs on every item this configuration's
            // client tracks.
            config.TelemetryInitializers.Add(new RetainInitializer());
            config.TelemetryChannel = createChannel(config);

            var builder = config.DefaultTelemetrySink.TelemetryProcessorChainBuilder;
            builder.Use(next => new SensitiveProcessor(next));
            // Build installs the chain registered with Use on the default sink.
            builder.Build();

            telemetryClient = new TelemetryClient(config);
            telemetryClient.Context.Device.OperatingSystem = Environment.OSVersion.ToString();
            // Joins user name, machine name and domain with '@' and hashes the result, so the role
            // instance identifies the user on this machine without sending the raw names.
            telemetryClient.Context.Cloud.RoleInstance = Crypto.Hash(Environment.UserName + "@" + Environment.MachineName + "@" + Environment.UserDomainName, true);

            // Copied into GlobalProperties so each event carries these keys without callers adding
            // them.
            foreach (var (k, v) in PlatformProperties())
                GlobalProperties[k] = v;
        }

        /// <summary>
        /// The handful of safe <c>platform.*</c> property key/value pairs, tagged onto every event (as
        /// <see cref="TelemetryClient.Context.GlobalProperties"/>).
        /// </summary>
        internal static IEnumerable<(string Key, string Value)> PlatformProperties()
        {
            yield return ("ProcessArchitecture", RuntimeInformation.ProcessArchitecture.ToString());
            yield return ("OSArchitecture", RuntimeInformation.OSArchitecture.ToString());
            // TargetFrameworkName is a nullable string, hence the "Unknown" fallback; each value
            // is computed when the sequence is enumerated.
            yield return ("TargetFramework", AppContext.TargetFrameworkName ?? "Unknown");
            yield return ("Runtime", RuntimeInformation.FrameworkDescription);
        }

        public void TrackException(Exception exception, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            // Returns before touching the table when disabled, so nothing is recorded as reported
            // while telemetry is off.
            if (IsDisabled) return;

            if (exception != null)
            {
                // Safe to peek: SensitiveProcessor redacts into a copy of the telemetry (via InitializeFrom),
                // so this table still holds the raw exception when a SensitiveException is swapped for its
                // inner one at upload time.
                string userAction = null;
                // The UserAction from the caller's properties, if any, is stored with the
                // exception so a later TrackUnhandledException or ErrorReport can compare against
                // it.
                properties?.TryGetValue("UserAction", out userAction);
                // A second TrackException for the same exception object is dropped. For example,
                // an inner handler that reports and rethrows, followed by an outer handler
                // reporting the same instance, yields one event.
                if (!reportedExceptions.TryAdd(exception, new ReportedException(userAction)))
                    return;
            }
            // A null exception skips the table and is still sent as an event.
            TrackEvent("Exception", ExceptionProperties(exception, properties), metrics);
        }

        /// <summary>
        /// For unhandled exceptions only: adds a <c>FirstReportedAs</c> property when the exception was
        /// already reported under a different user action (e.g. a command rethrows it and the UI thread
        /// handler then reruns <see cref="TrackUnhandledException"/>) — making the relationship explicit
        /// where the per-action exception-rate metric would otherwise double count it.
        /// </summary>
        public void TrackUnhandledException(Exception exception, string userAction)
        {
            if (IsDisabled) return;

            // Unlike TrackException, a repeat is still sent: when TryAdd finds the instance
            // already recorded, the event gains FirstReportedAs instead of being dropped.
            var properties = WithProperties(null, ("UserAction", userAction));
            if (exception != null && !reportedExceptions.TryAdd(exception, new ReportedException(userAction)))
                AddFirstReportedAs(properties, exception, userAction);

            TrackEvent("Exception", ExceptionProperties(exception, properties));
        }

        private void AddFirstReportedAs(IDictionary<string, string> properties, Exception exception, string userAction)
        {
            // Only added when the first report recorded a non-empty action that differs from the
            // current one. A repeat under the same action, or a first report without an action,
            // adds nothing. For example, first reported as "Save" and now unhandled under
            // "Startup" gives FirstReportedAs=Save.
            if (reportedExceptions.TryGetValue(exception, out var reported) &&
                !string.IsNullOrEmpty(reported.UserAction) && reported.UserAction != userAction)
                properties["FirstReportedAs"] = reported.UserAction;
        }

        /// <summary>
        /// Builds the safe property bag for a tracked exception: the redacted <c>Exception</c> chain text,
        /// the type(s) of the chain (see <see cref="ExceptionTypeProperties"/>), plus any caller-supplied properties.
        /// Exposed internal for testing.
        /// </summary>
        internal static IDictionary<string, string> ExceptionProperties(Exception exception, IDictionary<string, string> properties = null)
        {
            // Caller properties are copied first and the Exception, ExceptionType and
            // InnermostExceptionType entries are written after them, so they overwrite caller keys
            // of the same name.
            return WithProperties(properties,
                [("Exception", ExceptionFormatter.FormatExceptionChain(exception, MaxPropertyLength)),
                .. ExceptionTypeProperties(exception)]);
        }

        /// <summary>
        /// The safe <c>ExceptionType</c>/<c>InnermostExceptionType</c> properties for an exception chain —
        /// type names only: the outermost exception's type and the deepest inner exception's type. Generic
        /// types get no markup (a type name like "MyException`1[System.String]" can still echo identifiers),
        /// hence the "type(s)" framing.
        /// Exposed internal for testing.
        /// </summary>
        internal static (string Key, string Value)[] ExceptionTypeProperties(Exception exception)
        {
            // A null exception yields no type entries, so callers spread an empty array rather
            // than null.
            if (exception == null) return Array.Empty<(string, string)>();

            // Walk to the end of the chain, guarding against inner-exception cycles. (After SensitiveException
            // unwrapping the visible cycle is gone, but keep the guard for library-generated exceptions.)
            var current = exception;
            // Reference comparison stops exception types that override Equals from ending the walk
            // early.
            var visited = new HashSet<Exception>(ReferenceEqualityComparer.Instance) { exception };
            // The loop advances while the next inner exception exists and has not been seen. A→B→A
            // stops with current = B. A lone A leaves current = A, so both entries name the same
            // type.
            for (Exception inner; (inner = current.InnerException) != null && visited.Add(inner); current = inner) { }

            // Type.ToString gives the namespace-qualified name, with any generic arguments in
            // brackets.
            return new[]
            {
                ("ExceptionType", exception.GetType().ToString()),
                ("InnermostExceptionType", current.GetType().ToString())
            };
        }

        public void ErrorReport(string errorReport, Exception exception, string userAction)
        {
            // No IsDisabled check here; TrackEvent makes it, so a disabled client still builds the
            // properties but sends nothing. This method never adds to the reported table, so it
            // does not suppress later exception reports.
            var properties = WithProperties(null, [("ErrorReport", errorReport), .. ExceptionTypeProperties(exception)]);
            // UserAction is only set when non-empty. FirstReportedAs is still compared against a
            // null or empty action, and such an action differs from any recorded non-empty one.
            if (!string.IsNullOrEmpty(userAction)) properties["UserAction"] = userAction;
            if (exception != null) AddFirstReportedAs(properties, exception, userAction);

            TrackEvent("ErrorReport", properties);
        }

        public void Flush()
        {
            // Zero means no timeout: the parameterless token source never cancels, so the wait
            // lasts until FlushAsync completes.
            Flush(0);
        }

        public void Flush(int timeoutMilliseconds)
        {
            if (IsDisabled) return;
            // With a positive timeout the token cancels after that many milliseconds. The
            // cancellation surfaces from Wait as an AggregateException wrapping an
            // OperationCanceledException and is swallowed, so the call returns normally.
            using var cancel = timeoutMilliseconds == 0 ? new CancellationTokenSource() : new CancellationTokenSource(timeoutMilliseconds);
            try
            {
                // Wait blocks the calling thread; a fault other than cancellation still propagates
                // as an AggregateException.
                telemetryClient.FlushAsync(cancel.Token).Wait();
            }
            catch (AggregateException ex) when (ex.InnerException is OperationCanceledException)
            {
                return;
            }
        }

        public void TrackEvent(string eventName, double elapsedMilliseconds, IDictionary<string, string> properties = null)
        {
            if (IsDisabled) return;
            // Wraps the duration as a single metric under SafeConsts.ELAPSED_MILLISECONDS.
            TrackEvent(eventName, properties, new Dictionary<string, double> {
                { SafeConsts.ELAPSED_MILLISECONDS, elapsedMilliseconds }
            });
        }

        public void TrackEvent(string eventName, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            if (IsDisabled) return;
            // Properties and metrics pass through unchanged here; SensitiveProcessor on the
            // processor chain sees them on the way out.
            telemetryClient.TrackEvent(eventName, properties, metrics);
            if (AutoFlush) telemetryClient.Flush();
        }

        public void TrackException(Exception exception, string userAction, IDictionary<string, string> properties = null, IDictionary<string, double> metrics = null)
        {
            if (IsDisabled) return;
            // The userAction argument overrides any UserAction already in properties, and the copy
            // leaves the caller's dictionary unmodified.
            TrackException(exception, WithProperties(properties, ("UserAction", userAction)), metrics);
        }

        /// <summary>
        /// Returns a new dictionary: the safe caller/global properties (the strongly-typed/sanitised ones)
        /// plus the given extra key/value pairs (unsafe string properties such as <c>UserAction</c>/<c>Outcome</c>)
        /// — the caller-side counterpart to <see cref="ExceptionProperties"/>'s safe set. <see cref="SensitiveProcessor"/>
        /// redacts the leftovers on the way out.
        /// </summary>
        internal static IDictionary<string, string> WithProperties(IDictionary<string, string> properties, params (string Key, string Value)[] extra)
        {
            // Always a fresh dictionary with the default ordinal, case-sensitive comparer,
            // whatever comparer the input used. Extra pairs overwrite in order: {UserAction=A}
            // with extra (UserAction, B) gives {UserAction=B}, and a later duplicate in extra wins
            // over an earlier one.
            var result = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            foreach (var (key, value) in extra)
                result[key] = value;
            return result;
        }

        public void TrackMetric(string name, double value, IDictionary<string, string> properties = null)
        {
            // Same disabled check and AutoFlush behaviour as TrackEvent.
            if (IsDisabled) return;
            telemetryClient.TrackMetric(name, value, properties);
            if (AutoFlush) telemetryClient.Flush();
        }

        public UserActionOutcome TrackUserAction(string userAction, Func<UserActionOutcome> action, IDictionary<string, string> properties = null)
        {
            // When disabled, the action runs untimed and its exceptions propagate without any
            // reporting.
            if (IsDisabled)
                return action();

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                var outcome = action();
                // Stopped before reporting, so the elapsed time excludes the telemetry calls.
                sw.Stop();
                // Elapsed time is in whole milliseconds; the outcome returned by the action is
                // reported as is.
                TrackUserAction(userAction, sw.ElapsedMilliseconds, outcome, properties);
                return outcome;
            }
            catch (Exception ex)
            {
                sw.Stop();
                // The exception is reported first, tagged with the action, and then the UserAction
                // event with Failure, so both are tracked before the rethrow.
                TrackException(ex, userAction, properties);
                TrackUserAction(userAction, sw.ElapsedMilliseconds, UserActionOutcome.Failure, properties);
                // Rethrow preserving the original throw's stack trace, so callers report the
                // site where the failure actually occurred instead of this line.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                throw; // unreachable; satisfies the compiler's definite-return analysis
            }
        }

        /// <summary>
        /// The event name is "UserAction:" plus the action. For example, "Save" becomes event
        /// "UserAction:Save" with UserAction=Save, Outcome=Success and metric ElapsedMilliseconds;
        /// these override caller properties with the same names.
        /// </summary>
        public void TrackUserAction(string userAction, double elapsedMilliseconds, UserActionOutcome outcome, IDictionary<string, string> properties = null)
        {
            if (IsDisabled) return;
            // Supply elapsedMilliseconds as a metric, together with the outcome.
            TrackEvent("UserAction:" + userAction, elapsedMilliseconds, WithProperties(properties,
                ("UserAction", userAction), ("Outcome", outcome.ToString())));
        }

        /// <summary>
        /// Same flow as the synchronous overload, but a completed action is always reported as
        /// Success because it returns no outcome.
        /// </summary>
        public async Task TrackUserActionAsync(string userAction, Func<CancellationToken, Task> action, IDictionary<string, string> properties = null, CancellationToken cancellationToken = default)
        {
            if (IsDisabled)
            {
                await action(cancellationToken).ConfigureAwait(false);
                return;
            }

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                // ConfigureAwait(false) lets the timing and reporting continue on any thread
                // rather than a captured context.
                await action(cancellationToken).ConfigureAwait(false);
                sw.Stop();
                TrackUserAction(userAction, sw.ElapsedMilliseconds, UserActionOutcome.Success, properties);
            }
            catch (Exception ex)
            {
                sw.Stop();
                TrackException(ex, userAction, properties);
                // Cancelled is chosen from the caller's token, not the exception type. An
                // OperationCanceledException from another token, with this one untouched, counts
                // as Failure, and any exception after this token was cancelled counts as
                // Cancelled. The exception is reported either way.
                TrackUserAction(userAction, sw.ElapsedMilliseconds, cancellationToken.IsCancellationRequested ? UserActionOutcome.Cancelled : UserActionOutcome.Failure, properties);
                // Rethrow preserving the original stack trace (see the synchronous overload).
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                throw;
            }
        }

        /// <summary>
        /// Generic counterpart that returns the action's result; the reporting and rethrow match
        /// the non-generic overload.
        /// </summary>
        public async Task<T> TrackUserActionAsync<T>(string userAction, Func<CancellationToken, Task<T>> action, IDictionary<string, string> properties = null, CancellationToken cancellationToken = default)
        {
            if (IsDisabled)
                return await action(cancellationToken).ConfigureAwait(false);

            var sw = new System.Diagnostics.Stopwatch();
            sw.Start();
            try
            {
                var result = await action(cancellationToken).ConfigureAwait(false);
                sw.Stop();
                TrackUserAction(userAction, sw.ElapsedMilliseconds, UserActionOutcome.Success, properties);
                return result;
            }
            catch (Exception ex)
            {
                sw.Stop();
                TrackException(ex, userAction, properties);
                TrackUserAction(userAction, sw.ElapsedMilliseconds, cancellationToken.IsCancellationRequested ? UserActionOutcome.Cancelled : UserActionOutcome.Failure, properties);
                // Rethrow preserving the original stack trace (see the synchronous overload).
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex).Throw();
                throw;
            }
        }

        /// <summary>
        /// Value stored per exception in the weak table; UserAction may be null when the first
        /// report carried none.
        /// </summary>
        private sealed record ReportedException(string UserAction);

        /// <summary>
        /// Property key names whose values are listed in All. Membership is read by reflection from
        /// the const string fields declared here, so adding a const adds it to the set.
        /// </summary>
        public static class SafeConsts
        {
            /// <summary>
            /// A collection of <c>const string</c> fields in this class that are known to be safe (ie. they do not produce output with sensitive data).
            /// </summary>
            private static ImmutableHashSet<string> _all;
            /// <summary>
            /// Built on first read and cached in _all. Only literal (const) string fields count,
            /// and matching ignores case, so "useraction" matches "UserAction".
            /// </summary>
            public static ImmutableHashSet<string> All =>
                _all ??= typeof(SafeConsts).GetFields(BindingFlags.Public | BindingFlags.Static).Where(f =>
                    f.IsLiteral && !f.IsInitOnly && f.FieldType == typeof(string)
                ).Select(f => (string)f.GetValue(null)).ToImmutableHashSet(StringComparer.OrdinalIgnoreCase);

            /// <summary>
            /// Determines if the provided name from a nameof expression refers to a Constant String property, and as
            /// such, no sensitive data should possibly be written as a value of this property when tracking events to Application Insights.
            /// </summary>
            /// <param name="constName">The name of a property.</param>
            /// <returns><c>true</c> if the value of this property is a constant string; otherwise <c>false</c>.</returns>
            public static bool IsSafeConst(string constName)
            {
                // Compares against the field values, not the field names, ignoring case.
                return All.Contains(constName);
            }

            public const string COMPATIBILITY_LEVEL = "CompatibilityLevel";
            public const string COMPATIBILITY_MODE = "CompatibilityMode";
            public const string DATABASE_NAME_SHA256 = "DatabaseNameSHA256";
            public const string DATA_SOURCE_TYPE = "DataSourceType";
            public const string DEVELOPER_MODE = "DeveloperMode";
            public const string DIAGNOSTIC_ERROR_COUNT = "DiagnosticErrorCount";
            public const string DIAGNOSTIC_WARNING_COUNT = "DiagnosticWarningCount";
            /// <summary>
            /// Metric key used by the TrackEvent overload that takes elapsedMilliseconds.
            /// </summary>
            public const string ELAPSED_MILLISECONDS = "ElapsedMilliseconds";
            /// <summary>
            /// Key carrying the report text in ErrorReport.
            /// </summary>
            public const string ERROR_REPORT = "ErrorReport";
            public const string EXIT_CODE = "ExitCode";
            /// <summary>
            /// This and the next two match the keys written by ExceptionProperties and
            /// ExceptionTypeProperties.
            /// </summary>
            public const string EXCEPTION = "Exception";
            public const string EXCEPTION_TYPE = "ExceptionType";
            public const string INNERMOST_EXCEPTION_TYPE = "InnermostExceptionType";
            /// <summary>
            /// Matches the key added by AddFirstReportedAs.
            /// </summary>
            public const string FIRST_REPORTED_AS = "FirstReportedAs";
            public const string FIRST_TIME_MODEL_LOAD = "FirstTimeModelLoad";
            public const string FIX_EXPRESSION = "FixExpression";
            public const string IS_PBI_DESKTOP = "IsPbiDesktop";
            /// <summary>
            /// OS_ARCHITECTURE, PROCESS_ARCHITECTURE, RUNTIME and TARGET_FRAMEWORK match the keys
            /// yielded by PlatformProperties.
            /// </summary>
            public const string OS_ARCHITECTURE = "OSArchitecture";
            /// <summary>
            /// Key written by TrackUserAction with the UserActionOutcome name, such as Success or
            /// Failure.
            /// </summary>
            public const string OUTCOME = "Outcome";
            public const string PROCESS_ARCHITECTURE = "ProcessArchitecture";
            public const string PROCESS_FAILED_REASON = "ProcessFailedReason";
            public const string RECORDED_ACTIONS = "RecordedActions";
            public const string RUNTIME = "Runtime";
            public const string SERVER_EDITION = "ServerEdition";
            public const string SERVER_LOCATION = "ServerLocation";
            public const string SERVER_NAME_SHA256 = "ServerNameSHA256";
            public const string SERVER_PRODUCT_LEVEL = "ServerProductLevel";
            public const string SERVER_PRODUCT_NAME = "ServerProductName";
            public const string SERVER_VERSION = "ServerVersion";
            public const string SOURCE_TYPE = "SourceType";
            public const string STATE = "State";
            public const string TABLE_COUNT = "TableCount";
            public const string TARGET_FRAMEWORK = "TargetFramework";
            public const string TE3_EDITION = "TE3_Edition";
            public const string TE3_VERSION = "TE3_Version";
            public const string TE_CLI_EDITION = "TE_CLI_Edition";
            public const string TE_CLI_VERSION = "TE_CLI_Version";
            /// <summary>
            /// Matches the literal "UserAction" key written by TrackException,
            /// TrackUnhandledException, ErrorReport and TrackUserAction.
            /// </summary>
            public const string USER_ACTION = "UserAction";
            public const string WEB_ERROR_STATUS = "WebErrorStatus";
            public const string WORKSPACE_MODE = "WorkspaceMode";

            // AI / MCP telemetry — all values are enum / controlled-string constants, never user
            // content. ServerLocation is already an allowed const above.
            public const string AI_PROVIDER = "AIProvider";
            public const string AI_MODEL = "AIModel";
            public const string AI_TOOL_NAME = "AIToolName";
            public const string AI_INTERACTION_TYPE = "AIInteractionType";
            public const string AI_ARTIFACT_TYPE = "AIArtifactType";
            public const string AI_ARTIFACT_ACTION = "AIArtifactAction";
            public const string AI_SKILL_ID = "AISkillId";
            public const string AI_TOOL_OUTCOME = "AIToolOutcome";
            public const string AI_CUSTOM_IS_LOCALHOST = "AICustomIsLocalhost";
            public const string AI_CONVERSATION_ID = "AIConversationId";
            public const string AI_TURN_OUTCOME = "AITurnOutcome";
            public const string AI_TURN_NUMBER = "AITurnNumber";
            /// <summary>Per-turn token counts for the CLI agent, as raw numbers (no bucketing).</summary>
            public const string AI_INPUT_TOKENS = "AIInputTokens";
            public const string AI_OUTPUT_TOKENS = "AIOutputTokens";
            public const string AI_CACHED_INPUT_TOKENS = "AICachedInputTokens";
            public const string AI_BILLED_INPUT_TOKENS = "AIBilledInputTokens";
            public const string AI_BILLED_OUTPUT_TOKENS = "AIBilledOutputTokens";
            public const string AI_TOOL_CALL_INPUT_TOKENS = "AIToolCallInputTokens";
            public const string MCP_SESSION_ID = "MCPSessionId";
            public const string MCP_CLIENT = "MCPClient";
            public const string MCP_CLIENT_VERSION = "MCPClientVersion";
            public const string MCP_PROTOCOL_VERSION = "MCPProtocolVersion";
            public const string MCP_CLOSE_REASON = "MCPCloseReason";
            public const string MCP_DENIED_REASON = "MCPDeniedReason";
            public const string MCP_ERROR_TYPE = "MCPErrorType";
            public const string MCP_TOKEN_REQUIRED = "MCPTokenRequired";
            public const string MCP_PORT_PINNED = "MCPPortPinned";
            public const string MCP_PORT_CONFLICT = "MCPPortConflict";
            public const string MCP_GRANTS = "MCPGrants";
            public const string MCP_UI_ACTION = "MCPUiAction";
            public const string MCP_TRIGGER = "MCPTrigger";
            public const string MCP_HARNESS = "MCPHarness";
            public const string MCP_PERMISSION_RESOURCE = "MCPPermissionResource";
            public const string MCP_PERMISSION_ACCESS = "MCPPermissionAccess";
        }
    }
    /// <summary>
    /// Runs on every item tracked through the configuration it was added to, before the processor
    /// chain, and changes only ExceptionTelemetry items.
    /// </summary>
    internal class RetainInitializer : ITelemetryInitializer
    {
        public void Initialize(Microsoft.ApplicationInsights.Channel.ITelemetry telemetry)
        {
            if (telemetry is ExceptionTelemetry exc)
            {
                ((ISupportSampling)exc).SamplingPercentage = 100;
                exc.ProactiveSamplingDecision = SamplingDecision.SampledIn;
            }
        }
    }
}
