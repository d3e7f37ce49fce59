using System.Collections.Concurrent;
using System.Reflection;

namespace WelriTia.TOMWrapper.Undo;

/// <summary>
/// Marks a property whose value is derived from the object's own state. When
/// track-changes capture surfaces the derived side effects of a root attribute
/// write, every marked property can be skipped so the recorded delta contains
/// only the direct write.
///
/// <para>Detection is by <c>PropertyInfo</c> and cached, so the per-attribute hot
/// path does not pay for reflection walks. A missing attribute means the property
/// is not derived state.</para>
/// </summary>
[AttributeUsage(AttributeTargets.Property, Inherited = false)]
internal sealed class DerivedStateAttribute : Attribute
{
    /// <summary>
    /// True when the given property is marked as derived state. The lookup is
    /// cached per <paramref name="property"/> so repeated calls during capture
    /// are O(1).
    /// </summary>
    public static bool IsDerived(PropertyInfo property) =>
        property != null && cache.GetOrAdd(property, p => p.IsDefined(typeof(DerivedStateAttribute), inherit: false));

    /// <summary>
    /// This holds one entry per PropertyInfo. Under contention GetOrAdd may run the factory more
    /// than once for a key, which does no harm because IsDefined returns the same answer each time.
    /// </summary>
    private static readonly ConcurrentDictionary<PropertyInfo, bool> cache = new();
}
