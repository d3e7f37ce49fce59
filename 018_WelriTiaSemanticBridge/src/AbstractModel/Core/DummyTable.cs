namespace WelriTia.SemanticBridge.AbstractModel.Core;

/// <summary>
/// Placeholder table for fields built before the table that owns them.
/// </summary>
public sealed class DummyTable : ITableLike
{
    private readonly TableFields _fields = new();

    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);
}
