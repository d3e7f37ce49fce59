/*
 * Declares DAX preferences: code-assist and formatting settings, locale, comment style, formatter
 * choice and default formatting length.
 */
namespace WelriTia.Contracts {
    internal enum DaxFormattingType {
        /// <summary>
        /// Long is pinned to 0, so Short is 1 and default(DaxFormattingType) is Long.
        /// </summary>
        Long = 0,
        Short
    }
    internal interface IDaxPreferences {
        SydeLor.Configuration.IDaxCodeAssistSettings CodeAssistPreferences { get; }
        SydeLor.Configuration.IDaxFormattingOptions FormattingOptions { get; }
        SydeLor.Configuration.Locale DaxLocale { get; }
        bool UseHyphenComments { get; }
        bool UseSqlBiDaxFormatter { get; }
        DaxFormattingType DaxFormatterDefault { get; }
    }
}
