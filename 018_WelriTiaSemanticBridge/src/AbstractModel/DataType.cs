namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// The data type of a field or measure; Unknown until a mapping settles it.
/// </summary>
public enum DataType
{
    Unknown,
    String,
    Integer,
    Decimal
}
