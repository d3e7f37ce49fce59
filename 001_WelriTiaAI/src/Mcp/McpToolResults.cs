using ModelContextProtocol.Protocol;

namespace WelriTia.AI.Mcp
{
    /// <summary>
    /// Builders for the MCP tool results the server returns, as opposed to tool exceptions.
    /// </summary>
    internal static class McpToolResults
    {
        /// <summary>
        /// Reports failure to the client as a normal result with IsError set, so the session
        /// continues instead of ending in an exception.
        /// </summary>
        public static CallToolResult Error(string message) => new()
        {
            IsError = true,
            Content = [new TextContentBlock { Text = message }]
        };
    }
}
