using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// A measure of a fact: a simple aggregation or a calculated expression.
/// </summary>
public abstract record Measure : BaseModelObject, IAbstractModelVisitable
{
    protected Measure(string name, string technicalName, string description, string format, DataType dataType) : base(name, technicalName, description)
    {
        Format = format;
        DataType = dataType;
    }

    public string Format { get; }
    public DataType DataType { get; }

    public abstract TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor);
}
