using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace WelriTia.Shared.Agents
{
    /// <summary>
    /// Ambient state for the duration of one automation call, flowing across async boundaries via
    /// <see cref="AsyncLocal{T}"/>:
    ///  - script messages, so a tool call returns script output instead of losing it;
    ///  - the script grant for the call (<see cref="IsExecutingScript"/> / <see cref="AllowDataRead"/>).
    ///
    /// Callers use <see cref="Enter"/> around every tool call; outside such a scope there is no
    /// current context.
    /// </summary>
    internal sealed class AgentContext
    {
        /// <summary>
        /// Enter sets this from a synchronous method, so the value stays visible to its caller and
        /// flows into awaits and tasks started afterwards.
        /// </summary>
        private static readonly AsyncLocal<AgentContext> _current = new();

        private readonly List<AgentMessage> _messages = [];
        private readonly object _gate = new();

        internal static AgentContext Current => _current.Value;

        /// <summary>
        /// Enters a fresh context unless one is already current (nested calls share the outer
        /// one). Dispose ends it.
        /// </summary>
        internal static IDisposable Enter()
        {
            // A nested Enter returns a no-op scope, so disposing it does not clear the outer
            // context.
            if (_current.Value is not null)
            {
                return NullScope.Instance;
            }

            _current.Value = new AgentContext();
            // Clears rather than restores, because only the outermost Enter sets a value and the
            // prior value was null.
            return new Scope(() => _current.Value = null);
        }

        /// <summary>
        /// True while a script the agent initiated is running.
        /// </summary>
        internal bool IsExecutingScript { get; private set; }

        /// <summary>
        /// The agent's permission to read model data in the current script.
        /// </summary>
        internal bool AllowDataRead { get; private set; }

        /// <summary>
        /// Grant state for one script. Dispose restores the ENCLOSING scope's state, not a hard false,
        /// so a nested script does not drop the read grant for the remainder of the OUTER script.
        /// </summary>
        internal IDisposable BeginScript(bool allowDataRead)
        {
            var wasExecuting = IsExecutingScript;
            var hadDataRead = AllowDataRead;
            // Scopes must be disposed innermost first. With an outer BeginScript(true) and an
            // inner BeginScript(false), reads are off inside the inner script and back on when it
            // ends.
            IsExecutingScript = true;
            AllowDataRead = allowDataRead;
            return new Scope(() =>
            {
                IsExecutingScript = wasExecuting;
                AllowDataRead = hadDataRead;
            });
        }

        /// <summary>All messages captured so far, clearing the buffer.</summary>
        internal IReadOnlyList<AgentMessage> TakeMessages()
        {
            lock (_gate)
            {
                // Copy and clear happen under the lock, so a concurrent Capture lands in this
                // batch or the next, never in neither.
                var taken = _messages.ToArray();
                _messages.Clear();
                return taken;
            }
        }

        internal void Capture(string severity, string message, int lineNumber = -1)
        {
            lock (_gate)
            {
                // A null message is stored as empty; a line number of -1 means none was given.
                _messages.Add(new AgentMessage(severity, message ?? string.Empty, lineNumber));
            }
        }

        /// <summary>
        /// Appends any captured script messages to a tool's result, so the agent sees them.
        /// Returns the message unchanged outside a capture scope.
        /// </summary>
        internal static string AppendPendingMessages(string message)
        {
            var messages = Current?.TakeMessages();
            if (messages is not { Count: > 0 })
            {
                return message;
            }

            // A result "done" with one warning becomes "done", a blank line, the header line, then
            // "- Warning: <text>".
            var builder = new StringBuilder(message);
            builder.AppendLine().AppendLine().AppendLine("WelriTia reported while handling this call:");
            foreach (var captured in messages)
            {
                builder.Append("- ").Append(captured.Severity).Append(": ").AppendLine(captured.Message);
            }
            return builder.ToString();
        }

        private sealed class Scope(Action dispose) : IDisposable
        {
            private Action _dispose = dispose;

            /// <summary>
            /// Exchange makes the action run at most once, even on a second or concurrent Dispose.
            /// </summary>
            public void Dispose() => Interlocked.Exchange(ref _dispose, null)?.Invoke();
        }

        private sealed class NullScope : IDisposable
        {
            internal static readonly NullScope Instance = new();

            public void Dispose()
            {
            }
        }
    }

    internal sealed record AgentMessage(string Severity, string Message, int LineNumber);

    /// <summary>
    /// Thrown when an agent-initiated operation needs a choice from the user: the prompt is converted
    /// into this exception and its text tells the agent to have the user perform the operation manually.
    /// </summary>
    internal sealed class AgentInteractionRequiredException(string title, string message)
        : InvalidOperationException($"WelriTia needs the user to make a choice before this can continue: " +
            $"\"{title}\" - {message} Ask the user to perform this operation manually in WelriTia.")
    {
        /// <summary>
        /// Prompt holds the raw message, while the exception text wraps it with the title and the
        /// instruction.
        /// </summary>
        public string Title { get; } = title;
        public string Prompt { get; } = message;
    }
}
