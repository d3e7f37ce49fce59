/*
 * A model object for a source system, carrying a SystemIdentifier string.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public interface ISourceSystem : IModelObject
{
    string SystemIdentifier { get; }
}
