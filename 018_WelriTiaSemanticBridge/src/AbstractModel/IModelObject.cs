/*
 * Naming members shared by built model objects; only Name is non-nullable.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public interface IModelObject
{
    string Name { get; }
    string? TechnicalName { get; }
    string? Description { get; }
}
