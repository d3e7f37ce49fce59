using Dax.Analyzer.Util;

namespace SydeLor.Utilities;

/// <summary>
/// Null-tolerant helpers the autocomplete code calls on nodes, objects and names.
/// </summary>
public static class ObjectExtensions
{
    /// <summary>
    /// Applies <paramref name="func"/> to a value that is set, and gives the default (false, null)
    /// for a missing one: <c>editor.Object.And(o => o.DaxProperty == ...)</c>.
    /// </summary>
    public static TResult And<T, TResult>(this T value, Func<T, TResult> func) where T : class
        => value == null ? default : func(value);

    /// <summary>
    /// Compares two DAX object names the way DAX does, ignoring case.
    /// </summary>
    public static bool EqualsI(this string name, string other) => DaxObjectNameComparison.EqualsI(name, other);
}
