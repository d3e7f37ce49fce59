using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel.Model;

/// <summary>
/// A field computed from an expression rather than read from a column. Expressions are keyed by
/// platform (e.g. "Databricks").
/// </summary>
public record DerivedField(string Name, string TechnicalName, string Description, ITableLike? Table, DataType DataType, IReadOnlyDictionary<string, string> SourceExpressions)
    : BaseModelObject(Name, TechnicalName, Description), IField
{
    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
