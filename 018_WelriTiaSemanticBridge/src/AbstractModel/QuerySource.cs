/*
 * A source defined by a query string run against a database of a source system, with fields held
 * by name and visited through Visit(QuerySource).
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// A source read through a query on a source system.
/// </summary>
public record QuerySource : BaseModelObject, ISource
{
    private readonly TableFields _fields = new();

    /// <summary>
    /// The capitalised parameters feed the like-named properties; fields are added through
    /// TableFields, where a later field of the same name replaces an earlier one.
    /// </summary>
    public QuerySource(string Name, string TechnicalName, string Description, ISourceSystem SourceSystem, string Database, string Query, IEnumerable<IField> Fields)
        : base(Name, TechnicalName, Description)
    {
        this.SourceSystem = SourceSystem;
        this.Database = Database;
        this.Query = Query;
        _fields.AddFields(Fields);
    }

    public ISourceSystem? SourceSystem { get; }
    public string? Database { get; }
    public string Query { get; }
    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
