/*
 * A fragment that owns a list of field keys and can turn each key into its field fragment.
 */
namespace WelriTia.SemanticBridge.AbstractModel.Builder;

public interface IHasFieldsFragment : IModelFragment
{
    IReadOnlyList<string> FieldKeys { get; }
    FieldFragment GetField(string fieldKey);
    void AddField(string fieldKey);
}
