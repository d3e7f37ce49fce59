/*
 * A model table that is table-like and optionally tied to a source.
 */
namespace WelriTia.SemanticBridge.AbstractModel;
public interface IModelTable : IModelObject, ITableLike
{
    ISource? Source { get; }
}
