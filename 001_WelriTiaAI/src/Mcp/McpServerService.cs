/*
 * Tracks the lifecycle of one embedded MCP server and the access token clients must present. While
 * a host exists, the public properties report the port, token requirement and grants captured for
 * that run; otherwise they report the current effective preference and policy values. StopAsync
 * takes the host and its telemetry out of the shared fields under a lock, then disposes, audits
 * and raises StateChanged outside it. CreateServerOptions builds a fresh tool collection, wrapping
 * every registration from every tool source in a grant-gated function, with the server name,
 * version and instructions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using WelriTia.Shared.Audit;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Permissions;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Logging;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Hosts the MCP server inside WelriTia, on the user's loaded model. <see cref="WelriTia.Shared.Mcp.IMcpServerService"/>.
    /// </summary>
    internal sealed partial class McpServerService: Shared.Mcp.IMcpServerService, IAsyncDisposable, IDisposable
    {
        private readonly IPreferencesProvider _preferencesProvider;
        private readonly IPreferencesService _preferencesService;
        private readonly IEnumerable<IMcpToolSource> _toolSources;
        private readonly IProductInfoProvider _productInfo;
        private readonly IPolicies _policies;
        private readonly IPermissionService _permissionService;
        private readonly IPolicyEnforcement _policyEnforcement;
        private readonly IAiAuditLog _auditLog;
        private readonly Shared.Services.ITelemetry _telemetry;

        /// <summary>Telemetry for the running server instance; captured at start and swapped out at stop; never null.</summary>
        private McpTelemetry _runTelemetry = McpTelemetry.Disabled;
        /// <summary>
        /// Null means stopped; State, ServerUrl, Port and TokenRequired all branch on this field.
        /// </summary>
        private McpServerHost _host;
        /// <summary>
        /// Value reported by TokenRequired while running, in place of the live preference and
        /// policy.
        /// </summary>
        private bool _runningTokenRequired;
        private int _runningPort;
        /// <summary>
        /// Grants for the running instance; when null, CreateServerOptions reads fresh grants from
        /// the permission service.
        /// </summary>
        private PermissionGrants _runningGrants;
        // Serializes Start/Stop.
        private readonly object _lifecycleLock = new();

        public McpServerService(IPreferencesProvider preferencesProvider, IPreferencesService preferencesService,
            IEnumerable<IMcpToolSource> toolSources, IProductInfoProvider productInfo, IPolicies policies,
            IPermissionService permissionService, IPolicyEnforcement policyEnforcement,
            IAiAuditLog? auditLog = null, Shared.Services.ITelemetry? telemetry = null)
        {
            // A missing audit log becomes the shared null-object instance, so later Write calls
            // need no null check.
            _auditLog = auditLog ?? NullAiAuditLog.Instance;
            // Kept as given and may be null.
            _telemetry = telemetry;

            _preferencesProvider = preferencesProvider;
            _preferencesService = preferencesService;
            _toolSources = toolSources;
            _productInfo = productInfo;
            _policies = policies;
            _permissionService = permissionService;
            _policyEnforcement = policyEnforcement;
        }

        private McpPreferences McpPreferences => _preferencesProvider.Current.Mcp;

        public McpServerState State => _host is not null ? McpServerState.Running : McpServerState.Stopped;

        public string? ServerUrl => _host?.BoundUrl;

        /// <summary>
        /// When stopped, a policy port of 5000 with a preferred port of 3000 reports 5000; when
        /// running, it reports the captured run port.
        /// </summary>
        public int Port => _host is not null ? _runningPort : EffectivePort;

        /// <summary>
        /// When stopped, true if either the user preference or the admin policy demands a token.
        /// </summary>
        public bool TokenRequired => _host is not null ? _runningTokenRequired : EffectiveRequireToken;

        public bool AutoStart => McpPreferences.AutoStart;

        /// <summary>The effective token requirement: the user's preference, or the admin policy.</summary>
        private bool EffectiveRequireToken => McpPreferences.RequireToken || _policies.RequireMcpAccessToken;

        /// <summary>The endpoint port: the user's preference, or the admin-pinned policy port.</summary>
        private int EffectivePort => _policies.McpPort ?? McpPreferences.Port;

        public event EventHandler? StateChanged;

        /// <summary>
        /// Creates a token lazily and persists it. An empty string counts as missing, so later
        /// calls return the stored token unchanged.
        /// </summary>
        public string EnsureToken()
        {
            var mcpPreferences = McpPreferences;
            if (string.IsNullOrEmpty(mcpPreferences.Token))
            {
                mcpPreferences.Token = GenerateToken();
                SavePreferences();
            }

            return mcpPreferences.Token;
        }

        /// <summary>
        /// Always replaces and saves the token. A running server is restarted synchronously, so the
        /// call blocks until the old host is disposed.
        /// </summary>
        public string RegenerateToken()
        {
            var mcpPreferences = McpPreferences;
            mcpPreferences.Token = GenerateToken();
            SavePreferences();

            if (State == McpServerState.Running)
            {
                // Read before stopping, because once the host is cleared Port falls back to
                // EffectivePort instead of the port the server was using.
                var port = Port;
                StopAsync().GetAwaiter().GetResult();
                Start(port);
            }

            return mcpPreferences.Token;
        }

        public async Task StopAsync()
        {
            McpServerHost host;
            McpTelemetry runTelemetry;
            // The swap happens under the lock, so only one concurrent caller gets the host; others
            // see null and return early.
            lock (_lifecycleLock)
            {
                host = _host;
                _host = null;
                runTelemetry = _runTelemetry;
                _runTelemetry = McpTelemetry.Disabled;
            }
            if (host is null) return;

            // Disposal runs after the lock is released, because C# does not allow await inside a
            // lock block.
            await host.DisposeAsync().ConfigureAwait(false);
            // _runningPort is not cleared on stop, so it still holds the port of the host just
            // disposed.
            _auditLog.Write(new AiAuditEvent("mcp_server", AiAuditSurface.Mcp).With("action", "stop").With("port", _runningPort));
            // Uses the captured instance, because the field has already been reset to Disabled.
            runTelemetry.ServerStopped();
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        public async ValueTask DisposeAsync()
        {
            await StopAsync().ConfigureAwait(false);
        }

        public void Dispose()
        {
            // Blocks the calling thread until the async stop completes.
            StopAsync().GetAwaiter().GetResult();
        }

        private ModelContextProtocol.Server.McpServerOptions CreateServerOptions(string? sessionId, McpTelemetry telemetry)
        {
            // The snapshot taken for the run wins; the live permission service is used only when
            // no snapshot exists.
            var grants = _runningGrants ?? PermissionGrants.FromService(_permissionService, PermissionSurface.Mcp);

            var tools = new ModelContextProtocol.Server.McpServerPrimitiveCollection<ModelContextProtocol.Server.McpServerTool>();
            // Flattens every source's registrations. Each one is wrapped with the same grants,
            // session id, policy-disabled tool list and telemetry, so gating happens per call
            // inside the wrapper.
            foreach (var registration in _toolSources.SelectMany(source => source.GetTools(grants)))
            {
                tools.Add(ModelContextProtocol.Server.McpServerTool.Create(
                    new McpGrantGatedFunction(registration, grants, _auditLog, sessionId, _policies.McpDisabledTools, telemetry)));
            }

            return new ModelContextProtocol.Server.McpServerOptions
            {
                ServerInfo = new ModelContextProtocol.Protocol.Implementation { Name = "welritia", Version = _productInfo.ProductVersion },
                ServerInstructions = "MCP server hosted inside a running WelriTia 3 instance, exposing the semantic model the user currently has open. Call get_workspace_info first to confirm which instance and model you are connected to.",
                ToolCollection = tools,
            };
        }

        private void SavePreferences() => _preferencesService.Save("Preferences.json", _preferencesProvider.Current);

        /// <summary>
        /// Sixteen random bytes become 32 lowercase hex characters.
        /// </summary>
        private static string GenerateToken() => Convert.ToHexString(RandomNumberGenerator.GetBytes(16)).ToLowerInvariant();
    }
}
