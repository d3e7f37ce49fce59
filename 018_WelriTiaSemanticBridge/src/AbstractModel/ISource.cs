/*
 * A table-like holder of fields, optionally tied to a source system and a database, with visitor
 * support.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

public interface ISource : IModelObject, ITableLike, IAbstractModelVisitable
{
    ISourceSystem? SourceSystem { get; }
    string? Database { get; }
}
