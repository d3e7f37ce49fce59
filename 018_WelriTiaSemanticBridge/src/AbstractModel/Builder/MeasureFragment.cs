/*
 * Holds the inputs for one measure and turns them into a SimpleMeasure or a CalculatedMeasure.
 * Resolve runs first and decides which fact the measure belongs to. An explicit FactKey registers
 * the measure with that fact. Otherwise Resolve looks for facts that already list the measure, and
 * failing that it infers the fact from the table of the referenced field. Build then requires
 * FactKey. It picks the simple form when FieldKey is given and the calculated form when only
 * Expression is given. Both methods reach other fragments and built objects through Builder.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class MeasureFragment : BaseFragment
{
    public string Format { get; set; } = string.Empty;
    public DataType DataType { get; set; }
    public string? FactKey { get; set; }
    public string? FieldKey { get; set; }
    public string? TableKey { get; set; }
    public string? Expression { get; set; }
    public Additivity Additivity { get; set; }
    public List<string> AdditiveOverDimensionKeys { get; } = [];
    /// <summary>
    /// Required on the simple path; Build throws when it is unset there.
    /// </summary>
    public AggregationType? AggregationType { get; init; } // Only for simple measures.

    /// <summary>
    /// This is an iterator, so it assigns FactKey and calls AddMeasure only when the caller
    /// enumerates the result.
    /// </summary>
    public override IEnumerable<BuildError> Resolve()
    {
        // An explicit FactKey is taken as given: the measure is added to that fact, and no further
        // checks or errors follow.
        if (!string.IsNullOrEmpty(FactKey))
        {
            Builder.GetFragment<FactFragment>(FactKey!).AddMeasure(Key);
            yield break;
        }

        // Check if this measure is assigned to any fact
        var facts = Builder.Fragments<FactFragment>()
            .Where(f => f.MeasureKeys.Contains(Key))
            .ToArray();
        // No fact lists this measure, so the code tries to infer the fact from the measure's
        // field.
        if (facts.Length == 0)
        {
            // If not, check if this measure is used in any fact
            if (!string.IsNullOrWhiteSpace(FieldKey))
            {
                FactFragment? tempFact = null;
                var fieldExists = Builder.TryGetFragment<FieldFragment>(FieldKey!, out var field);
                // The field's TableLikeKey is looked up as a fact key; the && skips this lookup
                // when the field itself is missing.
                var factExists = fieldExists && Builder.TryGetFragment<FactFragment>(field!.TableLikeKey!, out tempFact);

                if (fieldExists)
                {

                    if (factExists)
                    {
                        // The fact is inferred from the field's table, and the measure is
                        // registered with it, so no error is reported.
                        FactKey = tempFact!.Key;
                        tempFact.AddMeasure(Key);
                        yield break;
                    }
                }
                else
                {
                    yield return new BuildError(Key, this, string.Format(Strings.MeasureFragment_Resolve_Measure_Resolve__Field___0___not_found_, FieldKey));
                }

                // The field exists, but its table is not a fact.
                if (fieldExists && !factExists)
                {
                    yield return new BuildError(Key, this, string.Format(Strings.MeasureFragment_Resolve_Measure_Resolve__Fact___0___does_not_exist_for_field___1___, field!.TableLikeKey, field.Key));
                }
            }

            // This is reached after any field error above, so a failed inference yields two
            // errors.
            var message = string.Format(Strings.MeasureFragment_Resolve_Measure___0___is_not_associated_with_any_Fact_, Key);
            yield return new BuildError(Key, this, message);
            yield break;
        }

        // When several facts list the measure, the first one wins. For example, if F1 and F2 both
        // list it, FactKey becomes F1, and one error names "F1, F2".
        FactKey = facts[0].Key;

        if (facts.Length == 1)
            yield break;

        var factKeys = string.Join(", ", facts.Select(f => f.Key));
        var msg = string.Format(Strings.MeasureFragment_Resolve_Measure___0___is_associated_with_multiple_Facts___1___Using_the_first_one___2__, Key, factKeys, FactKey);
        yield return new BuildError(Key, this, msg);
    }

    /// <summary>
    /// Build does not call Resolve itself, so FactKey must already have been set by an enumerated
    /// Resolve or by the caller.
    /// </summary>
    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        var errorList = new List<BuildError>();
        
        if(string.IsNullOrEmpty(FactKey))
        {
            var message = string.Format(Strings.MeasureFragment_Resolve_Measure___0___is_not_associated_with_any_Fact_, Key);
            errorList.Add(new BuildError(Key, this, message));
            modelObject = null;
            errors = errorList;
            return BuildResultKind.ErrorsOnly;
        }

        // FieldKey takes precedence; if Expression is also set, the result is a simple measure
        // with a warning, which makes the outcome PartialModelWithErrors.
        if (!string.IsNullOrWhiteSpace(FieldKey)) // Simple measure
        {
            if(!string.IsNullOrWhiteSpace(Expression))
            {
                var message = Strings.MeasureFragment_Build_Measure_cannot_have_both_Field_and_Expression__treating_as_a_simple_measure_;
                errorList.Add(new BuildError(Key, this, message));
            }
            
            var field = Builder.GetFragment<FieldFragment>(FieldKey);
            // The field's table fragment is fetched only for its name; TechnicalName falls back to
            // Name.
            var model = Builder.GetFragment<IModelFragment>(field.TableLikeKey!);

            // The field's technical name and every dimension in AdditiveOverDimensionKeys must
            // already be in BuiltObjects, and each of those entries is cast to Dimension.
            modelObject = new SimpleMeasure(
                name: Name,
                technicalName: TechnicalName ?? Name,
                description: Description ?? "",
                format: Format,
                dataType: DataType,
                fieldName: Builder.BuiltObjects[FieldKey].TechnicalName!,
                tableName: model.TechnicalName ?? model.Name,
                additive: Additivity,
                additiveOverDimensions: [.. AdditiveOverDimensionKeys.Select(d => (Dimension)Builder.BuiltObjects[d])],
                aggregationType: AggregationType ?? throw new InvalidOperationException(Strings.MeasureFragment_Build_AggregationType_is_not_set_for_simple_measure)
            );
            errors = errorList;
            return errorList.Count == 0 ? BuildResultKind.Success : BuildResultKind.PartialModelWithErrors;
        }
        else if (!string.IsNullOrWhiteSpace(Expression))
        {
            // The expression is stored under the builder's current Platform key.
            modelObject = new CalculatedMeasure(
                name: Name,
                technicalName: TechnicalName ?? Name,
                description: Description ?? "",
                format: Format,
                dataType: DataType,
                expressions: new Dictionary<string, string>{{ Builder.Platform, Expression}}
            );
            errors = errorList;  
            return errorList.Count == 0 ? BuildResultKind.Success : BuildResultKind.PartialModelWithErrors;
        }

        // Neither a field nor an expression was given, so nothing can be built.
        errorList.Add(new BuildError(Key, this, Strings.MeasureFragment_Build_Could_not_build_measure));
        errors = errorList;
        modelObject = null;
        return BuildResultKind.ErrorsOnly;
    }
}
