using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services;

/// <summary>
/// Debounces a stop action: each call to <see cref="Schedule"/> replaces the pending one,
/// and only the most recent one fires once the delay has passed.
/// </summary>
internal sealed class ProgressTraceStopScheduler
{
    private readonly TimeSpan delay;
    private CancellationTokenSource pending;
    private readonly object sync = new object();

    public ProgressTraceStopScheduler(TimeSpan delay) => this.delay = delay;

    /// <summary>Fires <paramref name="stop"/> once the delay expires, on a thread-pool
    /// thread (never synchronously). Calling again first disarms the pending one — the
    /// trailing debounce.</summary>
    public void Schedule(Action stop)
    {
        // The token is created before taking the lock so the swap inside it stays short;
        // Task.Delay must get this exact token, since the continuation identifies itself by
        // reference.
        var cts = new CancellationTokenSource();

        lock (sync)
        {
            // Cancelling the old token makes its Task.Delay end as canceled, and
            // OnlyOnRanToCompletion then drops that continuation, so a replaced stop never runs.
            pending?.Cancel();
            pending = cts;
        }

        // Runs on TaskScheduler.Default with CancellationToken.None so the continuation itself is
        // never canceled; only the delay is, and stop() is never invoked on the caller's thread.
        Task.Delay(delay, cts.Token).ContinueWith(_ =>
        {
            lock (sync)
            {
                // Race guard: if a newer schedule replaced this token while the continuation
                // was still queued, leave the stop to that one.
                if (pending != cts) return;
                // Clearing before calling stop() means a later Cancel() has nothing to disarm, and
                // a Schedule() made from inside stop() starts fresh.
                pending = null;
            }

            // Called outside the lock so a stop that calls back into Schedule or Cancel cannot
            // deadlock on sync.
            stop();
        }, CancellationToken.None, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.Default);
    }

    /// <summary>Disarms any pending stop without firing it.</summary>
    public void Cancel()
    {
        lock (sync)
        {
            pending?.Cancel();
            pending = null;
        }
    }
}

/// <summary>
/// One property of an object, as described by its PropertyDescriptor.
/// </summary>
public sealed record DiscoveredProperty
{
    /// <summary>The name under which the property is set and retrieved.</summary>
    public required string Name { get; init; }

    /// <summary>
    /// The display name shown by the property grid, or null when it matches the name
    /// (ignoring case and non-alphanumeric characters) or none is declared.
    /// </summary>
    public string? DisplayName { get; init; }

    /// <summary>PropertyDescriptor.Category.</summary>
    public string? Category { get; init; }

    /// <summary>The property's type as a C#-style name, e.g. "string", "int",
    /// "DataSource?".</summary>
    public required string Type { get; init; }

    public bool Readable { get; init; }
    public bool Writable { get; init; }
    public bool Browsable { get; init; }

    /// <summary>True when the property is marked [EditorBrowsable(EditorBrowsableState.Never)].</summary>
    public bool EditorHidden { get; init; }

    /// <summary>True for an IExpandableIndexer property.</summary>
    public bool Indexed { get; init; }

    /// <summary>For Indexed properties only: whether a writable keyed indexer exists on the
    /// property's type; null otherwise.</summary>
    public bool? IndexedWritable { get; init; }

    /// <summary>True for enumerable properties other than strings.</summary>
    public bool Collection { get; init; }

    /// <summary>PropertyDescriptor.Description, or null when it is empty or whitespace.</summary>
    public string? Description { get; init; }

    /// <summary>Enum member names, or null for non-enum types.</summary>
    public IReadOnlyList<string>? AllowedValues { get; init; }
}

public static class PropertyCatalog
{
    /// <summary>Describes every property on <paramref name="instance"/> via
    /// PropertyDescriptor. Sorted by Name, ordinal-ignore-case.</summary>
    public static IReadOnlyList<DiscoveredProperty> Describe(object? instance)
    {
        // A null instance yields an empty list rather than throwing.
        if (instance is null) return Array.Empty<DiscoveredProperty>();

        var pdc = TypeDescriptor.GetProperties(instance);
        var list = new List<DiscoveredProperty>(pdc.Count);
        foreach (PropertyDescriptor pd in pdc) list.Add(Describe(instance, pd));
        // Ordinal-ignore-case gives a culture-independent order; List.Sort is unstable, so names
        // equal ignoring case may come out in either order.
        list.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.OrdinalIgnoreCase));
        return list;
    }

    /// <summary>Normalizes a property name for spelling variants: keeps letters and
    /// digits, lowercases, drops dashes/underscores/spaces. " first_property" →
    /// "firstproperty".</summary>
    public static string NormalizeName(string name)
    {
        // An empty name, or one with no letters or digits, normalizes to an empty string.
        var b = new StringBuilder(name.Length);
        foreach (char ch in name)
            if (char.IsLetterOrDigit(ch)) b.Append(char.ToLowerInvariant(ch));
        return b.ToString();
    }

    /// <summary>
    /// The single-key indexer on <paramref name="type"/>: one keyed by string if present,
    /// otherwise the first whose key type can be converted from a string.
    /// </summary>
    /// <param name="keyType">Out: the parameter type the indexer's key takes, so the caller
    /// converts the key string through it instead of assuming a string.</param>
    public static PropertyInfo? FindKeyedIndexer(Type? type, out Type? keyType)
    {
        keyType = null;
        if (type is null) return null;

        // A string key wins outright. Otherwise take the first indexer whose key type a
        // TypeConverter can build from a string.
        PropertyInfo? fallback = null;
        foreach (var prop in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            var indexParams = prop.GetIndexParameters();
            if (indexParams.Length != 1) continue;

            var paramType = indexParams[0].ParameterType;
            if (paramType == typeof(string))
            {
                keyType = paramType;
                return prop;
            }

            // The fallback is the first match in GetProperties order, and keyType is only set with
            // it, so a later convertible indexer never overwrites either.
            if (TypeDescriptor.GetConverter(paramType) is { } converter
                && converter.CanConvertFrom(typeof(string))
                && fallback is null)
            {
                fallback = prop;
                keyType = paramType;
            }
        }

        // When no single-key indexer qualifies, both the result and keyType stay null.
        return fallback;
    }

    private static DiscoveredProperty Describe(object instance, PropertyDescriptor pd)
    {
        var display = pd.DisplayName;
        // Comparing normalized names hides display names that differ only in case or punctuation,
        // e.g. "First Property" and "first_property" both become "firstproperty".
        bool displayDiffers = !string.IsNullOrEmpty(display)
            && NormalizeName(display!) != NormalizeName(pd.Name);

        bool indexed = typeof(PropertyGridUI.IExpandableIndexer).IsAssignableFrom(pd.PropertyType);

        return new DiscoveredProperty
        {
            Name = pd.Name,
            DisplayName = displayDiffers ? display : null,
            Category = pd.Category,
            Type = FriendlyTypeName(pd.PropertyType),
            Readable = IsReadable(instance, pd),
            Writable = !pd.IsReadOnly,
            Browsable = pd.IsBrowsable,
            EditorHidden = (pd.Attributes[typeof(EditorBrowsableAttribute)] is EditorBrowsableAttribute eba
                            && eba.State == EditorBrowsableState.Never),
            Indexed = indexed,
            IndexedWritable = indexed ? FindKeyedIndexer(pd.PropertyType, out _) is { CanWrite: true } : null,
            Collection = pd.PropertyType != typeof(string)
                                  && typeof(IEnumerable).IsAssignableFrom            (
                           pd.PropertyType),
            Description = string.IsNullOrWhiteSpace(pd.Description) ? null : pd.Description,
            AllowedValues = EnumValues(pd.PropertyType),
        };
    }

    private static bool IsReadable(object instance, PropertyDescriptor pd)
    {
        // PropertyDescriptor.IsReadOnly means "no setter", not unreadable. Walk base
        // types looking for the nearest declared property and report whether it has a
        // getter. An ambiguous match or no declaration at all counts as readable.
        try
        {
            // DeclaredOnly with the BaseType walk finds the most derived declaration first, so a
            // hiding property in a subclass decides readability over its base.
            for (var t = instance.GetType(); t is not null; t = t.BaseType)
            {
                var pi = t.GetProperty(pd.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
                if (pi is not null)
                    return pi.CanRead;
            }
        }
        catch (AmbiguousMatchException)
        {
        }

        // Also reached for names with no public instance property, such as properties added by a
        // type descriptor.
        return true;
    }

    private static IReadOnlyList<string>? EnumValues(Type type)
    {
        // Nullable enums report the same names as the enum itself.
        var underlying = Nullable.GetUnderlyingType(type) ?? type;
        if (!underlying.IsEnum) return null;
        try { return Enum.GetNames(underlying); }
        catch { return null; }
    }

    private static string FriendlyTypeName(Type type)
    {
        // Nullable<T> is checked first so "int?" comes out instead of the generic form
        // "Nullable<Int32>".
        if (Nullable.GetUnderlyingType(type) is { } u) return FriendlyTypeName(u) + "?";

        if (type == typeof(string)) return "string";
        if (type == typeof(bool)) return "bool";
        if (type == typeof(int)) return "int";
        if (type == typeof(long)) return "long";
        if (type == typeof(short)) return "short";
        if (type == typeof(byte)) return "byte";
        if (type == typeof(double)) return "double";
        if (type == typeof(float)) return "float";
        if (type == typeof(decimal)) return "decimal";
        if (type == typeof(object)) return "object";

        // Non-generic types other than the aliases above keep their short name without namespace,
        // so same-named types in different namespaces look alike.
        if (!type.IsGenericType) return type.Name;
        var name = type.Name;
        var tick = name.IndexOf('`');
        // Strips the arity suffix, so List`1 of string becomes "List<string>"; arguments are named
        // recursively, giving "Dictionary<string, int?>".
        if (tick > 0) name = name.Substring(0, tick);
        return name + "<" + string.Join(", ", type.GetGenericArguments().Select(FriendlyTypeName)) + ">";
    }
}
