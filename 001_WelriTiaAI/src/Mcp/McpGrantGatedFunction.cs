/*
 * Gates each MCP tool call by running checks in this order: it normalizes the arguments, refuses
 * tools on the policy-disabled list, matches every static requirement and then the
 * argument-dependent requirement against the grants, and only then runs the wrapped function
 * inside an agent context scope. Each path ends in one Record call, which writes an audit entry
 * and a telemetry event with the time elapsed since the checks began. Denials come back as error
 * CallToolResult values rather than exceptions, while failures and cancellations of the tool body
 * are recorded and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.AI;
using ModelContextProtocol.Protocol;
using WelriTia.AI.Tools;
using WelriTia.Shared.Agents;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Permissions;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Wraps an MCP tool function with the run-time permission check: before running, each of
    /// the tool's requirements is matched against the permissions the user granted when starting
    /// the server. A request the user didn't grant is declined with an error the client can
    /// show - the tool body never runs.
    /// </summary>
    [System.ComponentModel.Localizable(false)]
    internal sealed class McpGrantGatedFunction : AIFunction
    {
        private readonly McpToolRegistration _registration;
        private readonly AIFunction _inner;
        private readonly PermissionGrants _grants;
        private readonly IAiAuditLog _auditLog;
        private readonly string _sessionId;
        private readonly IReadOnlySet<string> _disabledTools;
        private readonly McpTelemetry _telemetry;

        /// <summary>
        /// Shared empty set so that a null disabledTools argument means no tool is disabled by
        /// policy.
        /// </summary>
        private static readonly IReadOnlySet<string> EmptyToolNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public McpGrantGatedFunction(McpToolRegistration registration, PermissionGrants grants,
                                     IAiAuditLog auditLog = null, string sessionId = null,
                                     IReadOnlySet<string> disabledTools = null,
                                     McpTelemetry telemetry = null)
        {
            _registration = registration;
            _inner = registration.Function;
            _grants = grants;
            // The null-object audit log and disabled telemetry let Record call both without null
            // checks.
            _auditLog = auditLog ?? NullAiAuditLog.Instance;
            _sessionId = sessionId;
            _disabledTools = disabledTools ?? EmptyToolNames;
            _telemetry = telemetry ?? McpTelemetry.Disabled;
        }

        /// <summary>
        /// Name is not overridden, so the policy list, audit entry and telemetry all use the
        /// wrapped function's name.
        /// </summary>
        public override string Name => _inner.Name;
        public override string Description => _inner.Description;
        public override JsonElement JsonSchema => _inner.JsonSchema;
        public override JsonElement? ReturnJsonSchema => _inner.ReturnJsonSchema;

        protected override async ValueTask<object> InvokeCoreAsync(AIFunctionArguments arguments, CancellationToken cancellationToken)
        {
            // Normalizing before the checks means DynamicRequirement reads plain CLR values rather
            // than raw JsonElement values.
            McpFunctionAdapter.NormalizeArguments(arguments);

            // Started before any check so that denied calls also record a duration.
            var stopwatch = Stopwatch.StartNew();
            // The policy check runs first, so a disabled tool is reported with reason "Policy"
            // even when permissions are also missing.
            if (_disabledTools.Contains(Name)) return PolicyDenied(arguments, stopwatch);
            // The first uncovered requirement returns immediately, so the order of Requirements
            // decides which resource is named in the denial.
            foreach (var requirement in _registration.Requirements)
                if (!_grants.Covers(requirement.Resource, requirement.Access))
                    return Denied(requirement, arguments, stopwatch);

            // Dynamic check that depends on the call's arguments.
            var dynamic = _registration.DynamicRequirement?.Invoke(arguments);
            // A null dynamic requirement means the call's arguments add no extra permission.
            if (dynamic.HasValue && !_grants.Covers(dynamic.Value.Resource, dynamic.Value.Access))
                return Denied(dynamic.Value, arguments, stopwatch);

            // Mark the call as agent-initiated while the tool body runs.
            using var agentScope = AgentContext.Enter();
            object result;
            try
            {
                // Any exception from the tool body is recorded and then rethrown to the caller;
                // the agent scope is disposed either way.
                result = await _inner.InvokeAsync(arguments, cancellationToken).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                // This handler comes before the general one, so a cancellation is recorded as
                // Cancelled rather than Failed.
                Record(arguments, AiAuditOutcome.Cancelled, stopwatch);
                throw;
            }
            catch (Exception ex)
            {
                Record(arguments, AiAuditOutcome.Failed, stopwatch, null, ex);
                throw;
            }
            // A tool that returns an error CallToolResult rather than throwing is still recorded
            // as Failed.
            Record(arguments, result is CallToolResult { IsError: true } ? AiAuditOutcome.Failed : AiAuditOutcome.Success, stopwatch);
            return result;
        }

        /// <summary>Records a declined call, with the missing resource as the denied reason, and returns the permission error.</summary>
        private ModelContextProtocol.Protocol.CallToolResult Denied(McpToolRequirement requirement, AIFunctionArguments arguments, Stopwatch stopwatch)
        {
            // The denied reason is the enum member name, e.g. "ModelData", while the user-facing
            // message uses ResourceName.
            Record(arguments, AiAuditOutcome.Denied, stopwatch, requirement.Resource.ToString());
            return Denial(requirement);
        }

        /// <summary>A declined tool call against a policy-disabled tool records as Denied with deniedReason "Policy".</summary>
        private ModelContextProtocol.Protocol.CallToolResult PolicyDenied(AIFunctionArguments arguments, Stopwatch stopwatch)
        {
            Record(arguments, AiAuditOutcome.Denied, stopwatch, "Policy");
            return PolicyDenial(Name);
        }

        private void Record(AIFunctionArguments arguments, AiAuditOutcome outcome, Stopwatch stopwatch,
                            string deniedReason = null, System.Exception error = null)
        {
            // The audit entry receives the static Requirements list and the arguments; only
            // telemetry gets the denied reason and the exception.
            AiAuditToolCall.Write(_auditLog, AiAuditSurface.Mcp, _sessionId, _inner.Name, _registration.Requirements,
                                  arguments, outcome, stopwatch.ElapsedMilliseconds);
            _telemetry.ToolCall(_sessionId, _inner.Name, outcome, stopwatch.ElapsedMilliseconds, deniedReason, error);
        }

        private static ModelContextProtocol.Protocol.CallToolResult PolicyDenial(string toolName)
        {
            return McpToolResults.Error(
                $"Error: The '{toolName}' tool is not available over the MCP server: your organization's policy (McpDisabledTools) " +
                "does not allow it. This cannot be changed in WelriTia - ask your administrator.");
        }

        private static ModelContextProtocol.Protocol.CallToolResult Denial(McpToolRequirement requirement)
        {
            return McpToolResults.Error(
                $"Error: This call requires the '{ResourceName(requirement.Resource)}' {requirement.Access} permission, " +
                "which was not granted when the MCP server was started. The user can grant it in WelriTia's MCP Server dialog and restart the server.");
        }

        /// <summary>
        /// Any value not listed, including Macros itself, falls through to "Macros".
        /// </summary>
        private static string ResourceName(PermissionResource resource)
        {
            return resource switch
            {
                PermissionResource.ModelMetadata => "Model metadata",
                PermissionResource.ModelData => "Model data",
                PermissionResource.Bpa => "Best Practice Analyzer",
                PermissionResource.Documents => "Documents",
                _ => "Macros",
            };
        }
    }
}
