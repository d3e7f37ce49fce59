using Microsoft.Extensions.AI;
using WelriTia.Shared.Permissions;

namespace WelriTia.AI.Mcp;

/// <summary>
/// One permission requirement behind a tool: one (resource, access) grant the caller
/// must cover.
/// </summary>
internal readonly record struct McpToolRequirement(
    PermissionResource Resource, PermissionAccess Access)
{
    /// <summary>Metadata read.</summary>
    public static readonly McpToolRequirement MetadataRead = new(PermissionResource.ModelMetadata, PermissionAccess.Read);
    /// <summary>Metadata write.</summary>
    public static readonly McpToolRequirement MetadataWrite = new(PermissionResource.ModelMetadata, PermissionAccess.Write);
    /// <summary>Data read.</summary>
    public static readonly McpToolRequirement DataRead = new(PermissionResource.ModelData, PermissionAccess.Read);
    /// <summary>BPA read.</summary>
    public static readonly McpToolRequirement BpaRead = new(PermissionResource.Bpa, PermissionAccess.Read);
    /// <summary>BPA write.</summary>
    public static readonly McpToolRequirement BpaWrite = new(PermissionResource.Bpa, PermissionAccess.Write);
    /// <summary>Documents read.</summary>
    public static readonly McpToolRequirement DocumentsRead = new(PermissionResource.Documents, PermissionAccess.Read);
    /// <summary>Documents write.</summary>
    public static readonly McpToolRequirement DocumentsWrite = new(PermissionResource.Documents, PermissionAccess.Write);
    /// <summary>Macros read.</summary>
    public static readonly McpToolRequirement MacrosRead = new(PermissionResource.Macros, PermissionAccess.Read);
};

/// <summary>
/// A tool to serve over MCP together with the permission requirements behind it.
/// </summary>
/// <param name="DynamicRequirement">Optional per-call resolver, for tools whose
/// requirement depends on an argument.</param>
internal sealed record McpToolRegistration(
    AIFunction Function,
    IReadOnlyList<McpToolRequirement> Requirements,
    Func<AIFunctionArguments, McpToolRequirement?> DynamicRequirement = null);
