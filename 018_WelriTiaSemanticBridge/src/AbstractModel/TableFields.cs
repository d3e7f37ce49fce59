namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The fields of a table-like object, keyed by name; a later field of the same name replaces the
/// earlier one.
/// </summary>
internal sealed class TableFields
{
    private readonly Dictionary<string, IField> _fields = new();

    public IReadOnlyDictionary<string, IField> Fields => _fields;

    public void AddField(IField field) => _fields[field.Name] = field;

    public void AddFields(IEnumerable<IField> fields)
    {
        foreach (var field in fields)
        {
            AddField(field);
        }
    }
}
