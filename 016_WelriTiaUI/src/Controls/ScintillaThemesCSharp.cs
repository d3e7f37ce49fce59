using System.Collections.Generic;
using System.Collections.Immutable;
using SydeLor;
using ScintillaNET;
using static SydeLor.Colors;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Provides C# editor color schemes.
    /// </summary>
    public static class ScintillaThemesCSharp
    {
        /// <summary>
        /// The dark theme.
        /// </summary>
        public static ScintillaTheme Dark { get; } = new()
        {
            FoldingMarkerForeColor = Rgb(0xDCDCDC),
            FoldingMarkerBackColor = Rgb(0x262626),

            FoldMarginBackColor = Rgb(0x262626),

            LineNumbersBackColor = Rgb(0x303030),
            LineNumbersForeColor = Rgb(0x2B90AF),

            CalltipBackColor = Rgb(0x424245),
            CalltipForeColor = Rgb(0xDCDCDC),
            CalltipHighlightColor = Rgb(0xEBEBEB),
            CalltipUrlColor = Rgb(0x569CD6),
            CalltipDescriptionColor = Rgb(0xC0B4A1),

            TooltipBackColor = Rgb(0x424245),
            TooltipForeColor = Rgb(0xB5B5B5),
            TooltipTitleColor = Rgb(0xEBEBEB),
            TooltipErrorBackColor = Rgb(0x503535),

            AutoCompleteBackColor = Rgb(0x262626),
            AutoCompleteForeColor = Rgb(0xDCDCDC),
            AutoCompleteHighlightColor = Rgb(0x007ACC),
            AutoCompleteHighlightTextColor = Rgb(0xFFFFFF),

            CaretForeColor = Rgb(0xFFFFFF),

            SelectionBackColor = Rgb(0x264F78),

            ItemStyles = new Dictionary<int, TextItemStyle>
            {
                { Style.Default, new TextItemStyle { ForeColor = Rgb(0xDCDCDC), BackColor = Rgb(0x1E1E1E), Font = "Consolas", Size = 10 } },

                { Style.Cpp.Word2, new TextItemStyle { ForeColor = Rgb(0x569CD6) } },
                { Style.Cpp.Word, new TextItemStyle { ForeColor = Rgb(0x569CD6) } },

                { Style.Cpp.Comment, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentLine, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDoc, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentLineDoc, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDocKeyword, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDocKeywordError, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },

                { Style.Cpp.String, new TextItemStyle { ForeColor = Rgb(0xD69D85) } },
                { Style.Cpp.UserLiteral, new TextItemStyle { ForeColor = Rgb(0xD69D85) } },

                { Style.Cpp.Number, new TextItemStyle { ForeColor = Rgb(0xB5CEA8) } },
            }.ToImmutableDictionary(),

            IndicatorStyles = new Dictionary<TextIndicator, TextIndicatorStyle>
            {
                { TextIndicator.Error, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Rgb(0xFF0000) }},
                { TextIndicator.Warning, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Rgb(0xFFA500) }},
                { TextIndicator.Activity, new TextIndicatorStyle { Style = IndicatorStyle.RoundBox, ForeColor = Rgb(0xA52A2A) }}
            }.ToImmutableDictionary(),
        };

        /// <summary>
        /// The light theme.
        /// </summary>
        public static ScintillaTheme Light { get; } = new()
        {
            FoldingMarkerForeColor = System.Drawing.SystemColors.ControlDark,
            FoldingMarkerBackColor = System.Drawing.SystemColors.ControlLightLight,

            FoldMarginBackColor = Rgb(0xF0F0F0),

            LineNumbersBackColor = Rgb(0xE0E0E0),
            LineNumbersForeColor = Rgb(0x604090),

            CalltipBackColor = System.Drawing.SystemColors.Info,
            CalltipForeColor = System.Drawing.SystemColors.InfoText,
            CalltipHighlightColor = System.Drawing.Color.Black,
            CalltipUrlColor = Rgb(0x0000FF),
            CalltipDescriptionColor = Rgb(0x465064),

            AutoCompleteBackColor = Rgb(0xFFFFFF),
            AutoCompleteForeColor = System.Drawing.SystemColors.ControlText,
            AutoCompleteHighlightColor = System.Drawing.SystemColors.Highlight,
            AutoCompleteHighlightTextColor = System.Drawing.SystemColors.HighlightText,

            CaretForeColor = Rgb(0x000000),

            SelectionBackColor = Rgb(0xC0C0C0),

            ItemStyles = new Dictionary<int, TextItemStyle>
            {
                { Style.Default, new TextItemStyle { ForeColor = Rgb(0x000000), BackColor = Rgb(0xFFFFFF), Font = "Consolas", Size = 10 } },

                { Style.Cpp.Word2, new TextItemStyle { ForeColor = Rgb(0x569CD6) } },
                { Style.Cpp.Word, new TextItemStyle { ForeColor = Rgb(0x569CD6) } },

                { Style.Cpp.Comment, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentLine, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDoc, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentLineDoc, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDocKeyword, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },
                { Style.Cpp.CommentDocKeywordError, new TextItemStyle { ForeColor = Rgb(0x57A64A) } },

                { Style.Cpp.String, new TextItemStyle { ForeColor = Rgb(0xD69D85) } },
                { Style.Cpp.UserLiteral, new TextItemStyle { ForeColor = Rgb(0xD69D85) } },

                { Style.Cpp.Number, new TextItemStyle { ForeColor = Rgb(0xB5CEA8) } },
            }.ToImmutableDictionary(),

            IndicatorStyles = new Dictionary<TextIndicator, TextIndicatorStyle>
            {
                { TextIndicator.Error, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Rgb(0xFF0000) }},
                { TextIndicator.Warning, new TextIndicatorStyle { Style = IndicatorStyle.Squiggle, ForeColor = Rgb(0xFFA500) }},
                { TextIndicator.Activity, new TextIndicatorStyle { Style = IndicatorStyle.RoundBox, ForeColor = Rgb(0xA52A2A) }}
            }.ToImmutableDictionary(),
        };
    }
}
