/*
 * Represents a data source and builds it, together with its source system and fields, into a
 * QueryableSource or a QuerySource. Resolve writes this fragment's key into each listed field's
 * TableLikeKey, which other fragments read to find a field's table. Build builds the referenced
 * source system and every listed field, and merges their errors. It chooses the object form when
 * Database, Schema and ObjectName are all set, and otherwise the query form when Query is set.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public class SourceFragment : BaseFragment, IHasFieldsFragment
{
    /// <summary>
    /// Duplicates are dropped and insertion order is kept.
    /// </summary>
    private readonly List<string> _fieldKeys = [];
    public IReadOnlyList<string> FieldKeys
    {
        get => _fieldKeys;
        // The initializer goes through AddField, so it gets the same validation and
        // de-duplication; for example, ["a","a","b"] is stored as ["a","b"].
        init => value.ToList().ForEach(AddField);
    }

    public string SourceSystemKey { get; set; } = string.Empty;
    public string Database { get; set; } = string.Empty;
    public string Schema { get; set; } = string.Empty;
    public string ObjectName { get; set; } = string.Empty;
    public string Query { get; set; } = string.Empty;

    public void AddField(string fieldKey)
    {
        if (string.IsNullOrEmpty(fieldKey)) throw new ArgumentException(Strings.SourceFragment_AddField_Source_field_key_cannot_be_null_or_empty_, nameof(fieldKey));
    
        if (!_fieldKeys.Contains(fieldKey))
        {
            _fieldKeys.Add(fieldKey);
        }
    }
    public FieldFragment GetField(string fieldKey) => Builder.GetFragment<FieldFragment>(fieldKey);

    public override IEnumerable<BuildError> Resolve()
    {
        foreach(var field in FieldKeys)
        {
            // This overwrites any earlier value, so a field listed by two sources ends up with the
            // key of whichever source resolved last.
            Builder.GetFragment<FieldFragment>(field).TableLikeKey = Key;
        }

        return [];
    }

    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        var errorsList = new List<BuildError>();
        var sourceSystem = Builder.GetFragment<SourceSystemFragment>(SourceSystemKey);
        var result = BuildResultKind.Success;
        // The source system is built again here rather than read from BuiltObjects, so each source
        // gets its own new instance.
        var res = sourceSystem.Build(out var sourceModelObject, out var sourceErrors);
        // Keeps the worst outcome so far, which relies on the member order of BuildResultKind.
        result = res > result ? res : result;
        errorsList.AddRange(sourceErrors);

        var fields = new List<Field>();
        foreach(var field in FieldKeys.Select(Builder.GetFragment<FieldFragment>))
        {
            res = field.Build(out var fieldModelObject, out var fieldErrors);
            result = res > result ? res : result;
            errorsList.AddRange(fieldErrors);

            // A field whose build gives no Field is dropped, but its errors are kept.
            if (fieldModelObject is Field f)
                fields.Add(f);
        }

        errors = errorsList;

        if (sourceModelObject is ISourceSystem system)
        {
            // The object form wins; if all three parts and Query are set, Query is ignored.
            if (!string.IsNullOrEmpty(Database) && !string.IsNullOrEmpty(Schema) && !string.IsNullOrEmpty(ObjectName))
            {
                modelObject = new QueryableSource(
                    Name: Name,
                    TechnicalName: TechnicalName ?? Name,
                    Description: Description ?? "",
                    SourceSystem: system,
                    Database: Database,
                    Schema: Schema,
                    ObjectName: ObjectName,
                    Fields: fields
                );
                // Any error collected from the system or the fields turns the result into
                // PartialModelWithErrors.
                return errorsList.Count == 0 ? BuildResultKind.Success : BuildResultKind.PartialModelWithErrors;
            }
            else if (!string.IsNullOrEmpty(Query))
            {
                modelObject = new QuerySource(
                    Name: Name,
                    TechnicalName: TechnicalName ?? Name,
                    Description: Description ?? "",
                    SourceSystem: system,
                    Database: Database,
                    Query: Query,
                    Fields: fields
                );
                return errorsList.Count == 0 ? BuildResultKind.Success : BuildResultKind.PartialModelWithErrors;
            }

            errorsList.Add(new BuildError(Key, this, Strings.SourceFragment_Build_Source_fragment_has_no_valid_object_or_query_defined));

            errors = errorsList;
            modelObject = null;
            return BuildResultKind.ErrorsOnly;
        }

        // Reached when the source system build did not produce an ISourceSystem.
        modelObject = null;
        errorsList.Add(new BuildError(Key, this, Strings.SourceFragment_Build_Could_not_build_source_system));
        errors = errorsList;
        return BuildResultKind.ErrorsOnly;
    }
}
