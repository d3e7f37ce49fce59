namespace WelriTia.Shared.Mcp;

/// <summary>
/// Builds ready-to-paste registration snippets for the MCP server, one per supported client,
/// and knows where each client reads its MCP server configuration from.
/// </summary>
internal static class McpRegistrationSnippets
{
    /// <summary>
    /// The name the editor registers under in a client's MCP configuration.
    /// </summary>
    public const string ServerName = "welritia";

    /// <summary>
    /// Builds the registration command for Claude Code.
    /// </summary>
    /// <param name="url">The MCP server URL (the endpoint including the <c>/mcp</c> path).</param>
    /// <param name="token">The API token, or an empty string when secured endpoints are off.</param>
    public static string ClaudeCode(string url, string token) =>
        $"claude mcp add --transport http {ServerName} {url}" +
        (string.IsNullOrEmpty(token) ? "" : $" --header \"Authorization: Bearer {token}\"");

    /// <summary>
    /// Builds the snippet for GitHub Copilot in VS Code — the <c>servers</c> key goes under
    /// <c>"mcp"</c> in a VS Code user settings JSON, or in a workspace's <c>.vscode\mcp.json</c>.
    /// </summary>
    public static string VsCode(string url, string token) =>
        "{\r\n" +
        $"  \"servers\": {{\r\n" +
        $"    \"{ServerName}\": {{\r\n" +
        $"      \"type\": \"http\",\r\n" +
        $"      \"url\": \"{url}\"{HeadersJson(token)}\r\n" +
        $"    }}\r\n" +
        $"  }}\r\n" +
        "}";

    /// <summary>
    /// Builds the snippet for GitHub Copilot CLI — the same <c>mcpServers</c> JSON that
    /// <c>~/.copilot/mcp-config.json</c> uses.
    /// </summary>
    public static string CopilotCli(string url, string token) =>
        "{\r\n" +
        $"  \"mcpServers\": {{\r\n" +
        $"    \"{ServerName}\": {{\r\n" +
        $"      \"type\": \"http\",\r\n" +
        $"      \"url\": \"{url}\"{HeadersJson(token)}\r\n" +
        $"    }}\r\n" +
        $"  }}\r\n" +
        "}";

    /// <summary>
    /// Builds the snippet for the Codex CLI / Codex VS Code extension — a TOML table
    /// appended to <c>~/.codex/config.toml</c>.
    /// </summary>
    public static string Codex(string url, string token) =>
        $"[mcp_servers.{ServerName}]\r\n" +
        $"url = \"{url}\"" +
        (string.IsNullOrEmpty(token) ? "" : $"\nhttp_headers = {{ \"Authorization\" = \"Bearer {token}\" }}");

    /// <summary>
    /// Builds the snippet for Cursor — the same <c>mcpServers</c> JSON that
    /// <c>~/.cursor/mcp.json</c> and <c>.cursor/mcp.json</c> use.
    /// </summary>
    public static string Cursor(string url, string token) =>
        "{\r\n" +
        $"  \"mcpServers\": {{\r\n" +
        $"    \"{ServerName}\": {{\r\n" +
        $"      \"url\": \"{url}\"{HeadersJson(token)}\r\n" +
        $"    }}\r\n" +
        $"  }}\r\n" +
        "}";

    /// <summary>
    /// This is shared by the three JSON snippets. The leading comma continues the url property, and
    /// the indentation matches that object's other properties. A null or empty token adds nothing,
    /// so there is no headers key, as in the Claude Code and Codex builders. A token "abc" appends:
    /// , "headers": { "Authorization": "Bearer abc" }.
    /// </summary>
    private static string HeadersJson(string token) =>
        string.IsNullOrEmpty(token) ? "" : $",\n      \"headers\": {{ \"Authorization\": \"Bearer {token}\" }}";
}
