namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// Marks a relationship: a single join or a chain of them.
/// </summary>
public interface IRelationshipType
{
}
