/*
 * Formatter settings contract; the extension's Apply and Clone copy exactly these eleven
 * properties, so a member added here is not copied unless Apply is extended too.
 */
namespace SydeLor.Configuration;

public interface IDaxFormattingOptions
{
    bool AlwaysPrefixExtensionColumns { get; set; }

    bool AlwaysQuoteTables { get; set; }

    int IndentWidth { get; set; }

    int LongFormatMaxChars { get; set; }

    bool NewLineAfterFunction { get; set; }

    bool NewLineBeforeOperator { get; set; }

    bool ParenthesisSpacing { get; set; }

    bool RemoveExtraLineBreaks { get; set; }

    int ShortFormatMaxChars { get; set; }

    bool SpaceAfterFunction { get; set; }

    bool UseTabs { get; set; }
}
