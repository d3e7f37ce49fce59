using WelriTia.Shared.Permissions;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// The reason an MCP session was closed.
    /// </summary>
    internal enum McpSessionCloseReason
    {
        /// <summary>
        /// Records which side or condition ended the session.
        /// </summary>
        Client,
        Idle,
        Disconnected,
        Ended,
        ServerStopped,
        Rejected,
    }
}
