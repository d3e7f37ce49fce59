/*
 * Attaches a filter expression to one model object; get-only properties block with-changes.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public record RowRule(
    IModelObject Target,
    string FilterExpression)
{
    public IModelObject Target { get; } = Target;

    public string FilterExpression { get; } = FilterExpression;
}
