// Stands in for the Dax.Analyzer library: the two ways DAX writes numbers and lists.
namespace Dax.Analyzer.Internal
{
    public enum DaxLocale
    {
        /// <summary>1.5 and f(a, b).</summary>
        English = 0,
        en_US = English,
        US = English,
        /// <summary>1,5 and f(a; b).</summary>
        European = 1,
        Intl = European,
    }
}
