using Microsoft.Extensions.AI;
using WelriTia.AI.Mcp;

namespace WelriTia.AI.Tools;

/// <summary>
/// Base type for the agent's backend function tools.
/// </summary>
internal abstract class TabularToolFunction : AIFunction
{
    /// <summary>
    /// MCP requirements for the function.
    /// </summary>
    public virtual IReadOnlyList<McpToolRequirement> Requirements => Array.Empty<McpToolRequirement>();

    /// <summary>
    /// Whether this backend tool is exposed over MCP.
    /// </summary>
    public virtual bool ExposeOverMcp => false;

    /// <summary>
    /// Additional MCP requirement for a specific invocation, or <c>null</c> when none applies.
    /// </summary>
    public virtual McpToolRequirement? GetDynamicRequirement(AIFunctionArguments arguments) => null;

    /// <summary>
    /// Local UI presentation only.
    /// </summary>
    public virtual bool ShowsAgentBusyIndicator => false;
}
