namespace SydeLor;

/// <summary>
/// The kind of DAX text being edited.
/// </summary>
public enum DaxEditMode
{
    Object,
    Query,
    DDL,
    DMV,
    Normal,
    DAXExpression,
    Model = Object,
    DAXQueries = Query,
    DAXDesigner = DDL,
}
