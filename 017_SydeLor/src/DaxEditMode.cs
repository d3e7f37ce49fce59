namespace SydeLor;

/// <summary>
/// The kind of DAX text being edited.
/// </summary>
public enum DaxEditMode
{
    Object,
    Query,
    DDL,
    // the other names the callers use for the same three modes: a single expression of a model
    // object, a query, a DDL script
    Model = Object,
    DMV = Object,
    Normal = Object,
    DAXExpression = Object,
    DAXQueries = Query,
    DAXDesigner = DDL,
}
