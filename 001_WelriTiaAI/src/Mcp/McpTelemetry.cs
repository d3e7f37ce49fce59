/*
 * Reports MCP server, session and tool-call events to an optional telemetry sink, keeping property
 * values bounded. Each server run gets one instance. Its construction time is the uptime origin,
 * and a per-session counter map is filled by SessionStarted, updated by ToolCall and drained by
 * SessionEnded, so only sessions registered at start get end-of-session metrics. Client names are
 * reduced to a fixed set of labels, versions must match a strict pattern, and exception types
 * outside known namespaces collapse to one bucket. With a null sink every method returns without
 * tracking anything, which is how Disabled works.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Server telemetry: the lifecycle of the process boundary (server start/stop, client sessions) and per-tool-call outcomes.
    /// </summary>
    [Localizable(false)]
    internal sealed class McpTelemetry
    {
        /// <summary>
        /// Event names sent to the sink; each public reporting method uses exactly one of them.
        /// </summary>
        public const string ServerStartedEvent = "MCP_ServerStarted";
        public const string ServerStoppedEvent = "MCP_ServerStopped";
        public const string SessionStartedEvent = "MCP_SessionStarted";
        public const string SessionEndedEvent = "MCP_SessionEnded";
        public const string ToolCallEvent = "MCP_ToolCall";
        public const string PolicyDisabledToolsMetric = "PolicyDisabledTools";
        public const string UptimeMetric = "UptimeMilliseconds";
        public const string SessionsServedMetric = "SessionsServed";
        public const string DurationMetric = "DurationMilliseconds";
        public const string ToolCallsMetric = "ToolCalls";
        public const string SucceededMetric = "SucceededCalls";
        public const string FailedMetric = "FailedCalls";
        public const string DeniedMetric = "DeniedCalls";
        public const string CancelledMetric = "CancelledCalls";
        public const string DistinctToolsMetric = "DistinctTools";

        /// <summary>
        /// Fallback labels that keep client and error properties within a finite set of values.
        /// </summary>
        public const string OtherClient = "Other";
        public const string OtherErrorType = "Other";
        public const string PolicyDenial = "Policy";

        /// <summary>
        /// Wraps a literal in word boundaries, so "cursor" matches "Cursor IDE" but not "cursorx".
        /// </summary>
        private static Regex Word(string text) =>
            new(@"\b" + Regex.Escape(text) + @"\b", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        // Ordered most-specific first, matched on \b word boundaries. An unrecognised name falls through to Other,
        // never through to the raw string, which keeps the value set bounded.
        private static readonly (Regex Pattern, string Value)[] s_knownClients =
        {
            (Word("claude-code"), "claude-code"),
            (Word("claude code"), "claude-code"),
            (Word("claude-ai"), "claude-desktop"),
            (Word("claude desktop"), "claude-desktop"),
            (Word("cursor"), "cursor"),
            (Word("windsurf"), "windsurf"),
            (Word("copilot"), "copilot"),
            (Word("codex"), "codex"),
            (Word("gemini"), "gemini-cli"),
            (Word("inspector"), "mcp-inspector"),
            (Word("visual studio code"), "vscode"),
            (Word("vscode"), "vscode"),
            (Word("visual studio"), "visual-studio"),
            (Word("cline"), "cline"),
            (Word("zed"), "zed")
        };

        /// <summary>
        /// Accepts one to four numeric components, with an optional short pre-release or build
        /// suffix. "1.2.3-beta.1" passes; "1.2.3.4.5" and free text fail.
        /// </summary>
        private static readonly Regex s_version = new(@"^\d{1,5}(\.\d{1,5}){0,3}([-+][0-9A-Za-z.]{1,20})?$", RegexOptions.CultureInvariant);

        /// <summary>A telemetry instance that reports nothing — the default when no <see cref="ITelemetry"/> service is wired.</summary>
        public static McpTelemetry Disabled { get; } = new(null);

        /// <summary>
        /// Null for Disabled; every reporting path checks it before doing work.
        /// </summary>
        private readonly ITelemetry _telemetry;
        /// <summary>
        /// Milliseconds since system start, captured at construction; ServerStopped subtracts it to
        /// get uptime.
        /// </summary>
        private readonly long _startedTicks = Environment.TickCount64;
        /// <summary>
        /// Keyed by session id with ordinal comparison; entries live from SessionStarted until
        /// SessionEnded removes them.
        /// </summary>
        private readonly ConcurrentDictionary<string, SessionStats> _sessions = new(StringComparer.Ordinal);
        /// <summary>
        /// Counts SessionStarted calls, including duplicate ids. It is updated with Interlocked and
        /// read with Volatile because sessions start concurrently.
        /// </summary>
        private int _sessionsServed;

        public McpTelemetry(ITelemetry telemetry) => _telemetry = telemetry;

        /// <summary>
        /// Grants are flattened in the fixed display order as resource:level pairs joined by
        /// commas, so runs with the same grants produce identical strings.
        /// </summary>
        public void ServerStarted(bool tokenRequired, bool portPinned, PermissionGrants grants, int policyDisabledTools) =>
            _telemetry?.TrackEvent(ServerStartedEvent,
                new Dictionary<string, string>
                {
                    ["MCPTokenRequired"] = tokenRequired.ToString(),
                    ["MCPPortPinned"] = portPinned.ToString(),
                    ["MCPGrants"] = string.Join(",", PermissionResourceMetadata.DisplayOrder.Select(r => $"{r}:{grants.Get(r)}"))
                },
                new Dictionary<string, double> { [PolicyDisabledToolsMetric] = policyDisabledTools });

        /// <summary>
        /// Reports uptime as milliseconds since this instance was constructed, along with the total
        /// sessions counted.
        /// </summary>
        public void ServerStopped() =>
            _telemetry?.TrackEvent(ServerStoppedEvent,
                null,
                new Dictionary<string, double>
                {
                    [UptimeMetric] = Environment.TickCount64 - _startedTicks,
                    [SessionsServedMetric] = Volatile.Read(ref _sessionsServed)
                });

        /// <summary>
        /// Registers counters for the session and emits a start event. Nothing is recorded when the
        /// sink is null.
        /// </summary>
        public void SessionStarted(string sessionId, string? clientName, string? clientVersion, string? protocolVersion)
        {
            if (_telemetry is null) return;

            // A duplicate id keeps its first counters, yet still increments the served count and
            // emits another start event.
            _sessions.TryAdd(sessionId, new SessionStats());
            Interlocked.Increment(ref _sessionsServed);

            // The client version travels only with a recognised client value.
            var client = ClassifyClient(clientName);
            var props = new Dictionary<string, string> { ["MCPSessionId"] = sessionId, ["MCPClient"] = client };
            // A name such as "my-agent" classifies as Other, so its version is dropped even when
            // well formed.
            if (client != OtherClient && clientVersion is not null && s_version.IsMatch(clientVersion)) props["MCPClientVersion"] = clientVersion;
            if (protocolVersion is not null) props["MCPProtocolVersion"] = protocolVersion;
            _telemetry.TrackEvent(SessionStartedEvent, props, null);
        }

        /// <summary>
        /// Always emits an event when a sink exists; per-session counters update only for sessions
        /// registered by SessionStarted.
        /// </summary>
        public void ToolCall(string? sessionId, string tool, AiAuditOutcome outcome, long elapsedMilliseconds,
            string? deniedReason = null, Exception? error = null)
        {
            if (_telemetry is null) return;

            // Calls with no session id or an unknown one skip the per-session counters.
            if (sessionId is not null && _sessions.TryGetValue(sessionId, out var stats)) stats.Record(tool, outcome);

            var props = new Dictionary<string, string>
            {
                ["AIToolName"] = tool,
                ["AIToolOutcome"] = OutcomeName(outcome)
            };
            if (sessionId is not null) props["MCPSessionId"] = sessionId;
            if (deniedReason is not null) props["MCPDeniedReason"] = deniedReason;
            if (error is not null) props["MCPErrorType"] = ErrorTypeName(error);

            // Elapsed time travels as a metric, not a string property.
            _telemetry.TrackEvent(ToolCallEvent, props, new Dictionary<string, double> { ["ElapsedMilliseconds"] = elapsedMilliseconds });
        }

        /// <summary>
        /// Emits the end event with the session's counters, then forgets the session.
        /// </summary>
        public void SessionEnded(string sessionId, McpSessionCloseReason reason)
        {
            // TryRemove makes each session report its end at most once; a repeated or unknown id
            // returns silently.
            if (_telemetry is null || !_sessions.TryRemove(sessionId, out var stats)) return;

            _telemetry.TrackEvent(SessionEndedEvent,
                new Dictionary<string, string> { ["MCPSessionId"] = sessionId, ["MCPCloseReason"] = reason.ToString() },
                stats.ToMetrics());
        }

        /// <summary>
        /// Checks patterns in array order and returns the first hit. "Visual Studio Code" maps to
        /// vscode because that entry precedes the plain "visual studio" one.
        /// </summary>
        internal static string ClassifyClient(string? clientName)
        {
            if (string.IsNullOrWhiteSpace(clientName)) return OtherClient;
            // Ordering matters: a name containing both "claude code" and "cursor" reports
            // claude-code.
            foreach (var (pattern, value) in s_knownClients)
                if (pattern.IsMatch(clientName)) return value;
            return OtherClient;
        }

        /// <summary>
        /// Any outcome other than the three named ones is reported as Denied, matching
        /// SessionStats' default branch.
        /// </summary>
        private static string OutcomeName(AiAuditOutcome outcome) => outcome switch
        {
            AiAuditOutcome.Success => nameof(AiAuditOutcome.Success),
            AiAuditOutcome.Failed => nameof(AiAuditOutcome.Failed),
            AiAuditOutcome.Cancelled => nameof(AiAuditOutcome.Cancelled),
            _ => nameof(AiAuditOutcome.Denied)
        };

        /// <summary>The error's type name if it belongs to the runtime, SDK or our own code; else the bounded <see cref="OtherErrorType"/> bucket.</summary>
        internal static string ErrorTypeName(Exception error)
        {
            // Only the runtime type matters; the message is never sent.
            var type = error.GetType();
            var ns = type.Namespace ?? string.Empty;
            // "System" must match exactly or with a dot, so a namespace like "SystemTools" falls
            // to Other. A type with no namespace also falls to Other.
            return ns == "System" || ns.StartsWith("System.", StringComparison.Ordinal) ||
                   ns.StartsWith("Microsoft.", StringComparison.Ordinal) || ns.StartsWith("WelriTia.", StringComparison.Ordinal)
                ? type.Name
                : OtherErrorType;
        }

        /// <summary>Per-session counters; incremented from concurrent tool calls, read once at close.</summary>
        private sealed class SessionStats
        {
            private readonly long _startedTicks = Environment.TickCount64;
            /// <summary>
            /// Used as a concurrent set; only its count is reported, as DistinctTools.
            /// </summary>
            private readonly ConcurrentDictionary<string, byte> _tools = new(StringComparer.Ordinal);
            private int _calls, _succeeded, _failed, _denied, _cancelled;

            public void Record(string tool, AiAuditOutcome outcome)
            {
                // Repeated calls to one tool keep the distinct count at one.
                _tools.TryAdd(tool, 0);
                Interlocked.Increment(ref _calls);
                switch (outcome)
                {
                    case AiAuditOutcome.Success:
                        Interlocked.Increment(ref _succeeded);
                        break;
                    case AiAuditOutcome.Failed:
                        Interlocked.Increment(ref _failed);
                        break;
                    case AiAuditOutcome.Cancelled:
                        Interlocked.Increment(ref _cancelled);
                        break;
                    // Counts every unnamed outcome as denied, consistent with OutcomeName.
                    default:
                        Interlocked.Increment(ref _denied);
                        break;
                }
            }

            /// <summary>
            /// Duration is measured from the first SessionStarted for this id to the moment the
            /// session ends.
            /// </summary>
            public Dictionary<string, double> ToMetrics() => new()
            {
                [DurationMetric] = Environment.TickCount64 - _startedTicks,
                [ToolCallsMetric] = Volatile.Read(ref _calls),
                [SucceededMetric] = Volatile.Read(ref _succeeded),
                [FailedMetric] = Volatile.Read(ref _failed),
                [DeniedMetric] = Volatile.Read(ref _denied),
                [CancelledMetric] = Volatile.Read(ref _cancelled),
                [DistinctToolsMetric] = _tools.Count
            };
        }
    }
}
