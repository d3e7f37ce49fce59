using System;

namespace WelriTia.Shared.Mcp;

/// <summary>
/// Thrown when the configured port is already taken (by another process or a stale
/// <c>GarvoTix</c>). Using the fixed port means an editor that exits without a clean
/// shutdown can leave its MCP server listening; a follow-up start should surface that.
/// </summary>
internal class McpPortInUseException : Exception
{
    /// <summary>
    /// Port is kept apart from the message so callers can report or retry that number without
    /// parsing text.
    /// </summary>
    public McpPortInUseException(int port, Exception innerException)
        : base($"Port {port} is already in use.", innerException)
        => Port = port;

    public int Port { get; }
}
