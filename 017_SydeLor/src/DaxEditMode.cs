namespace SydeLor;

/// <summary>
/// The kind of DAX text being edited.
/// </summary>
public enum DaxEditMode
{
    Object,
    Query,
    DDL
}
