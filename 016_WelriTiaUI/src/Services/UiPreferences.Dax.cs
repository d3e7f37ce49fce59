using SydeLor.Configuration;
using WelriTia.Contracts;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    internal partial class UiPreferences
    {
        /// <summary>The DAX editors' preferences: code assist, formatting, locale and the engine feature overrides.</summary>
        public DaxscillaPreferences DaxscillaPreferences { get; set; } = new();
    }

    /// <summary>
    /// How the DAX editors assist and format (saved with the user interface preferences); the DAX
    /// formatters read it as the program's <see cref="IDaxPreferences"/>.
    /// </summary>
    internal class DaxscillaPreferences : IDaxPreferences
    {
        public DaxCodeAssistSettings CodeAssistPreferences { get; set; } = new();
        IDaxCodeAssistSettings IDaxPreferences.CodeAssistPreferences => CodeAssistPreferences;

        public DaxFormattingOptions FormattingOptions { get; set; } = new();
        IDaxFormattingOptions IDaxPreferences.FormattingOptions => FormattingOptions;

        public Locale DaxLocale { get; set; } = Locale.English;
        public bool UseHyphenComments { get; set; }
        public bool UseSqlBiDaxFormatter { get; set; }
        public DaxFormattingType DaxFormatterDefault { get; set; }

        /// <summary>Engine features the user turns on or off whatever the model's compatibility level says.</summary>
        public SemanticEngineFeatureOverrides SemanticEngineFeatureOverrides { get; set; } = new();
    }
}
