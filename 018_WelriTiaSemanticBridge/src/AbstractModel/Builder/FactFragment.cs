/*
 * FactFragment gathers the field, measure and dimension-reference keys of a fact, links them to
 * other fragments held by the shared Builder, and then turns them into a Fact model object.
 * Resolve runs three passes in a fixed order: fields, then measures, then dimension references.
 * The last pass matches relationships against FieldKeys, so it sees fields adopted by the earlier
 * passes. Build runs after resolution. It builds each listed field, measure and the source
 * fragment, records the results in Builder.BuiltObjects, and reports the greatest BuildResultKind
 * it met.
 */
using WelriTia.SemanticBridge.AbstractModel.Core;
using WelriTia.SemanticBridge.AbstractModel.Model;

namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class FactFragment : BaseFragment, IHasFieldsFragment
{
    /// <summary>
    /// Kept in insertion order and free of duplicates, because every addition goes through
    /// AddField.
    /// </summary>
    private readonly List<string> _fieldKeys = new();

    public FactType FactType { get; init; }

    /// <summary>
    /// A list of field keys. Can both be columns and measures.
    /// </summary>
    public required IReadOnlyList<string> FieldKeys
    {
        get => _fieldKeys;
        // The init accessor goes through AddField rather than assigning the list, so ["a","b","a"]
        // is stored as ["a","b"], and a null or empty entry throws during object initialization.
        init
        {
            foreach (var fieldKey in value)
            {
                AddField(fieldKey);
            }
        }
    }

    public void AddField(string fieldKey)
    {
        // Only null and "" are rejected here; a whitespace-only key passes this check.
        if (string.IsNullOrEmpty(fieldKey))
        {
            throw new ArgumentException(Strings.FactFragment_AddField_Fact_field_key_cannot_be_null_or_empty_, nameof(fieldKey));
        }

        // A repeated key is ignored without error, and the first position of the key in the list
        // is kept.
        if (!FieldKeys.Contains(fieldKey))
        {
            _fieldKeys.Add(fieldKey);
        }
    }

    public FieldFragment GetField(string fieldKey) => Builder.GetFragment<FieldFragment>(fieldKey);

    private readonly List<string> _measureKeys = new();

    public required IReadOnlyList<string> MeasureKeys
    {
        get => _measureKeys;
        init
        {
            foreach (var measureKey in value)
            {
                AddMeasure(measureKey);
            }
        }
    }

    /// <summary>
    /// Follows the same rules as AddField: null or empty keys throw, and duplicates are dropped.
    /// </summary>
    public void AddMeasure(string measureKey)
    {
        if (string.IsNullOrEmpty(measureKey))
        {
            throw new ArgumentException(Strings.FactFragment_AddMeasure_Measure_key_cannot_be_null_or_empty_, nameof(measureKey));
        }

        if (!_measureKeys.Contains(measureKey))
        {
            _measureKeys.Add(measureKey);
        }
    }

    private readonly List<string> _dimensionReferenceKeys = new();

    /// <summary>
    /// This property has only an init accessor; the keys live in _dimensionReferenceKeys and grow
    /// through AddDimensionReference.
    /// </summary>
    public required IReadOnlyList<string> DimensionReferenceKeys
    {
        init
        {
            foreach (var dimensionReferenceKey in value)
            {
                AddDimensionReference(dimensionReferenceKey);
            }
        }
    }

    public void AddDimensionReference(string dimensionReferenceKey)
    {
        if (string.IsNullOrEmpty(dimensionReferenceKey))
        {
            throw new ArgumentException(Strings.FactFragment_AddDimensionReference_Dimension_reference_key_cannot_be_null_or_empty_, nameof(dimensionReferenceKey));
        }

        if (!_dimensionReferenceKeys.Contains(dimensionReferenceKey))
        {
            _dimensionReferenceKeys.Add(dimensionReferenceKey);
        }
    }

    /// <summary>
    /// AddRange enumerates each lazy pass completely and in order. This matters because the key
    /// adoption and owner-key assignments happen only while a pass is being enumerated.
    /// </summary>
    public override IEnumerable<BuildError> Resolve()
    {
        var errors = new List<BuildError>();

        errors.AddRange(ResolveFields());
        errors.AddRange(ResolveMeasures());
        errors.AddRange(ResolveDimensionReferences());

        return errors;
    }

    private BuildError? ResolveField(string fieldKey)
    {
        // The key is added to FieldKeys before the lookup, so it stays listed even when no
        // matching fragment exists and an error is returned.
        AddField(fieldKey);

        if (!Builder.TryGetFragment<FieldFragment>(fieldKey, out var field))
        {
            return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___not_found_or_not_a_valid_field_fragment_, fieldKey));
        }
        else
        {
            // A field with no owner is claimed by this fact, which lets the next check pass.
            if (string.IsNullOrWhiteSpace(field.TableLikeKey))
            {
                // is not defined in the fieldfragment
                field.TableLikeKey = Key;
            }
            // A field owned by another table produces an error, but it stays in FieldKeys.
            if (field.TableLikeKey != Key)
            {
                return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___has_a_different_TableLikeKey___1___than_expected___2___, fieldKey, field.TableLikeKey, Key));
            }
        }
        return null;
    }

    private IEnumerable<BuildError> ResolveFields()
    {
        // Fields already pointing at this fact and fields listed in FieldKeys are both checked by
        // this pass.
        var fieldFragments = Builder.Fragments<FieldFragment>().Where(f => f.TableLikeKey == Key).ToList();
        // Union removes duplicates: fragments pointing here {a,b} plus FieldKeys {b,c} give
        // [a,b,c]. Calling ToList first matters because ResolveField then adds to _fieldKeys,
        // which would otherwise be changed while it was still being enumerated.
        var fieldKeysToResolve = fieldFragments.Select(f => f.Key).Union(FieldKeys).ToList();
        foreach (var error in fieldKeysToResolve.Select(ResolveField).OfType<BuildError>())
        {
            yield return error;
        }
    }

    private IEnumerable<BuildError> ResolveMeasures()
    {
        // Measures that already name this fact as their FactKey are adopted into MeasureKeys by
        // the loop below.
        var measureFragments = Builder.Fragments<MeasureFragment>().Where(m => m.FactKey == Key).ToList();
        foreach (var measure in measureFragments)
        {
            AddMeasure(measure.Key);
            // A measure with no FieldKey skips the field check entirely.
            if (!string.IsNullOrWhiteSpace(measure.FieldKey))
            {
                if (!Builder.TryGetFragment<FieldFragment>(measure.FieldKey, out var _))
                {
                    yield return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___not_found_or_not_a_valid_field_fragment_, measure.FieldKey));
                }
                else
                {
                    // If the field exists in this fact
                    if (Builder.GetFragment<FieldFragment>(measure.FieldKey).TableLikeKey == Key)
                    {
                        // Only a field that already belongs to this fact is resolved again, which
                        // also adds it to FieldKeys. A field owned by another table is left
                        // untouched.
                        var error = ResolveField(measure.FieldKey);
                        if (error != null)
                        {
                            yield return error;
                        }
                    }
                }
            }
        }

        // This second loop checks keys that were listed explicitly, together with those just
        // adopted. It does not change _measureKeys, so iterating MeasureKeys directly is fine
        // here.
        foreach (var measureKey in MeasureKeys)
        {
            if (!Builder.TryGetFragment<MeasureFragment>(measureKey, out var measure))
            {
                yield return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___not_found_or_not_a_measure_fragment_, measureKey));
            }
            else
            {
                // An unowned measure is claimed; one owned by another fact only produces an error.
                if (string.IsNullOrWhiteSpace(measure.FactKey))
                {
                    // is not defined in the measure fragment, we just set it.
                    measure.FactKey = Key;
                }
                else if (measure.FactKey != Key)
                {
                    yield return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveMeasures_FactFragment_ResolveMeasures__Measure___0___has_a_different_FactKey___1___than_expected___2___, measureKey, measure.FactKey, Key));
                }
            }
        }
    }

    /// <summary>
    /// This pass only has side effects: it registers and creates dimension-reference fragments and
    /// always yields no errors.
    /// </summary>
    private IEnumerable<BuildError> ResolveDimensionReferences()
    {
        // Step 1: Gather dimension references defined in Fact
        var dimReferenceFragments = Builder.Fragments<DimensionReferenceFragment>().Where(dr => dr.FactKey == Key).ToList();
        foreach (var dimReferenceFragment in dimReferenceFragments)
        {
            AddDimensionReference(dimReferenceFragment.Key);
        }

        // Step 2: Gather dimension references defined via relationships
        var relationshipFragments = Builder.Fragments<RelationshipFragment>()
            .Where(rel => FieldKeys.Any(rel.ReferencesField))
            .ToList();

        // The left side is checked first. If the left field is one of this fact's fields, the
        // dimension is taken from the right field's table; otherwise the right side is tested
        // against this fact.
        foreach (var relationship in relationshipFragments)
        {
            string? relFactKey = null;
            string? relDimKey = null;

            // Check left field
            if (relationship.LeftFieldKey is not null && FieldKeys.Contains(relationship.LeftFieldKey))
            {
                relFactKey = Key;
                // If the opposite field fragment is missing, relDimKey stays null and no reference
                // is recorded for this relationship.
                if (relationship.RightFieldKey is not null
                    && Builder.TryGetFragment<FieldFragment>(relationship.RightFieldKey, out var rightField))
                {
                    relDimKey = rightField.TableLikeKey;
                }
            }
            else if (relationship.RightFieldKey is not null
                     && Builder.TryGetFragment<FieldFragment>(relationship.RightFieldKey, out var rightField)
                     && rightField.TableLikeKey == Key)
            {
                // Check right field
                relFactKey = Key;
                // Mirror of the left-side case: the dimension is read from the left field's
                // TableLikeKey.
                if (relationship.LeftFieldKey is not null
                    && Builder.TryGetFragment<FieldFragment>(relationship.LeftFieldKey, out var leftField))
                {
                    relDimKey = leftField.TableLikeKey;
                }
            }

            // Add or create a DimensionReferenceFragment if both keys are valid and different
            if (!string.IsNullOrEmpty(relFactKey) && !string.IsNullOrEmpty(relDimKey) && relFactKey != relDimKey)
            {
                // References are found by the (fact, dimension) pair. Two relationships from fact
                // "Sales" to table "Customer" therefore share one fragment that holds both
                // relationship keys.
                var existingDimRef = Builder.Fragments<DimensionReferenceFragment>()
                    .FirstOrDefault(dr => dr.FactKey == relFactKey && dr.DimensionKey == relDimKey);

                if (existingDimRef != null)
                {
                    existingDimRef.AddRelationship(relationship.Key);
                }
                else
                {
                    // Create a new DimensionReferenceFragment
                    var newDimRef = new DimensionReferenceFragment
                    {
                        Key = $"{relFactKey}_{relDimKey}_dimref",
                        Name = $"{Name} - {relDimKey} Reference",
                        TechnicalName = $"{TechnicalName}_{relDimKey}_Ref",
                        Description = "",
                        FactKey = relFactKey,
                        DimensionKey = relDimKey
                    };
                    // The generated key for fact "Sales" and dimension "Customer" is
                    // "Sales_Customer_dimref". The fragment is added to the Builder while
                    // relationshipFragments is being iterated, which works because that list was
                    // materialized with ToList.
                    newDimRef.AddRelationship(relationship.Key);
                    Builder.AddFragment(newDimRef);
                    AddDimensionReference(newDimRef.Key);
                }
            }
        }

        // Returns an empty sequence, because every outcome of this pass is a change to fragment
        // state.
        return [];
    }

    /// <summary>
    /// If this key does not name a source fragment, Build falls back to a DummySource and reports
    /// errors.
    /// </summary>
    public string SourceKey { get; set; } = string.Empty;

    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        // Holds the greatest BuildResultKind seen so far; each step below keeps the larger of this
        // value and the new one.
        var buildResultKind = BuildResultKind.Success;
        var buildErrors = new List<BuildError>();
        // These three lists are filled together per field key, except that a non-IField result
        // adds a kind but no field or key. The rebinding loop later pairs builtFields and
        // builtFieldKeys by index.
        var builtFields = new List<IField>();
        var builtFieldKeys = new List<string>();
        var builtFieldResultKinds = new List<BuildResultKind>();

        foreach (var fieldKey in FieldKeys)
        {
            var field = Builder.GetFragment<FieldFragment>(fieldKey);
            builtFieldResultKinds.Add(field.Build(out var builtField, out var fieldErrors));
            if (builtField is IField f)
            {
                builtFields.Add(f);
                builtFieldKeys.Add(fieldKey);
                // This entry points at the field as first built against DummyTable; it is
                // overwritten once the fact exists.
                Builder.BuiltObjects.Add(field.Key, builtField);
            }
            else
            {
                buildErrors.Add(new BuildError(fieldKey, this, $"Field '{fieldKey}' not a field type"));
            }

            buildErrors.AddRange(fieldErrors);
            // Example: Success followed by a field that returns PartialModelWithErrors raises the
            // running kind to PartialModelWithErrors.
            buildResultKind = builtFieldResultKinds.Last() > buildResultKind ? builtFieldResultKinds.Last() : buildResultKind;
        }

        // If any field in the fact resulted in a all error-outcome, we will consider the whole fact building failed
        if (builtFieldResultKinds.Count > 0 && builtFieldResultKinds.All(r => r == BuildResultKind.ErrorsOnly))
        {
            // The early return skips measures and the source. With zero fields, Count > 0 is
            // false, so an empty fact continues past this point.
            buildErrors.Add(new BuildError(Key, this, Strings.FactFragment_Build_Table_could_not_be_built__all_fields_resulted_in_errors_only_));
            errors = buildErrors;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        var builtMeasures = new List<Measure>();
        var builtMeasureResultKinds = new List<BuildResultKind>();
        foreach(var measureKey in MeasureKeys)
        {
            var measure = Builder.GetFragment<MeasureFragment>(measureKey);
            builtMeasureResultKinds.Add(measure.Build(out var builtMeasure, out var measureErrors));
            if (builtMeasure is Measure m)
            {
                builtMeasures.Add(m);
                // Measures are built before the Fact exists and are passed to its constructor
                // unchanged.
                Builder.BuiltObjects.Add(measure.Key, builtMeasure);
            }
            else
            {
                buildErrors.Add(new BuildError(measureKey, this, $"Measure '{measureKey}' not a measure type"));
            }

            buildErrors.AddRange(measureErrors);
            buildResultKind = builtMeasureResultKinds.Last() > buildResultKind ? builtMeasureResultKinds.Last() : buildResultKind;

        }

        // When every measure fails, the result only drops to at least PartialModelWithErrors;
        // unlike the field case, the fact is still built.
        if(builtMeasureResultKinds.Count > 0 && builtMeasureResultKinds.All(r => r == BuildResultKind.ErrorsOnly))
        {
            buildErrors.Add(new BuildError(Key, this, Strings.FactFragment_Build_All_measures_in_Fact_could_not_be_built_));
            buildResultKind = BuildResultKind.PartialModelWithErrors > buildResultKind ? BuildResultKind.PartialModelWithErrors : buildResultKind;
        }

        if (Builder.TryGetFragment<SourceFragment>(SourceKey, out var sourceFragment))
        {
            var sourceResultKind = sourceFragment.Build(out var builtSource, out var sourceErrors);
            buildErrors.AddRange(sourceErrors);
            if (builtSource is ISource source)
                {
                Builder.BuiltObjects.Add(SourceKey, builtSource);
                // Create the fact
                var builtFact = new Fact(Name, TechnicalName ?? Name, Description ?? "", [], [], builtMeasures, FactType, source);

                // Fields were built with a DummyTable owner, so each one is recreated with
                // builtFact as its table. Any other IField type throws.
                foreach (var field in builtFields)
                {
                    IField newField = field switch
                    {
                        global::WelriTia.SemanticBridge.AbstractModel.Field f => new global::WelriTia.SemanticBridge.AbstractModel.Field(f.Name, f.TechnicalName, f.Description,builtFact, f.DataType),
                        DerivedField d => new DerivedField(d.Name, d.TechnicalName, d.Description, builtFact, d.DataType, d.SourceExpressions),
                        _ => throw new InvalidOperationException($"Unknown field type: {field.GetType()}")
                    };
                    builtFact.AddField(newField);
                }

                // Relies on builtFields matching builtFieldKeys one to one by index.
                for(int i = 0; i < builtFieldKeys.Count; i++)
                {
                    // Replaces the provisional BuiltObjects entry with the rebound field, looked
                    // up in builtFact.Fields by name.
                    Builder.BuiltObjects[builtFieldKeys[i]] = builtFact.Fields[builtFields[i].Name];
                }

                modelObject = builtFact;
                errors = buildErrors;
                // The result is the greater of the source's kind and the fields' and measures'
                // kind.
                return sourceResultKind >= buildResultKind ? sourceResultKind : buildResultKind;
            }

            // Control then falls through to the next line, so a source that is not an ISource
            // records both this error and the could-not-find error.
            buildErrors.Add(new BuildError(SourceKey, sourceFragment, string.Format(Strings.FactFragment_Build_Source___0___not_an_ISource_type, SourceKey)));
        }
        buildErrors.Add(new BuildError(SourceKey, this, string.Format(Strings.FactFragment_Build_Could_not_find_sourcekey____0__, SourceKey)));
        // Do not stop the build process.. Just create a dummy table
        var builtFact2 = new Fact(Name, TechnicalName ?? Name, Description ?? "", builtFields, [], builtMeasures, FactType, new DummySource());
        // In this fallback, builtFields are passed exactly as built, without the rebinding done in
        // the source branch, and BuiltObjects keeps the provisional field entries.
        modelObject = builtFact2;
        errors = buildErrors;
        // The fallback result is raised to at least PartialModelWithErrors, even when everything
        // else succeeded.
        return buildResultKind >= BuildResultKind.PartialModelWithErrors ? buildResultKind : BuildResultKind.PartialModelWithErrors;
    }
}
