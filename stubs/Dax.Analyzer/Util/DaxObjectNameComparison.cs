// Stands in for the Dax.Analyzer library: how DAX compares the names of tables, columns, measures
// and variables (case-insensitive, culture-independent).
using System;

namespace Dax.Analyzer.Util
{
    public static class DaxObjectNameComparison
    {
        public static StringComparer Comparer => StringComparer.OrdinalIgnoreCase;

        public static bool EqualsI(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }
}
