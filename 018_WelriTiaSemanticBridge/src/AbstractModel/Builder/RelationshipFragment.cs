/*
 * Describes a join between two fields and builds it into a SimpleRelationship. Resolve checks that
 * both field keys name registered field fragments and that both cardinalities and the join kind
 * are set. It then requires one side's table to be a fact and the other a dimension, and infers
 * the filter direction when none is given. Build repeats the required-property checks and needs
 * both fields already in Builder.BuiltObjects as IField, so fields must be built before
 * relationships. The finished relationship is also stored in BuiltObjects under this fragment's
 * key.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class RelationshipFragment : BaseFragment
{
    public string? LeftFieldKey { get; set; }
    public Cardinality? LeftCardinality { get; set; }

    public string? RightFieldKey { get; set; }
    public Cardinality? RightCardinality { get; set; }

    public JoinKind? JoinKind { get; set; }
    public FilterDirection? FilterDirection { get; set; }

    /// <summary>
    /// Returns true if either side matches; a side whose key is null never matches.
    /// </summary>
    internal bool ReferencesField(string fieldKey)
    {
        return LeftFieldKey is not null && LeftFieldKey == fieldKey ||
            RightFieldKey is not null && RightFieldKey == fieldKey;
    }

    /// <summary>
    /// Resolve runs eagerly and collects every problem rather than stopping at the first one.
    /// </summary>
    public override IEnumerable<BuildError> Resolve()
    {
        var errors = new List<BuildError>();
        FieldFragment? leftField = null;
        FieldFragment? rightField = null;

        if (string.IsNullOrEmpty(LeftFieldKey))
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0____1___is_missing_, "LeftFieldKey", LeftFieldKey)));
        }
        else if (!Builder.TryGetFragment<FieldFragment>(LeftFieldKey, out leftField))
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0____1___does_not_reference_a_valid_field_, "LeftFieldKey", LeftFieldKey)));
        }


        if (string.IsNullOrEmpty(RightFieldKey))
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0____1___is_missing_, "RightFieldKey", RightFieldKey)));
        }
        else if (!Builder.TryGetFragment<FieldFragment>(RightFieldKey, out rightField))
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0____1___does_not_reference_a_valid_field_, "RightFieldKey", RightFieldKey)));
        }

        if (LeftCardinality is null)
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0__is_not_set_, "LeftCardinality")));
        }

        if (RightCardinality is null)
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0__is_not_set_, "RightCardinality")));
        }

        if (JoinKind is null)
        {
            errors.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Resolve__0__is_not_set_, "JoinKind")));
        }

        // This block is entered only when all the checks above passed, which guarantees that both
        // field fragments were found.
        if (errors.Count == 0)
        {
            var leftTableKey = leftField!.TableLikeKey!;
            var rightTableKey = rightField!.TableLikeKey!;
            // A side is classified by matching its field's TableLikeKey against the keys of
            // registered fact and dimension fragments.
            var leftIsFact = Builder.Fragments<FactFragment>().Any(f => f.Key == leftTableKey);
            var rightIsFact = Builder.Fragments<FactFragment>().Any(f => f.Key == rightTableKey);

            var leftIsDimension = Builder.Fragments<DimensionFragment>().Any(d => d.Key == leftTableKey);
            var rightIsDimension = Builder.Fragments<DimensionFragment>().Any(d => d.Key == rightTableKey);

            // For example, a left field on dimension D and a right field on fact F give
            // LeftFiltersRight, unless a direction was already set. Fact-to-fact and
            // dimension-to-dimension joins are rejected.
            if ((leftIsFact && rightIsDimension) || (leftIsDimension && rightIsFact))
            {
                FilterDirection ??= leftIsDimension ? AbstractModel.FilterDirection.LeftFiltersRight : AbstractModel.FilterDirection.RightFiltersLeft;
            }
            else
                errors.Add(new BuildError(Key, this, Strings.RelationshipFragment_Resolve_Relationship_must_be_between_a_fact_and_a_dimension_));
        }

        // This check also runs after earlier failures, so an unset direction adds one more error.
        if (FilterDirection is null)
        {
            errors.Add(new BuildError(Key, this, Strings.RelationshipFragment_Resolve_FilterDirection_is_not_set_and_could_not_be_inferred_));
        }
        return errors;
    }

    /// <summary>
    /// Build relies on FilterDirection having been set explicitly or inferred by an earlier
    /// Resolve.
    /// </summary>
    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        var res = BuildResultKind.Success;
        var errorList = new List<BuildError>();
        if (string.IsNullOrEmpty(LeftFieldKey))
        {
            errorList.Add(new BuildError(Key, this, Strings.RelationshipFragment_Build_LeftFieldKey_is_not_set));
            errors = errorList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        if (string.IsNullOrEmpty(RightFieldKey))
        {
            errorList.Add(new BuildError(Key, this, Strings.RelationshipFragment_Build_RightFieldKey_is_not_set));
            errors = errorList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        if (LeftCardinality is null || RightCardinality is null || JoinKind is null || FilterDirection is null)
        {
            errorList.Add(new BuildError(Key, this, Strings.RelationshipFragment_Build_Required_properties__cardinalities__join_kind__or_filter_direction__are_not_set));
            errors = errorList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        // The pattern both checks the type and binds leftField, which is used below.
        if (!Builder.BuiltObjects.TryGetValue(LeftFieldKey, out var leftObject) || leftObject is not IField leftField)
        {
            errorList.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Build_Left_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_, LeftFieldKey)));
            errors = errorList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        if (!Builder.BuiltObjects.TryGetValue(RightFieldKey, out var rightObject) || rightObject is not IField rightField)
        {
            errorList.Add(new BuildError(Key, this, string.Format(Strings.RelationshipFragment_Build_Right_field___0___not_found_in_built_objects__Fields_must_be_built_before_relationships_, RightFieldKey)));
            errors = errorList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        var left = new JoinSide(leftField, LeftCardinality.Value);
        var right = new JoinSide(rightField, RightCardinality.Value);

        var rel = new SimpleRelationship(
            Name: Name,
            TechnicalName: TechnicalName ?? Name,
            Description: Description ?? "",
            Left: left,
            Right: right,
            Kind: JoinKind.Value,
            FilterDirection: FilterDirection.Value
        );

        // TryAdd leaves any entry that already exists under this key unchanged.
        Builder.BuiltObjects.TryAdd(Key, rel);

        modelObject = rel;
        errors = errorList;
        if(errorList.Count > 0)
        {
            res = BuildResultKind.PartialModelWithErrors;
        }
        return res;
    }
}
