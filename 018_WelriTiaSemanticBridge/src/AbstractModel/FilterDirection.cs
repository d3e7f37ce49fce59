namespace WelriTia.SemanticBridge.AbstractModel;

/// <summary>
/// Which side of a relationship filters the other.
/// </summary>
public enum FilterDirection
{
    LeftFiltersRight,
    RightFiltersLeft,
    Both
}
