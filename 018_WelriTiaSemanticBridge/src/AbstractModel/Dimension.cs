/*
 * A built dimension: a named table with one optional source and fields held by name, which a
 * visitor reaches through Visit(Dimension).
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// A dimension table: its attributes, read from one source.
/// </summary>
public record Dimension : BaseModelObject, IModelTable, IAbstractModelVisitable
{
    private readonly TableFields _fields = new();

    public Dimension(string name, string technicalName, string description, ISource? source, IEnumerable<IField> fields)
        : base(name, technicalName, description)
    {
        Source = source;
        // Fields go through TableFields, so of two with the same name the later is kept.
        _fields.AddFields(fields);
    }

    public ISource? Source { get; }
    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
