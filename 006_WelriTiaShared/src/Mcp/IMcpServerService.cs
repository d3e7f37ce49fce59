using System;
using System.Threading.Tasks;

namespace WelriTia.Shared.Mcp;

internal enum McpServerState
{
    Stopped,
    Running,
}

/// <summary>
/// The built-in MCP server: the AI module registers the real one, and DisabledMcpServerService
/// stands in when that module is not loaded.
/// </summary>
internal interface IMcpServerService : IAsyncDisposable, IDisposable
{
    McpServerState State { get; }
    /// <summary>Null while the server is stopped.</summary>
    string ServerUrl { get; }
    int Port { get; }
    bool TokenRequired { get; }
    bool AutoStart { get; }
    event EventHandler StateChanged;
    string EnsureToken();
    string RegenerateToken();
    void Start(int? port = null);
    Task StopAsync();
}
