using WelriTia.SemanticBridge.AbstractModel.Core;
using WelriTia.SemanticBridge.AbstractModel.Model;

namespace WelriTia.SemanticBridge.AbstractModel.Builder;

/// <summary>
/// A field fragment does not know its table by itself; Resolve links it to a dimension, fact or
/// source, or infers the table from their field lists.
/// </summary>
public class FieldFragment : BaseFragment
{
    public string TableLikeKey { get; set; } = string.Empty;

    public DataType DataType { get; set; }

    public string? Expression { get; set; }


    /// <summary>
    /// This method uses the builder to attempt to resolve the field to a fact or dimension,
    /// this is needed because the field does not know by itself which tablelike it belongs to
    /// </summary>
    public override IEnumerable<BuildError> Resolve()
    {
         // this method can return an IEnumerable of pre defined constants that is a little more performant,
         // however, the more sane way is to yield a return anyway to avoid any allocation of List<BuildError>
        if (Builder.TryGetFragment<IModelFragment>(TableLikeKey, out var found))
        {
            // Registering the key on the owner keeps the owner's FieldKeys consistent with this
            // field's TableLikeKey.
            switch (found)
            {
                case DimensionFragment dim:
                    dim.AddField(Key);
                    yield break;
                case FactFragment fact:
                    fact.AddField(Key);
                    yield break;
                case SourceFragment sourceFragment:
                    sourceFragment.AddField(Key);
                    yield break;
                default:
                    // After this error execution continues, so a non-table key also gets the "not
                    // associated" error below.
                    yield return new BuildError(Key, this, string.Format(Strings.FieldFragment_Resolve_Field___0___references_an_invalid_table_like_object___1___, Key, TableLikeKey));
                    break;
            }
        }

        // here we can try to resolve it to an entry in the table if possible
        if (string.IsNullOrWhiteSpace(TableLikeKey))
        {
            bool set = false;
            // Search runs over dimensions, then facts, then sources; the first match wins and each
            // later match reports an ambiguity error.
            foreach (var error in Builder.Fragments<DimensionFragment>().Select(dim => Search(dim.FieldKeys, dim, ref set)).OfType<BuildError>())
            {
                yield return error;
            }
            foreach (var error in Builder.Fragments<FactFragment>().Select(fact => Search(fact.FieldKeys, fact, ref set)).OfType<BuildError>())
            {
                yield return error;
            }
            foreach (var error in Builder.Fragments<SourceFragment>().Select(source => Search(source.FieldKeys, source, ref set)).OfType<BuildError>())
            {
                yield return error;
            }
            if (set)
            {
                yield break;
            }
        }


        yield return new BuildError(Key, this, string.Format(Strings.FieldFragment_Resolve__0__error__Field_not_associated_with_any_table_, nameof(Resolve)));
    }

    private BuildError? Search(IEnumerable<string> keys, IHasFieldsFragment tbl, ref bool set)
    {
        if (!keys.Contains(Key)) return null;

        // The message shows the table already chosen and the extra one found, leaving the first
        // choice in place.
        if (set) return new BuildError(Key, this, string.Format(Strings.FieldFragment_Resolve__0__error__Multiple_tables_contain_field__Using___1____also_found__2__, nameof(Resolve), TableLikeKey, tbl.Key));

        TableLikeKey = tbl.Key;
        set = true;
        return null;
    }

    public override BuildResultKind Build(out IModelObject? modelObject, out IEnumerable<BuildError> errors)
    {
        // A non-blank expression makes a derived field keyed by the builder's platform; otherwise
        // a plain field.
        if (!string.IsNullOrWhiteSpace(Expression))
        {
            Dictionary<string, string> exp = new Dictionary<string, string>
            {
                { Builder.Platform, Expression }
            };
            // The DummyTable is a placeholder; the owning fact rebinds the field to itself when it
            // builds.
            modelObject = new DerivedField(Name, TechnicalName ?? Name, Description ?? "", new DummyTable(), DataType, exp);
            errors = [];
            return BuildResultKind.Success;
        }
        else
        {
            modelObject = new Field(Name, TechnicalName ?? Name, Description ?? "", new DummyTable(), DataType);
            errors = [];
            return BuildResultKind.Success;
        }
    }
}
