/*
 * Holds one fact table. Its fields sit in a name-keyed store, the measures, fact type and source
 * are fixed when it is created, and its dimension references stay open to additions after
 * construction. Accept hands the fact to the visitor's Visit overload for facts.
 */
using WelriTia.SemanticBridge.AbstractModel.Interfaces;

namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// A fact table: its fields, measures and references to dimensions, read from one source.
/// </summary>
public record Fact : BaseModelObject, IModelTable, IAbstractModelVisitable
{
    private readonly TableFields _fields = new();
    private readonly List<DimensionReference> _dimensionReferences;

    public Fact(string name, string technicalName, string description, IEnumerable<IField> fields, IEnumerable<DimensionReference> dimensionReferences, IEnumerable<Measure> measures, FactType factType, ISource source)
        : base(name, technicalName, description)
    {
        // Fields are stored by name, so if two passed fields share a name, the later one wins.
        _fields.AddFields(fields);
        // The references are spread into a new list, so adding to them later leaves the caller's
        // sequence untouched.
        _dimensionReferences = [.. dimensionReferences];
        Measures = [.. measures];
        FactType = factType;
        Source = source;
    }

    public IReadOnlyDictionary<string, IField> Fields => _fields.Fields;
    /// <summary>
    /// This returns the live list, so readers also see references added after construction.
    /// </summary>
    public IReadOnlyList<DimensionReference> DimensionReferences => _dimensionReferences;
    public IReadOnlyList<Measure> Measures { get; }
    public FactType FactType { get; }
    public ISource Source { get; }

    public void AddField(IField field) => _fields.AddField(field);
    public void AddFields(IEnumerable<IField> fields) => _fields.AddFields(fields);

    /// <summary>
    /// References are built after the fact, so the builder adds them here.
    /// </summary>
    internal void AddDimensionReference(DimensionReference dimensionReference) => _dimensionReferences.Add(dimensionReference);

    public TResult Accept<TResult>(IAbstractModelVisitor<TResult> visitor) => visitor.Visit(this);
}
