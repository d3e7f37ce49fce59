using System;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using WelriTia.AI.Tools;
using WelriTia.Shared.Agents;
using WelriTia.Shared.Mcp;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Wraps an AIFunction for the MCP server: exposes it under an optional name override, normalises
    /// and validates its arguments against the underlying function's JSON schema, and runs it through
    /// the UI dispatcher when one is set.
    /// </summary>
    internal sealed class McpFunctionAdapter : AIFunction
    {
        private readonly AIFunction _inner;
        private readonly IMcpUiDispatcher _uiDispatcher;
        private readonly string _nameOverride;

        public McpFunctionAdapter(AIFunction inner, IMcpUiDispatcher uiDispatcher, string nameOverride = null)
        {
            _inner = inner;
            _uiDispatcher = uiDispatcher;
            _nameOverride = nameOverride;
        }

        /// <summary>
        /// The override changes only the advertised name; validation still uses the inner
        /// function's schema.
        /// </summary>
        public override string Name => _nameOverride ?? _inner.Name;
        public override string Description => _inner.Description;
        public override JsonElement JsonSchema => _inner.JsonSchema;
        /// <summary>
        /// No return schema is advertised, since results may be error objects or strings with
        /// appended messages rather than the inner function's declared type.
        /// </summary>
        public override JsonElement? ReturnJsonSchema => null;

        protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // Must run before validation, which expects CLR scalars and would report JSON-element
            // strings or numbers as wrong types.
            NormalizeArguments(arguments);

            var violations = McpArgumentValidator.Validate(_inner.JsonSchema, arguments);
            // Invalid calls come back as an error result naming every violation; the tool body
            // never runs.
            if (violations.Count > 0)
                return McpToolResults.Error(
                    "Invalid arguments for '" + Name + "': " + string.Join(" ", violations));

            // Only editor tools that ask for it run under the busy variant of the dispatcher.
            bool busy = _inner is TabularToolFunction tool && tool.ShowsAgentBusyIndicator;
            // Without a dispatcher the tool runs on the calling thread.
            object result = _uiDispatcher == null
                ? await _inner.InvokeAsync(arguments, cancellationToken).ConfigureAwait(false)
                : busy
                    ? await _uiDispatcher.InvokeBusyAsync(
                        () => _inner.InvokeAsync(arguments, cancellationToken).AsTask(), cancellationToken).ConfigureAwait(false)
                    : await _uiDispatcher.InvokeAsync(
                        () => _inner.InvokeAsync(arguments, cancellationToken).AsTask(), cancellationToken).ConfigureAwait(false);

            // Editor tools return a ToolOutcome: deliver its message with any pending messages
            // appended, as an error result when the outcome is an error.
            if (result is not ToolOutcome outcome)
                return result;
            // Pending messages are appended to errors as well as successes.
            string message = AgentContext.AppendPendingMessages(outcome.Message);
            return outcome.IsError ? McpToolResults.Error(message) : message;
        }

        /// <summary>
        /// AIFunctionArguments can carry raw JsonElement values. Convert each element to a plain CLR value
        /// (string, number, boolean or null), keeping the element itself for arrays and objects.
        /// </summary>
        internal static void NormalizeArguments(AIFunctionArguments arguments)
        {
            // Keys are copied first because the loop replaces values in the same collection it
            // enumerates.
            foreach (var key in arguments.Keys.ToList())
            {
                if (arguments[key] is not JsonElement element) continue;
                arguments[key] = ToClrValue(element);
            }
        }

        internal static object ToClrValue(JsonElement element)
        {
            // Numbers become the narrowest fit: int, then long, then double. For example 7 gives
            // int, 5000000000 gives long, 1.5 gives double.
            return element.ValueKind switch
            {
                JsonValueKind.String => element.GetString(),
                JsonValueKind.Number => element.TryGetInt32(out var i) ? (object)i
                    : element.TryGetInt64(out var l) ? (object)l
                    : element.GetDouble(),
                JsonValueKind.True => true,
                JsonValueKind.False => false,
                JsonValueKind.Null => null,
                JsonValueKind.Undefined => null,
                _ => element,
            };
        }
    }
}
