/*
 * A source named by database, schema and object name on a source system; like QuerySource, it
 * keeps fields by name and is visited through its own Visit overload.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// A source read from a named object (database.schema.object) of a source system.
/// </summary>
public record QueryableSource : BaseModelObject, ISource
{
    private readonly TableFields _fields = new();

    /// <summary>
    /// Each argument is stored in its like-named read-only property; the field list is added
    /// through TableFields, so a duplicate name keeps the later field.
    /// </summary>
    public QueryableSource(string Name, string TechnicalName, string Description, ISourceSystem SourceSystem, string Database, string Schema, string ObjectName, IEnumerable<IField> Fields)
        : base(Name, TechnicalName, Description)
    {
        this.SourceSystem = SourceSystem;
        this.Database = Database;
        this.Schema = Schema;
        this.ObjectName = ObjectName;
        _fields.AddFields(Fields);
    }

    public ISourceSystem? SourceSystem { get; }
    public string? Database { get; }
    public string Schema { get; }
    public string ObjectName { get; }
    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
