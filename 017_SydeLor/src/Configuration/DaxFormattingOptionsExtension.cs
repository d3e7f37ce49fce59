/*
 * Copy helpers for IDaxFormattingOptions. Apply overwrites all eleven interface properties on the
 * target from a source. Clone builds a detached copy by applying the source onto a fresh
 * DaxFormattingOptions.
 */
using SydeLor.Designer;

namespace SydeLor.Configuration;

public static class DaxFormattingOptionsExtension
{
    public static IDaxFormattingOptions Clone(this IDaxFormattingOptions current)
    {
        // Default yields a new object on each read, so the clone shares no state with current or
        // with other users of Default.
        var clone = DaxFormattingOptions.Default;
        clone.Apply(current);
        return clone;
    }
    /// <summary>
    /// Copies values only, so the two objects stay independent afterwards; passing one object as
    /// both arguments leaves it unchanged.
    /// </summary>
    public static void Apply(this IDaxFormattingOptions current, IDaxFormattingOptions applyFrom)
    {
        current.AlwaysPrefixExtensionColumns = applyFrom.AlwaysPrefixExtensionColumns;
        current.AlwaysQuoteTables = applyFrom.AlwaysQuoteTables;
        current.IndentWidth = applyFrom.IndentWidth;
        current.LongFormatMaxChars = applyFrom.LongFormatMaxChars;
        current.NewLineAfterFunction = applyFrom.NewLineAfterFunction;
        current.NewLineBeforeOperator = applyFrom.NewLineBeforeOperator;
        current.ParenthesisSpacing = applyFrom.ParenthesisSpacing;
        current.RemoveExtraLineBreaks = applyFrom.RemoveExtraLineBreaks;
        current.ShortFormatMaxChars = applyFrom.ShortFormatMaxChars;
        current.SpaceAfterFunction = applyFrom.SpaceAfterFunction;
        current.UseTabs = applyFrom.UseTabs;
    }
}
