/*
 * Stands in for the MCP server when none can run. It reports a stopped state and no URL, and
 * mirrors the port, token-required and auto-start settings from the current preferences. Calls
 * that would create a token or start the server throw InvalidOperationException.
 */
using System;
using System.Threading.Tasks;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Mcp;

/// <summary>
/// MCP server service placeholder used when the AI Assistant module is not loaded.
/// No server runs.
/// </summary>
sealed class DisabledMcpServerService : IMcpServerService
{
    private readonly IPreferencesProvider _preferencesProvider;

    public DisabledMcpServerService(IPreferencesProvider preferencesProvider)
    {
        _preferencesProvider = preferencesProvider;
    }

    public McpServerState State => McpServerState.Stopped;

    public string ServerUrl => null;

    /// <summary>
    /// Read from the current preferences on each access, so a changed setting shows at once even
    /// though nothing is listening.
    /// </summary>
    public int Port => _preferencesProvider.Current.Mcp.Port;

    public bool TokenRequired => _preferencesProvider.Current.Mcp.RequireToken;

    public bool AutoStart => _preferencesProvider.Current.Mcp.AutoStart;

    /// <summary>
    /// Handlers are discarded because the state never changes and the event is never raised.
    /// </summary>
    public event EventHandler StateChanged
    {
        add { }
        remove { }
    }

    public string EnsureToken() => throw NotAvailable();

    public string RegenerateToken() => throw NotAvailable();

    public void Start(int? port = null) => throw NotAvailable();

    /// <summary>
    /// Unlike Start, stopping and disposing complete at once without error.
    /// </summary>
    public Task StopAsync() => Task.CompletedTask;

    public ValueTask DisposeAsync() => ValueTask.CompletedTask;

    public void Dispose()
    {
    }

    private static InvalidOperationException NotAvailable()
        => new InvalidOperationException("The MCP server requires the AI Assistant module, which is not loaded.");
}
