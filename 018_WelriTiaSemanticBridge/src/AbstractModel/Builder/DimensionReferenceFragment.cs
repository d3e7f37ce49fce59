/*
 * Checks in Resolve that the fact, dimension and relationship keys name fragments of the right
 * kind, then in Build creates one DimensionReference per built relationship, adds each to the
 * built fact and stores the first under its own key. It reads the fact, dimension and
 * relationships from BuiltObjects, so it needs them built first.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// Links a fact to a dimension through one or more relationships; built after both tables and the
/// relationships.
/// </summary>
public class DimensionReferenceFragment : BaseFragment
{
    /// <summary>
    /// Relationship keys in order; AddRelationship ignores a key already present.
    /// </summary>
    private readonly List<string> _relationshipKeys = [];

    public string? FactKey { get; set; }
    public string? DimensionKey { get; set; }
    public IReadOnlyList<string> RelationshipKeys => _relationshipKeys;

    public void AddRelationship(string relationshipKey)
    {
        if (!_relationshipKeys.Contains(relationshipKey))
        {
            _relationshipKeys.Add(relationshipKey);
        }
    }

    public override IEnumerable<BuildError> Resolve()
    {
        // Resolve is an iterator; these checks only test that a fragment of the right type exists,
        // not that it will build.
        if (string.IsNullOrEmpty(FactKey) || !Builder.TryGetFragment<FactFragment>(FactKey!, out _))
        {
            yield return new BuildError(Key, this, $"Fact '{FactKey}' of dimension reference not found");
        }
        if (string.IsNullOrEmpty(DimensionKey) || !Builder.TryGetFragment<DimensionFragment>(DimensionKey!, out _))
        {
            yield return new BuildError(Key, this, $"Dimension '{DimensionKey}' of dimension reference not found");
        }
        foreach (var relationshipKey in RelationshipKeys.Where(k => !Builder.TryGetFragment<RelationshipFragment>(k, out _)))
        {
            yield return new BuildError(Key, this, $"Relationship '{relationshipKey}' of dimension reference not found");
        }
    }

    /// <summary>
    /// One reference is built per relationship; the first is returned and every one is added to
    /// the fact.
    /// </summary>
    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        modelObject = null;
        var errorList = new List<BuildError>();
        errors = errorList;

        // Either key missing, or either object absent from BuiltObjects or of the wrong type,
        // fails the whole reference with no output.
        if (FactKey is null || DimensionKey is null
            || !Builder.BuiltObjects.TryGetValue(FactKey, out var factObject) || factObject is not Fact fact
            || !Builder.BuiltObjects.TryGetValue(DimensionKey, out var dimensionObject) || dimensionObject is not Dimension dimension)
        {
            errorList.Add(new BuildError(Key, this, "Fact and dimension must be built before their dimension reference"));
            return BuildResultKind.ErrorsOnly;
        }

        foreach (var relationshipKey in RelationshipKeys)
        {
            if (!Builder.BuiltObjects.TryGetValue(relationshipKey, out var relationshipObject) || relationshipObject is not IRelationship relationship)
            {
                errorList.Add(new BuildError(Key, this, $"Relationship '{relationshipKey}' was not built"));
                continue;
            }

            var reference = new DimensionReference(Name, TechnicalName ?? Name, Description ?? "", fact, dimension, relationship);
            fact.AddDimensionReference(reference);
            // With keys r1, r2, r3 where r2 was not built, two references go onto the fact, r1's
            // is returned, and the result is PartialModelWithErrors.
            modelObject ??= reference;
        }

        // No relationship built, or none listed, means nothing is stored under this key.
        if (modelObject is null)
        {
            return BuildResultKind.ErrorsOnly;
        }
        Builder.BuiltObjects[Key] = modelObject;
        return errorList.Count == 0 ? BuildResultKind.Success : BuildResultKind.PartialModelWithErrors;
    }
}
