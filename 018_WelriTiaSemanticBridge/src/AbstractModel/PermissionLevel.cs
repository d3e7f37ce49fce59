namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The access an object rule grants a role.
/// </summary>
public enum PermissionLevel
{
    None,
    Read
}
