namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// How many rows one side of a join matches.
/// </summary>
public enum Cardinality
{
    One,
    Many
}
