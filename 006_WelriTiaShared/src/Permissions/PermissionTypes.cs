namespace WelriTia.Shared.Permissions;

/// <summary>
/// Access modes, ordered: a higher member covers every lower one (Deny &lt; Read &lt; Write).
/// </summary>
public enum PermissionAccess
{
    Deny,
    Read,
    Write,
}

/// <summary>
/// What the AI features can be granted access to.
/// </summary>
public enum PermissionResource
{
    ModelMetadata,
    ModelData,
    Bpa,
    Documents,
    Macros,
}

/// <summary>
/// Where an AI request comes from: the in-app chat or the MCP server.
/// </summary>
public enum PermissionSurface
{
    Chat,
    Mcp,
}

/// <summary>
/// Grants of AI access per resource, capped by enterprise policy (see <see cref="PermissionService"/>).
/// </summary>
public interface IPermissionService
{
    PermissionAccess GetGrant(PermissionResource resource);
    PermissionAccess GetGrant(PermissionResource resource, PermissionSurface surface);
    PermissionAccess GetCeiling(PermissionResource resource, PermissionSurface surface);
    bool IsDeniedByPolicy(PermissionResource resource, PermissionAccess access, PermissionSurface surface);
    void SetGrant(PermissionResource resource, PermissionAccess access);
    void RaiseGrant(PermissionResource resource, PermissionAccess access);
    bool HasGrant(PermissionResource resource, PermissionAccess access);
    bool CanGrantForModel { get; }
    void GrantForModel(PermissionResource resource, PermissionAccess access);
    void ClearModelGrants();
}
