using System.Collections.Generic;
using SydeLor.PopupControl;

namespace SydeLor
{
	/// <summary>
	/// Provides extension methods for applying <see cref="ScintillaTheme"/>
	/// to a <see cref="ScintillaBase"/> instance.
	/// </summary>
	public static class ScintillaStyler
	{
		/// <summary>
		/// Applies a theme to a ScintillaBase instance.
		/// </summary>
		/// <remarks>This method will update the style, selection, and caret look,
		/// noting that this will cause a complete editor redraw,
		/// and therefore is relatively slow.</remarks>
		/// <param name="scintilla">The ScintillaBase instance to apply the theme to.</param>
		public static void ApplyCustom(this ScintillaBase scintilla, ScintillaTheme baseTheme, ScintillaTheme custom)
		{
			// Locking refresh makes the default style, the base theme and the override theme
			// repaint once, not once per property set.
			scintilla.LockRefresh();

			// The default style comes from the base theme with the custom theme's default values
			// laid over it, and StyleClearAll copies that style to every style, so it has to run
			// before either theme sets per-item styles or those would be wiped.
			ApplyDefaultStyle(scintilla, baseTheme);
			if (custom.ItemStyles.TryGetValue(TextItem.StyleDefault, out var customDefault))
			{
				InternalApplyStyle(scintilla, TextItem.StyleDefault, WithEditorFontSize(customDefault));
				scintilla.StyleClearAll();
			}

			// The base theme goes first so any value the custom theme also sets wins, while values
			// the custom theme leaves null keep the base value.
			InternalApplyStyle(scintilla, baseTheme);
			InternalApplyStyle(scintilla, custom);

			scintilla.UnlockRefresh();
		}

		private static void ApplyDefaultStyle(ScintillaBase scintilla, ScintillaTheme theme)
		{
			if (theme.ItemStyles.TryGetValue(TextItem.StyleDefault, out var defaultStyle))
			{
				// The default style is applied here, before StyleClearAll, which is why the
				// per-theme loop later skips StyleDefault.
				InternalApplyStyle(scintilla, TextItem.StyleDefault, WithEditorFontSize(defaultStyle));
			}
			else
			{
				// With no default entry in the theme, the default style returns to its library
				// state instead of keeping the previous theme's values.
				scintilla.StyleResetDefault();
			}

			// propogate the default style to all other styles + markers + etc
			scintilla.StyleClearAll();
		}

		// When a host has registered an editor font size provider, override the
		// theme's hardcoded Size/SizeF with the configured editor font size.
		internal static TextItemStyle WithEditorFontSize(TextItemStyle style)
		{
			// With no host provider the theme's own Size and SizeF stay as they are.
			if (!ScintillaBase.HasHostFontProvider)
			{
				return style;
			}

			// Size is cleared so the integer size cannot later overwrite the fractional editor
			// size, since Size is applied before SizeF.
			return style with { Size = null, SizeF = ScintillaBase.DefaultFontProvider.EditorFontSize };
		}

		/// <summary>
		/// Only non-null members are written, so a partial style changes only what it names and
		/// keeps everything else.
		/// </summary>
		private static void InternalApplyStyle(ScintillaBase scintilla, int item, TextItemStyle style)
		{
			if (style.BackColor.HasValue)
			{
				scintilla.Styles[item].BackColor = style.BackColor.Value;
			}

			if (style.Bold.HasValue)
			{
				scintilla.Styles[item].Bold = style.Bold.Value;
			}

			if (style.FillLine.HasValue)
			{
				scintilla.Styles[item].FillLine = style.FillLine.Value;
			}

			if (!string.IsNullOrEmpty(style.Font))
			{
				scintilla.Styles[item].Font = style.Font;
			}

			if (style.ForeColor.HasValue)
			{
				scintilla.Styles[item].ForeColor = style.ForeColor.Value;
			}

			if (style.Italic.HasValue)
			{
				scintilla.Styles[item].Italic = style.Italic.Value;
			}

			if (style.Size.HasValue)
			{
				scintilla.Styles[item].Size = style.Size.Value;
			}

			if (style.SizeF.HasValue)
			{
				scintilla.Styles[item].SizeF = style.SizeF.Value;
			}

			if (style.Underline.HasValue)
			{
				scintilla.Styles[item].Underline = style.Underline.Value;
			}

			if (style.Weight.HasValue)
			{
				scintilla.Styles[item].Weight = style.Weight.Value;
			}
		}

		private static void InternalApplyStyle(ScintillaBase scintilla, ScintillaTheme theme)
		{
			// Popup colours exist only on a Daxscilla, so any other ScintillaBase skips this block
			// and gets only the editor-level settings.
			if (scintilla is Daxscilla daxscilla)
			{
				if (daxscilla.AutoCompleteManager.Popup is AutoCompletePopup autoCompletePopup)
				{
					if (theme.AutoCompleteBackColor.HasValue)
					{
						autoCompletePopup.BackColor = theme.AutoCompleteBackColor.Value;
					}

					if (theme.AutoCompleteForeColor.HasValue)
					{
						autoCompletePopup.ForeColor = theme.AutoCompleteForeColor.Value;
					}

					if (theme.AutoCompleteHighlightColor.HasValue)
					{
						autoCompletePopup.HighlightColor = theme.AutoCompleteHighlightColor.Value;
					}

					if (theme.AutoCompleteHighlightTextColor.HasValue)
					{
						autoCompletePopup.HighlightTextColor = theme.AutoCompleteHighlightTextColor.Value;
					}
				}

				if (daxscilla.CalltipManager.Popup is CalltipPopup calltipPopup)
				{
					if (theme.CalltipBackColor.HasValue)
					{
						calltipPopup.BackColor = theme.CalltipBackColor.Value;
					}

					if (theme.CalltipForeColor.HasValue)
					{
						calltipPopup.ForeColor = theme.CalltipForeColor.Value;
					}

					if (theme.CalltipUrlColor.HasValue)
					{
						calltipPopup.UrlColor = theme.CalltipUrlColor.Value;
					}

					if (theme.CalltipDescriptionColor.HasValue)
					{
						calltipPopup.DescriptionTextColor = theme.CalltipDescriptionColor.Value;
					}

					if (theme.CalltipHighlightColor.HasValue)
					{
						calltipPopup.HighlightColor = theme.CalltipHighlightColor.Value;
					}
				}
			}

			if (theme.CaretForeColor.HasValue)
			{
				scintilla.CaretForeColor = theme.CaretForeColor.Value;
			}

			if (theme.SelectionBackColor.HasValue)
			{
				scintilla.SelectionBackColor = theme.SelectionBackColor.Value;
			}

			if (theme.TooltipBackColor.HasValue)
			{
				scintilla.TooltipBackColor = theme.TooltipBackColor.Value;
			}

			if (theme.TooltipErrorBackColor.HasValue)
			{
				scintilla.TooltipErrorBackColor = theme.TooltipErrorBackColor.Value;
			}

			if (theme.TooltipForeColor.HasValue)
			{
				scintilla.TooltipForeColor = theme.TooltipForeColor.Value;
			}

			if (theme.TooltipTitleColor.HasValue)
			{
				scintilla.TooltipTitleColor = theme.TooltipTitleColor.Value;
			}

			// note: the default back and fore color are set via the global default style by eg. ApplyDefaultStyle
			// these are explicit overrides
			if (theme.LineNumbersBackColor.HasValue)
			{
				scintilla.Styles[TextItem.StyleLineNumbers].BackColor = theme.LineNumbersBackColor.Value;
			}

			if (theme.LineNumbersForeColor.HasValue)
			{
				scintilla.Styles[TextItem.StyleLineNumbers].ForeColor = theme.LineNumbersForeColor.Value;
			}

			if (theme.FoldMarginBackColor.HasValue)
			{
				// The same colour goes to the fold margin and its highlight, so the margin shows
				// as one flat colour.
				scintilla.SetFoldMarginColor(true, theme.FoldMarginBackColor.Value);
				scintilla.SetFoldMarginHighlightColor(true, theme.FoldMarginBackColor.Value);
			}

			// folding markers 25 to 31
			for (int markerNumber = 25; markerNumber <= 31; markerNumber++)
			{
				// The theme's fore colour goes into the marker back colour and the back colour
				// into the marker fore colour, so the two names are swapped on purpose here.
				if (theme.FoldingMarkerForeColor.HasValue)
				{
					scintilla.Markers[markerNumber].SetBackColor(theme.FoldingMarkerForeColor.Value);
				}

				if (theme.FoldingMarkerBackColor.HasValue)
				{
					scintilla.Markers[markerNumber].SetForeColor(theme.FoldingMarkerBackColor.Value);
				}
			}

			foreach (KeyValuePair<int, TextItemStyle> kv in theme.ItemStyles)
			{
				// StyleDefault was already applied by ApplyDefaultStyle; applying it again here
				// would not re-propagate it to the other styles.
				if (kv.Key == TextItem.StyleDefault)
				{
					continue;
				}

				InternalApplyStyle(scintilla, kv.Key, kv.Value);
			}

			foreach (var kv in theme.IndicatorStyles)
			{
				int indicator = (int)kv.Key;
				TextIndicatorStyle style = kv.Value;

				if (style.Alpha.HasValue)
				{
					scintilla.Indicators[indicator].Alpha = style.Alpha.Value;
				}

				if (style.ForeColor.HasValue)
				{
					scintilla.Indicators[indicator].ForeColor = style.ForeColor.Value;
				}

				if (style.HoverForeColor.HasValue)
				{
					scintilla.Indicators[indicator].HoverForeColor = style.HoverForeColor.Value;
				}

				if (style.OutlineAlpha.HasValue)
				{
					scintilla.Indicators[indicator].OutlineAlpha = style.OutlineAlpha.Value;
				}

				if (style.Style.HasValue)
				{
					scintilla.Indicators[indicator].Style = style.Style.Value;
				}

				if (style.Under.HasValue)
				{
					scintilla.Indicators[indicator].Under = style.Under.Value;
				}

				if (style.StrokeWidth.HasValue)
				{
					// Stroke width is sent as a raw message because the library wrapper has no
					// property for it.
					scintilla.DirectMessage(Msg.SCI_INDICSETSTROKEWIDTH, (nint)indicator, (nint)style.StrokeWidth.Value); // not exposed by library
				}
			}
		}

		public static void ApplyStyle(this ScintillaBase scintilla, ScintillaTheme theme)
		{
			// This is the single-theme form of ApplyCustom: the default style comes first, then
			// the per-item styles, all inside one refresh lock.
			scintilla.LockRefresh();

			ApplyDefaultStyle(scintilla, theme);

			InternalApplyStyle(scintilla, theme);

			scintilla.UnlockRefresh();
		}
	}
}
