namespace WelriTia.TOMWrapper;

/// <summary>
/// Identifies the owned sub-objects of a model – any <see cref="TabularObject"/> that is
/// not a <see cref="TabularNamedObject"/>.
/// </summary>
internal static class OwnedSubObject
{
    /// <summary>True when the (possibly null) value is an owned sub-object.</summary>
    public static bool Is(object value) => value is TabularObject && value is not TabularNamedObject;

    /// <summary>True when the given type is an owned sub-object type.</summary>
    public static bool IsType(Type type) =>
        type is not null && typeof(TabularObject).IsAssignableFrom(type) && !typeof(TabularNamedObject).IsAssignableFrom(type);
}
