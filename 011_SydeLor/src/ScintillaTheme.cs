/*
 * Defines a color and style theme for a ScintillaNET editor and ships two ready-made instances, a
 * light one and a dark one. Each theme holds nullable colors for editor chrome (fold margin, line
 * numbers, calltips, tooltips, autocomplete, caret, selection), plus two immutable maps: one from
 * integer style numbers to text styles, and one from indicator kinds to indicator styles. Both
 * presets are built once in static property initializers and shared afterwards. Variants are
 * expected to be made by copying a preset with `with`, not by changing it in place.
 */
using System.Collections.Immutable;
using ScintillaNET;

namespace SydeLor;

/// <summary>
/// Being a record with only init setters, a theme cannot be changed after construction. A `with`
/// expression makes a shallow copy, so the copy shares the same dictionary instances as its source.
/// The synthesized equality compares the two dictionaries by reference, so two themes with equal
/// but separately built maps are not equal.
/// </summary>
public record ScintillaTheme
{
    /// <summary>
    /// A null color means the theme gives no value for that element; both presets set every one of
    /// the twenty color properties, so null only appears in themes built by hand.
    /// </summary>
    public Color? FoldingMarkerForeColor { get; init; }
    public Color? FoldingMarkerBackColor { get; init; }
    /// <summary>
    /// Line number colors are separate from the fold margin colors below, so the two margins can be
    /// shaded differently, as both presets do.
    /// </summary>
    public Color? LineNumbersBackColor { get; init; }
    public Color? LineNumbersForeColor { get; init; }
    public Color? FoldMarginBackColor { get; init; }
    /// <summary>
    /// The calltip colors form one group, from background through description text. The light
    /// preset takes its background and text from SystemColors.Info and InfoText, while the dark
    /// preset uses fixed values.
    /// </summary>
    public Color? CalltipBackColor { get; init; }
    public Color? CalltipForeColor { get; init; }
    public Color? CalltipHighlightColor { get; init; }
    public Color? CalltipUrlColor { get; init; }
    public Color? CalltipDescriptionColor { get; init; }
    /// <summary>
    /// The tooltip colors have their own background for error tooltips, so error text can be told
    /// apart from ordinary hints without changing the text color.
    /// </summary>
    public Color? TooltipBackColor { get; init; }
    public Color? TooltipErrorBackColor { get; init; }
    public Color? TooltipTitleColor { get; init; }
    public Color? TooltipForeColor { get; init; }
    /// <summary>
    /// In the light preset the highlight pair for the selected autocomplete item comes from
    /// SystemColors.Highlight and HighlightText, so it follows the system selection colors; the
    /// dark preset fixes them.
    /// </summary>
    public Color? AutoCompleteBackColor { get; init; }
    public Color? AutoCompleteForeColor { get; init; }
    public Color? AutoCompleteHighlightColor { get; init; }
    public Color? AutoCompleteHighlightTextColor { get; init; }
    /// <summary>
    /// The caret color is set to the opposite end of the default text background in each preset:
    /// black on the light background, white on the dark one.
    /// </summary>
    public Color? CaretForeColor { get; init; }
    public Color? SelectionBackColor { get; init; }
    /// <summary>
    /// Keys are integer style numbers taken from StyleConstants. Only the Default entry sets
    /// BackColor, Font and Size; every other entry sets ForeColor and sometimes Underline or Bold.
    /// This property has no initializer, so a theme built without it holds null here.
    /// </summary>
    public ImmutableDictionary<int, TextItemStyle> ItemStyles { get; init; }
    /// <summary>
    /// Keyed by the TextIndicator enum, so each indicator kind can have at most one style. Each
    /// entry pairs a drawing shape from IndicatorStyle with a color and, for some kinds, alpha,
    /// outline alpha, an under flag or a stroke width. Like ItemStyles, this property has no
    /// initializer and is null unless it is set.
    /// </summary>
    public ImmutableDictionary<TextIndicator, TextIndicatorStyle> IndicatorStyles { get; init; }

    /// <summary>
    /// Built once, on first use of the type; every read returns the same instance. Each map is
    /// filled through a Dictionary collection initializer, which calls Add. A repeated key,
    /// including two StyleConstants that share one number, therefore throws during type
    /// initialization and makes both presets unusable. ToImmutableDictionary then takes a snapshot
    /// that callers cannot change.
    /// </summary>
    public static ScintillaTheme DefaultLight { get; } = new ScintillaTheme
    {
        FoldingMarkerForeColor = SystemColors.ControlDark,
        FoldingMarkerBackColor = SystemColors.ControlLightLight,
        FoldMarginBackColor = Colors.Rgb(0xF0F0F0),
        LineNumbersBackColor = Colors.Rgb(0xE0E0E0),
        LineNumbersForeColor = Colors.Rgb(0x604090),
        CalltipBackColor = SystemColors.Info,
        CalltipForeColor = SystemColors.InfoText,
        CalltipHighlightColor = Color.Black,
        CalltipUrlColor = Colors.Rgb(0x0000FF),
        CalltipDescriptionColor = Colors.Rgb(0x465064),
        TooltipBackColor = Color.FromArgb(248, 243, 253),
        TooltipForeColor = Color.FromArgb(70, 80, 100),
        TooltipTitleColor = Color.Black,
        TooltipErrorBackColor = Color.FromArgb(255, 220, 226),
        AutoCompleteBackColor = Colors.Rgb(0xFFFFFF),
        AutoCompleteForeColor = SystemColors.ControlText,
        AutoCompleteHighlightColor = SystemColors.Highlight,
        AutoCompleteHighlightTextColor = SystemColors.HighlightText,
        CaretForeColor = Colors.Rgb(0x000000),
        SelectionBackColor = Colors.Rgb(0xC0C0C0), // until (and if) the color can be set without lexers, use this instead
        ItemStyles = new Dictionary<int, TextItemStyle>
        {
            { StyleConstants.Default, new TextItemStyle { ForeColor = Colors.Rgb(0x333333), BackColor = Colors.Rgb(0xFFFFFF), Font = "Consolas", Size = 10 } },
            { StyleConstants.Keyword, new TextItemStyle { ForeColor = Colors.Rgb(0x035ACA) } },
            { StyleConstants.KeywordOperator, new TextItemStyle { ForeColor = Colors.Rgb(0x035ACA) } },
            { StyleConstants.FormulaIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0x49B0AF) } },
            { StyleConstants.Identifier, new TextItemStyle { ForeColor = Colors.Rgb(0x333333) } },
            { StyleConstants.TableIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0x333333) } },
            { StyleConstants.ColumnIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0x333333) } },
            { StyleConstants.UDFIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0x333333) } },
            { StyleConstants.UDFName, new TextItemStyle { ForeColor = Colors.Rgb(0x39A03B) } },
            { StyleConstants.Bracket, new TextItemStyle { ForeColor = Colors.Rgb(0xD93124) } },
            { StyleConstants.String, new TextItemStyle { ForeColor = Colors.Rgb(0x954008) } },
            { StyleConstants.Number, new TextItemStyle { ForeColor = Colors.Rgb(0xEE7F18) } },
            { StyleConstants.LinkText, new TextItemStyle { ForeColor = Colors.Rgb(0x0000FF), Underline = true } },
            { StyleConstants.LinkStart, new TextItemStyle { ForeColor = Colors.Rgb(0x000000), Bold = true } },
            { StyleConstants.LinkEnd, new TextItemStyle { ForeColor = Colors.Rgb(0xFF0000), Bold = true } },
            { StyleConstants.Comment, new TextItemStyle { ForeColor = Colors.Rgb(0x808080) } },
            { StyleConstants.DebugHighlight, new TextItemStyle { ForeColor = Colors.Rgb(0x000000) } },
            { StyleConstants.DebugDisabled, new TextItemStyle { ForeColor = Colors.Rgb(0x01377D) } },
            { StyleConstants.DebugDefinition, new TextItemStyle { ForeColor = Colors.Rgb(0xC2255C) } },
        }.ToImmutableDictionary(),
        IndicatorStyles = new Dictionary<TextIndicator, TextIndicatorStyle>
        {
            { TextIndicator.Error, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Colors.Rgb(0xFF0000) } },
            { TextIndicator.Warning, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Colors.Rgb(0xFFA500) } },
            { TextIndicator.Refactor, new TextIndicatorStyle { Style = IndicatorStyle.RoundBox, ForeColor = Colors.Rgb(0xA52A2A) } },
            { TextIndicator.Highlight, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Colors.Rgb(0xFFFF00) } },
            { TextIndicator.DebugHighlight, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Color.FromArgb(240, 255, 0), Alpha = 180, Under = true, OutlineAlpha = 180 } },
            { TextIndicator.DebugInactive, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Color.FromArgb(185, 223, 185), Alpha = 180, Under = true, OutlineAlpha = 180 } },
            { TextIndicator.DebugDisabledStrike, new TextIndicatorStyle { Style = IndicatorStyle.Strike, ForeColor = Color.FromArgb(185, 201, 195) } },
            { TextIndicator.DebugDisabledText, new TextIndicatorStyle { Style = IndicatorStyle.TextFore, ForeColor = Color.FromArgb(185, 201, 195) } },
            { TextIndicator.DebugSelectedText, new TextIndicatorStyle { Style = IndicatorStyle.TextFore, ForeColor = Colors.Rgb(0x333333) } },
            { TextIndicator.CodeHint, new TextIndicatorStyle { Style = IndicatorStyle.Dots, ForeColor = Colors.Rgb(0x339363), StrokeWidth = 200 } },
            { TextIndicator.CodeHintWarning, new TextIndicatorStyle { Style = IndicatorStyle.Dots, ForeColor = Colors.Rgb(0xFFA500), StrokeWidth = 200 } },
        }.ToImmutableDictionary(),
    };

    /// <summary>
    /// This preset has the same twenty colors, the same nineteen style keys and the same eleven
    /// indicator keys as DefaultLight, so switching themes replaces every entry. The values differ:
    /// Highlight uses brown in place of yellow, DebugHighlight has full fill alpha with half
    /// outline alpha, and DebugDisabledStrike uses a darker gray than DebugDisabledText.
    /// </summary>
    public static ScintillaTheme DefaultDark { get; } = new ScintillaTheme
    {
        FoldingMarkerForeColor = Colors.Rgb(0xDCDCDC),
        FoldingMarkerBackColor = Colors.Rgb(0x262626),
        FoldMarginBackColor = Colors.Rgb(0x262626),
        LineNumbersBackColor = Colors.Rgb(0x303030),
        LineNumbersForeColor = Colors.Rgb(0x2B90AF),
        CalltipBackColor = Colors.Rgb(0x424245),
        CalltipForeColor = Colors.Rgb(0xDCDCDC),
        CalltipHighlightColor = Colors.Rgb(0xEBEBEB),
        CalltipUrlColor = Colors.Rgb(0x569CD6),
        CalltipDescriptionColor = Colors.Rgb(0xC0B4A1),
        TooltipBackColor = Colors.Rgb(0x424245),
        TooltipForeColor = Colors.Rgb(0xb5b5b5),
        TooltipTitleColor = Colors.Rgb(0xEBEBEB),
        TooltipErrorBackColor = Colors.Rgb(0x503535),
        AutoCompleteBackColor = Colors.Rgb(0x262626),
        AutoCompleteForeColor = Colors.Rgb(0xDCDCDC),
        AutoCompleteHighlightColor = Colors.Rgb(0x007ACC),
        AutoCompleteHighlightTextColor = Colors.Rgb(0xFFFFFF),
        CaretForeColor = Colors.Rgb(0xFFFFFF),
        SelectionBackColor = Colors.Rgb(0x264F78), // until (and if) the color can be set without lexers, use this instead
        ItemStyles = new Dictionary<int, TextItemStyle>
        {
            { StyleConstants.Default, new TextItemStyle { ForeColor = Colors.Rgb(0xFFFFFF), BackColor = Colors.Rgb(0x1E1E1E), Font = "Consolas", Size = 10 } },
            { StyleConstants.Keyword, new TextItemStyle { ForeColor = Colors.Rgb(0x0095FF) } },
            { StyleConstants.KeywordOperator, new TextItemStyle { ForeColor = Colors.Rgb(0x0095FF) } },
            { StyleConstants.FormulaIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0x44E8E7) } },
            { StyleConstants.Identifier, new TextItemStyle { ForeColor = Colors.Rgb(0xDCDCDC) } },
            { StyleConstants.TableIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0xDCDCDC) } },
            { StyleConstants.ColumnIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0xDCDCDC) } },
            { StyleConstants.UDFIdentifier, new TextItemStyle { ForeColor = Colors.Rgb(0xDCDCDC) } },
            { StyleConstants.UDFName, new TextItemStyle { ForeColor = Colors.Rgb(0x86C573) } },
            { StyleConstants.Bracket, new TextItemStyle { ForeColor = Colors.Rgb(0xE44E44) } },
            { StyleConstants.String, new TextItemStyle { ForeColor = Colors.Rgb(0xB58008) } },
            { StyleConstants.Number, new TextItemStyle { ForeColor = Colors.Rgb(0xEE7F18) } },
            { StyleConstants.LinkText, new TextItemStyle { ForeColor = Colors.Rgb(0x569CD6), Underline = true } },
            { StyleConstants.LinkStart, new TextItemStyle { ForeColor = Colors.Rgb(0xFFFFFF), Bold = true } },
            { StyleConstants.LinkEnd, new TextItemStyle { ForeColor = Colors.Rgb(0xFF8080), Bold = true } },
            { StyleConstants.Comment, new TextItemStyle { ForeColor = Colors.Rgb(0x636363) } },
            { StyleConstants.DebugHighlight, new TextItemStyle { ForeColor = Colors.Rgb(0x000000) } },
            { StyleConstants.DebugDisabled, new TextItemStyle { ForeColor = Colors.Rgb(0x04B5FF) } },
            { StyleConstants.DebugDefinition, new TextItemStyle { ForeColor = Colors.Rgb(0x64FFFF) } },
        }.ToImmutableDictionary(),
        IndicatorStyles = new Dictionary<TextIndicator, TextIndicatorStyle>
        {
            { TextIndicator.Error, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Colors.Rgb(0xFF0000) } },
            { TextIndicator.Warning, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Colors.Rgb(0xFFA500) } },
            { TextIndicator.Refactor, new TextIndicatorStyle { Style = IndicatorStyle.RoundBox, ForeColor = Colors.Rgb(0xA52A2A) } },
            { TextIndicator.Highlight, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Colors.Rgb(0xA52A2A) } },
            { TextIndicator.DebugHighlight, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Color.FromArgb(255, 241, 129), Alpha = 255, Under = true, OutlineAlpha = 128 } },
            { TextIndicator.DebugInactive, new TextIndicatorStyle { Style = IndicatorStyle.StraightBox, ForeColor = Color.FromArgb(115, 148, 144), Alpha = 180, Under = true, OutlineAlpha = 180 } },
            { TextIndicator.DebugDisabledStrike, new TextIndicatorStyle { Style = IndicatorStyle.Strike, ForeColor = Colors.Rgb(0x545157) } },
            { TextIndicator.DebugDisabledText, new TextIndicatorStyle { Style = IndicatorStyle.TextFore, ForeColor = Color.FromArgb(185, 201, 195) } },
            { TextIndicator.DebugSelectedText, new TextIndicatorStyle { Style = IndicatorStyle.TextFore, ForeColor = Colors.Rgb(0x333333) } },
            { TextIndicator.CodeHint, new TextIndicatorStyle { Style = IndicatorStyle.Dots, ForeColor = Colors.Rgb(0xC073A3), StrokeWidth = 200 } },
            { TextIndicator.CodeHintWarning, new TextIndicatorStyle { Style = IndicatorStyle.Dots, ForeColor = Colors.Rgb(0xFFA500), StrokeWidth = 200 } },
        }.ToImmutableDictionary(),
    };
}
