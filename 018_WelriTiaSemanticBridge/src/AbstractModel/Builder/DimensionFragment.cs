/*
 * Gathers a dimension's field keys, both listed ones and fields naming this dimension as their
 * table, checks each in Resolve, and in Build turns source and fields into a Dimension. Build
 * stores the source and every attribute in BuiltObjects, so fragments built later find the
 * attribute instead of the bare field.
 */
using WelriTia.SemanticBridge.AbstractModel.Core;

namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// A dimension gathers field keys and a source; its fields become attributes of the built
/// dimension, the primary key field marked as key.
/// </summary>
public class DimensionFragment : BaseFragment, IHasFieldsFragment
{
    /// <summary>
    /// Field keys in first-added order; AddField keeps each key once.
    /// </summary>
    private readonly List<string> _fieldKeys = [];

    public IReadOnlyList<string> FieldKeys
    {
        get => _fieldKeys;
        // An init list goes through AddField, so an empty key throws and repeats collapse to one.
        init => value.ToList().ForEach(AddField);
    }

    public string SourceKey { get; set; } = string.Empty;
    public string? PrimaryKeyFieldKey { get; set; }

    public void AddField(string fieldKey)
    {
        if (string.IsNullOrEmpty(fieldKey)) throw new ArgumentException("Dimension field key cannot be null or empty.", nameof(fieldKey));

        if (!_fieldKeys.Contains(fieldKey))
        {
            _fieldKeys.Add(fieldKey);
        }
    }

    public FieldFragment GetField(string fieldKey) => Builder.GetFragment<FieldFragment>(fieldKey);

    /// <summary>
    /// Claims the fields that point at this dimension; a listed field owned by another table is an
    /// error.
    /// </summary>
    public override IEnumerable<BuildError> Resolve()
    {
        // As an iterator, Resolve does nothing until enumerated; it then first claims every field
        // whose TableLikeKey is this key, so listing a field is optional.
        foreach (var field in Builder.Fragments<FieldFragment>().Where(f => f.TableLikeKey == Key).ToList())
        {
            AddField(field.Key);
        }

        foreach (var fieldKey in FieldKeys)
        {
            if (!Builder.TryGetFragment<FieldFragment>(fieldKey, out var field))
            {
                yield return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___not_found_or_not_a_valid_field_fragment_, fieldKey));
            }
            else if (string.IsNullOrWhiteSpace(field.TableLikeKey))
            {
                // An unowned field is given this dimension, so another dimension listing it later
                // gets a mismatch error.
                field.TableLikeKey = Key;
            }
            else if (field.TableLikeKey != Key)
            {
                yield return new BuildError(Key, this, string.Format(Strings.FactFragment_ResolveField_FactFragment_ResolveFields__Field___0___has_a_different_TableLikeKey___1___than_expected___2___, fieldKey, field.TableLikeKey, Key));
            }
        }
    }

    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        var result = BuildResultKind.Success;
        var buildErrors = new List<BuildError>();

        ISource? source = null;
        // An empty or unknown SourceKey finds nothing and leads to the error below.
        if (Builder.TryGetFragment<SourceFragment>(SourceKey, out var sourceFragment))
        {
            var sourceResult = sourceFragment.Build(out var builtSource, out var sourceErrors);
            buildErrors.AddRange(sourceErrors);
            // Keeps the worse result by the enum's order, as each merge below does.
            result = sourceResult > result ? sourceResult : result;
            source = builtSource as ISource;
            if (source is not null)
            {
                Builder.BuiltObjects[SourceKey] = source;
            }
        }
        if (source is null)
        {
            buildErrors.Add(new BuildError(SourceKey, this, string.Format(Strings.FactFragment_Build_Could_not_find_sourcekey____0__, SourceKey)));
            result = result > BuildResultKind.PartialModelWithErrors ? result : BuildResultKind.PartialModelWithErrors;
        }

        // The dimension exists before its fields so each attribute can point back at it; without a
        // source it gets a DummySource.
        var dimension = new Dimension(Name, TechnicalName ?? Name, Description ?? "", source ?? new DummySource(), []);
        foreach (var fieldKey in FieldKeys)
        {
            // GetField throws KeyNotFoundException for a key with no field fragment.
            var fieldResult = GetField(fieldKey).Build(out var builtField, out var fieldErrors);
            buildErrors.AddRange(fieldErrors);
            result = fieldResult > result ? fieldResult : result;
            if (builtField is not IField field)
            {
                buildErrors.Add(new BuildError(fieldKey, this, $"Field '{fieldKey}' not a field type"));
                continue;
            }

            // The attribute replaces the placeholder-bound field, so relationships and measures
            // built later see the field as owned by this dimension.
            var attribute = new DimensionAttribute(field, dimension, fieldKey == PrimaryKeyFieldKey);
            // With PrimaryKeyFieldKey "id" and fields "id" and "name", only the "id" attribute is
            // a key; attributes are held by field name.
            dimension.AddField(attribute);
            Builder.BuiltObjects[fieldKey] = attribute;
        }

        modelObject = dimension;
        errors = buildErrors;
        return result;
    }
}
