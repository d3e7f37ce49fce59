using ScintillaNET;

namespace SydeLor
{
    /// <summary>
    /// How a theme draws one style; a null member leaves the editor's value as it is.
    /// </summary>
    public record TextItemStyle
    {
        public Color? BackColor { get; init; }
        public Color? ForeColor { get; init; }
        public bool? Bold { get; init; }
        public bool? FillLine { get; init; }
        public string Font { get; init; }
        public bool? Italic { get; init; }
        public int? Size { get; init; }
        public float? SizeF { get; init; }
        public bool? Underline { get; init; }
        public int? Weight { get; init; }
    }

    /// <summary>
    /// How a theme draws one indicator; a null member leaves the editor's value as it is.
    /// </summary>
    public record TextIndicatorStyle
    {
        public IndicatorStyle? Style { get; init; }
        public Color? ForeColor { get; init; }
        public Color? HoverForeColor { get; init; }
        public int? Alpha { get; init; }
        public int? OutlineAlpha { get; init; }
        public bool? Under { get; init; }
        public int? StrokeWidth { get; init; }
    }

    /// <summary>
    /// Scintilla's own style numbers that themes set directly.
    /// </summary>
    public static class TextItem
    {
        public const int StyleDefault = Style.Default;
        public const int StyleLineNumbers = Style.LineNumber;
    }

    /// <summary>
    /// The style numbers the DAX editor gives its tokens; themes key their item styles by these.
    /// </summary>
    public static class StyleConstants
    {
        public const int Default = 0;
        public const int Comment = 1;
        public const int Keyword = 2;
        public const int KeywordOperator = 3;
        public const int Number = 4;
        public const int String = 5;
        public const int Identifier = 6;
        public const int TableIdentifier = 7;
        public const int ColumnIdentifier = 8;
        public const int FormulaIdentifier = 9;
        public const int Bracket = 10;
        public const int UDFIdentifier = 11;
        public const int UDFName = 12;
        public const int LinkStart = 13;
        public const int LinkText = 14;
        public const int LinkEnd = 15;
        public const int DebugDefinition = 16;
        public const int DebugHighlight = 17;
        public const int DebugDisabled = 18;
    }

    /// <summary>
    /// Scintilla message ids the editor sends directly.
    /// </summary>
    public static class Msg
    {
        public const int SCI_INDICSETSTROKEWIDTH = 2751;
    }
}
