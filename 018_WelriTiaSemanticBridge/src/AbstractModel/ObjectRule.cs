/*
 * Pairs a model object with a permission level; get-only properties block with-expression changes.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public record ObjectRule(
    IModelObject Target,
    PermissionLevel Permission)
{
    public IModelObject Target { get; } = Target;

    public PermissionLevel Permission { get; } = Permission;
}
