/*
 * Internal write-only hook that hands an object its owning builder.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

internal interface IBuilderSettable
{
    IAbstractModelBuilder Builder { set; }
}
