using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel.Core;

/// <summary>
/// Placeholder source of a fact whose source could not be built; it has no system and no fields.
/// </summary>
public sealed record DummySource() : BaseModelObject("", "", ""), ISource
{
    private readonly TableFields _fields = new();

    public ISourceSystem? SourceSystem => null;
    public string? Database => null;
    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => throw new NotSupportedException("A placeholder source is not visited.");
}
