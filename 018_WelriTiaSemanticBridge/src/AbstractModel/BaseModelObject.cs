/*
 * Abstract record base giving model objects a name, technical name and description.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public abstract record BaseModelObject(string Name, string TechnicalName, string Description)
    : IModelObject
{
}
