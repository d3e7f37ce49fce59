/*
 * Mutable IDaxFormattingOptions with defaults of indent width 4, long and short format limits of
 * 120 and 60 characters, and operator line breaks and parenthesis spacing on; every other flag is
 * off.
 */
namespace SydeLor.Configuration;

public class DaxFormattingOptions : IDaxFormattingOptions
{
    /// <summary>
    /// Builds a fresh instance on every read.
    /// </summary>
    public static IDaxFormattingOptions Default => new DaxFormattingOptions();

    public bool AlwaysPrefixExtensionColumns { get; set; }

    public bool AlwaysQuoteTables { get; set; }

    public int IndentWidth { get; set; } = 4;

    public int LongFormatMaxChars { get; set; } = 120;

    public bool NewLineAfterFunction { get; set; }

    public bool NewLineBeforeOperator { get; set; } = true;

    public bool ParenthesisSpacing { get; set; } = true;

    public bool RemoveExtraLineBreaks { get; set; }

    public int ShortFormatMaxChars { get; set; } = 60;

    public bool SpaceAfterFunction { get; set; }

    public bool UseTabs { get; set; }
}
