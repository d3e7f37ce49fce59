/*
 * Small DAX text helpers. One prepends a newline unless the text already starts with one, by
 * default only for multiline text. The other runs DaxTokenizer.ConvertDax with DaxLocale.US when
 * useSemicolons is true, else Intl.
 */
using Dax.Analyzer;

namespace WelriTia.Shared
{
    internal class DaxUtils
    {
        public static string LineBreakFirstChar(string dax, bool onlyIfMultiline = true)
        {
            if (!dax.StartsWith("\n") && (!onlyIfMultiline || dax.Contains("\n"))) return "\n" + dax;
            return dax;
        }

        public static string ConvertDax(string dax, bool useSemicolons = true)
        {
            return DaxTokenizer.ConvertDax(dax, useSemicolons ? Dax.Analyzer.Internal.DaxLocale.US : Dax.Analyzer.Internal.DaxLocale.Intl);
        }
    }
}
