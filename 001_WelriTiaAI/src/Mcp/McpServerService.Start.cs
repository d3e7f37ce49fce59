using WelriTia.Shared.Audit;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Permissions;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Starting the server: the half of <see cref="McpServerService"/> that <see cref="RegenerateToken"/> and
    /// the MCP server UI call.
    /// </summary>
    internal sealed partial class McpServerService
    {
        /// <summary>
        /// Starts listening on <paramref name="port"/>, or on the effective port (the admin-pinned policy
        /// port, else the preference). Starting a running server does nothing. The token requirement and
        /// grants in force are captured here and hold until the server stops.
        /// </summary>
        public void Start(int? port = null)
        {
            lock (_lifecycleLock)
            {
                if (_host is not null) return;
                if (_policies.DisableMcpServer)
                    throw new InvalidOperationException("The MCP server is disabled by policy.");
                if (_policyEnforcement.AiBlockedByUnlicensedPolicy)
                    throw new InvalidOperationException(_policyEnforcement.BlockedMessage);

                var tokenRequired = EffectiveRequireToken;
                var effectivePort = _policies.McpPort ?? port ?? McpPreferences.Port;
                var telemetry = new McpTelemetry(_telemetry);
                // Each session builds its options when it opens, from the grants captured here.
                var grants = _runningGrants = PermissionGrants.FromService(_permissionService, PermissionSurface.Mcp);
                var host = new McpServerHost(effectivePort, tokenRequired ? EnsureToken() : null,
                    sessionId => CreateServerOptions(sessionId, telemetry), log: null, _auditLog, telemetry);
                host.Start();

                _host = host;
                _runTelemetry = telemetry;
                _runningPort = effectivePort;
                _runningTokenRequired = tokenRequired;
                _auditLog.Write(new AiAuditEvent("mcp_server", AiAuditSurface.Mcp).With("action", "start").With("port", effectivePort));
                telemetry.ServerStarted(tokenRequired, _policies.McpPort.HasValue, grants, _policies.McpDisabledTools?.Count ?? 0);
            }
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
