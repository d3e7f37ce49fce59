namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The built abstract model: its facts, dimensions and the relationships between them.
/// </summary>
public record Root : BaseModelObject
{
    public Root(string name, string technicalName, string description, string platform, IEnumerable<Fact> facts, IEnumerable<Dimension> dimensions, IEnumerable<IRelationship> relationships, IEnumerable<DimensionReference> dimensionReferences)
        : base(name, technicalName, description)
    {
        Platform = platform;
        Facts = [.. facts];
        Dimensions = [.. dimensions];
        Relationships = [.. relationships];
        DimensionReferences = [.. dimensionReferences];
    }

    /// <summary>
    /// The platform whose expressions the derived fields and calculated measures hold.
    /// </summary>
    public string Platform { get; }
    public IReadOnlyList<Fact> Facts { get; }
    public IReadOnlyList<Dimension> Dimensions { get; }
    public IReadOnlyList<IRelationship> Relationships { get; }
    public IReadOnlyList<DimensionReference> DimensionReferences { get; }
}
