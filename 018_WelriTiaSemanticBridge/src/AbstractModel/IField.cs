/*
 * Contract for a built field: an optional owning table-like, a data type, and visitor support.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

public interface IField : IModelObject, IAbstractModelVisitable
{
    ITableLike? Table { get; }
    DataType DataType { get; }
}
