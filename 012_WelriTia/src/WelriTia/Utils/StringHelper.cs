using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace WelriTia.Utils;

/// <summary>
/// String helpers the parts call as StringHelper.X or as extensions on a string.
/// </summary>
public static class StringHelper
{
    /// <summary>Ordinal comparison that ignores case; two nulls are equal.</summary>
    public static bool EqualsI(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>True when the value equals one of the candidates, ignoring case.</summary>
    public static bool IsOneOf(this string value, params string[] candidates) => candidates.Any(c => EqualsI(value, c));

    /// <summary>True when the value contains one of the fragments, ignoring case.</summary>
    public static bool ContainsOneOf(this string value, params string[] fragments) =>
        value != null && fragments.Any(f => value.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0);

    /// <summary>Puts a space before each inner capital that starts a word: "DataOnly" gives "Data Only".</summary>
    public static string SplitCamelCase(string value) =>
        value == null ? null : Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");

    /// <summary>Replaces each of the characters with the text at the same index, in one pass: ('a', "b") and ('b', "c") turn "ab" into "bc".</summary>
    public static string Replace(string value, char[] characters, string[] replacements) =>
        value == null ? null : string.Concat(value.Select(c => Array.IndexOf(characters, c) is var i and >= 0 ? replacements[i] : c.ToString()));
}

/// <summary>
/// Conversions that report failure instead of throwing.
/// </summary>
public static class TryConvert
{
    /// <summary>A null or DBNull value converts to null; a value that is no number fails.</summary>
    public static bool ToInt32(object value, out int? result)
    {
        result = null;
        if (value is null || value is DBNull) return true;
        try
        {
            result = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            return true;
        }
        catch (Exception ex) when (ex is FormatException or InvalidCastException or OverflowException)
        {
            return false;
        }
    }
}
