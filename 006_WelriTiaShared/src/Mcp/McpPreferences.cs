using Newtonsoft.Json;
using WelriTia.Shared.Models;

namespace WelriTia.Shared.Mcp;

/// <summary>
/// Preferences for the built-in MCP (Model Context Protocol) server that exposes the model
/// and its features to external agents such as Claude Code.
/// </summary>
internal class McpPreferences
{
	/// <summary>
	/// The port number configured as the "standard" across all WelriTia installations.
	/// </summary>
	public const int DefaultPort = 42100;

	/// <summary>
	/// Gets or sets a value indicating whether the integrated MCP server is enabled.
	/// </summary>
	public bool Enabled { get; set; } = true;

	/// <summary>
	/// Gets or sets a value indicating whether the MCP server should be started automatically when WelriTia 3 starts.
	/// </summary>
	public bool AutoStart { get; set; }

	/// <summary>
	/// Gets or sets the port on which the MCP server listens. A fixed, well-known port is used so that
	/// external agents (Claude Code, etc.) can always reach the server without wondering which port a
	/// given instance picked. Changing it only takes effect the next time the server starts.
	/// </summary>
	public int Port { get; set; } = DefaultPort;

	/// <summary>
	/// Gets or sets a value indicating whether an API token is required. The token is always generated
	/// when the server first starts, but is only enforced when this setting is enabled.
	/// </summary>
	public bool RequireToken { get; set; }

	/// <summary>
	/// Determines whether the <see cref="RequireToken"/> property should be serialized.
	/// </summary>
	public bool ShouldSerializeRequireToken() => RequireToken;

	/// <summary>
	/// Gets or sets the API token required to access secured MCP endpoints (stored encrypted).
	/// It is created automatically the first time the server starts, so an existing endpoint keeps
	/// working the moment token enforcement is switched on.
	/// </summary>
	[JsonConverter(typeof(EncryptedStringSerializer))]
	public string Token { get; set; } = string.Empty;

	/// <summary>
	/// Determines whether the <see cref="Token"/> property should be serialized.
	/// </summary>
	public bool ShouldSerializeToken() => !string.IsNullOrEmpty(Token);
}
