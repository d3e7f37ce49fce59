/*
 * Holds the editor's DAX locale, exposing it cast to the analyzer's DaxLocale type.
 */
using Dax.Analyzer.Internal;

namespace SydeLor.Configuration;
public class DaxSettings
{
    private readonly Daxscilla daxscilla;

    internal DaxSettings(Daxscilla daxscilla)
    {
        this.daxscilla = daxscilla;
    }

    public Locale Locale { get; set; }
    internal DaxLocale DaxLocale => (DaxLocale)Locale;
}
