/*
 * Accepts ids of at most 128 characters made of word-character runs joined by single dots or
 * hyphens, e.g. "Dax.Lib-Core" but not "Dax..Lib" or "-Dax".
 */
using System;
using System.Text.RegularExpressions;

namespace DaxLib.Packaging;

internal static class PackageIdValidator
{
    public static bool IsValidPackageId(string value)
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return false;
        }

        if (value.Length > 128)
        {
            return false;
        }

        return s_regex.IsMatch(value);
    }

    private static readonly Regex s_regex = new(
        "^\\w+([.-]\\w+)*$",
        RegexOptions.CultureInvariant | RegexOptions.ExplicitCapture | RegexOptions.IgnoreCase,
        TimeSpan.FromSeconds(10));
}
