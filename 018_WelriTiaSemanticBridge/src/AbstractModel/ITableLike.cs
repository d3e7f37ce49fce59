/*
 * A read-only dictionary of fields, with methods to add one field or many.
 */
namespace WelriTia.SemanticBridge.AbstractModel;

public interface ITableLike
{
    IReadOnlyDictionary<string, IField> Fields { get; }

    void AddField(IField field);
    void AddFields(IEnumerable<IField> fields);
}
