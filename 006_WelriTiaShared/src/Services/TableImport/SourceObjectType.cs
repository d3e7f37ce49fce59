/*
 * Whether an imported source object is a table or a view.
 */
namespace WelriTia.Shared.Services.TableImport;

public enum SourceObjectType
{
    Table,
    View
}
