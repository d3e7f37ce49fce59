using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;
using System.Windows.Forms;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Features.Calltips;
using SydeLor.Contracts;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Features.AutoComplete {
	public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem> {

		/// <summary>
		/// Shared by every instance for the process lifetime, so ranking history carries across
		/// editors.
		/// </summary>
		internal static Dictionary<string, int> sessionItemScoreMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

		internal static Dictionary<string, string> sessionSearchItemMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		private static readonly int[] DateKeywords = new[]
		{
			 DaxLexer.YEAR,
			 DaxLexer.DAY,
			 DaxLexer.QUARTER,
			 DaxLexer.MONTH,
			 DaxLexer.WEEK,
		};

		// Generates auto-complete items for functions, filtering by editor language version,
		// CALCULATIONITEM context and visual calculation mode.
		private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(int priority, IEnumerable<FunctionMetadata> functions) {
			var visualCalcMode = GetVisualCalcMode(out VisualShapeNode _);
			return functions
				.Where(f => AllowFunction(f, visualCalcMode) && lastNonWsToken.Type != 120)
				.Select(f => {
					var name = f.Token == 0 ? TokenHelpers.GetFunctionName(f.Name, settings.FunctionsCasing)
						: TokenHelpers.GetTokenName(f.Token, settings.FunctionsCasing);
					return new AutoCompleteItem {
						DisplayText = name,
						ReplaceText = name,
						OrderText = name,
						ItemType = AutoCompleteItemType.Function,
						Priority = priority,
						TooltipTitle = f.Name,
						TooltipDescription = f.Description,
						Tag = f,
					};
				});
		}

		// Checks feature support, CALCULATIONITEM inclusion and visual-calculation-only functions.
		private bool AllowFunction(FunctionMetadata f, VisualCalculationMode visualCalcMode) {
			if (f.AsVersion > editor.SemanticEngineFeatures.AsVersion) return false;
			// Allow the function if it's a CALCULATIONITEM context or the function isn't in the calculation-item-only list.
			if (!isCalcItem && IsCalcItemFunction(f.Token)) return false;
			if (!editor.SemanticEngineFeatures.AllowCalendarRefs && CalendarHelper.IsWeekFunction(f.Token)) return false;
			return visualCalcMode != VisualCalculationMode.NotVisualCalculation || !f.VisualCalculationOnly;
		}

		internal static bool IsCalcItemFunction(DaxFunction functionToken) {
			switch (functionToken) {
				case DaxFunction.ISSELECTEDMEASURE:
				case DaxFunction.SELECTEDMEASURE:
				case DaxFunction.SELECTEDMEASUREFORMATSTRING:
				case DaxFunction.SELECTEDMEASURENAME:
					return true;
			}
			return false;
		}

		[Localizable(false)]
		private static bool IsInfoFunction(DaxFunction functionToken) =>
			functionToken != DaxFunction.None
				&& functionToken.GetName().StartsWith("INFO.");

		private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(int priority, params DaxFunction[] functions)
			=> GetACItemsForFunctions(priority, functions.Select(f => DaxMetadata.Functions[f]));

		public void Complete(AutoCompleteItem item) {
			if (State == State.Hidden) return;

			// Only a completed choice updates the history: the search map remembers which item was
			// picked for a typed prefix, and the score map counts picks per display text, ignoring
			// case.
			if (settings.PreselectFromPastUsage) {
				// don't update the per-search map upon a mere auto completion of a partial name
				// that would be redundant as the partial word doesn't provide any more information
				if (!string.IsNullOrEmpty(filterString)) {
					sessionSearchItemMap[filterString] = item.DisplayText;
				}

				if (sessionItemScoreMap.ContainsKey(item.DisplayText)) {
					sessionItemScoreMap[item.DisplayText] = sessionItemScoreMap[item.DisplayText] + 1;
				} else {
					sessionItemScoreMap[item.DisplayText] = 1;
				}
			}

			// Read before Close, since Close resets the state this value depends on.
			var swallowedTextStart = SwallowedTextStart;
			Close();

			// Keeps the edits made during insertion from reopening or refiltering the popup; it is
			// cleared again only after the caret is placed.
			suspendAutoComplete = true;

			var overrideDetails = item.Insertion?.Invoke(item);

			var replaceTextString = overrideDetails?.ReplaceText
				?? item.ReplaceText;
			var afterInsertionAnchor = overrideDetails?.AfterInsertionAnchor
				?? item.AfterInsertionAnchor;
			var afterInsertionCaret = overrideDetails?.AfterInsertionCaret
				?? item.AfterInsertionCaret;

			var addedSpaceAfterFunction = false;

			// We're overwriting the rest of the token if we're in a quoted identifier.
			var curToken = DaxParserHelper.GetTokenAtPos(editor.Tokens, editor.Position);
			// The replaced range must never run past the swallowed text start captured before
			// Close, because Close clears the swallowed-tail state.
			var replaceToEndIndex = IsQuotedRight(curToken)
				? Math.Min(curToken.StopIndex + 1, swallowedTextStart)
				: DaxParserHelper.IsUnquotedIdentifier(curToken)
				// For unquoted identifiers, we know that userPos was in the middle of
				// the item name while pos was at the end of the item name at this time,
				// meaning that the item name replaces everything in between userPos and pos.
				? Math.Max(editor.Position, Math.Min(pos, curToken.StopIndex + 1))
				: editor.Position;

			var nextToken = DaxParserHelper.GetNonWsTokenAfter(editor.Tokens, replaceToEndIndex + 1);
			var noArgFunction = false;

			// For function names, include the parenthesis pair.
			if (item.ItemType == AutoCompleteItemType.Function && nextToken.Type != DaxLexer.LPAREN) {
				if (item.Tag is FunctionMetadata fn) {
					replaceTextString += formatOptions.SpaceAfterFunction ? " ()" : "()";
					addedSpaceAfterFunction = true;
					noArgFunction = fn.Parameters.Length == 0;
				}
			}

			// The function suffix adds one character more than the caret should pass when a space
			// is added, so one is taken off; for a no-argument function the caret instead lands
			// after the closing parenthesis. With "SUM" and a space the text is "SUM ()", six
			// characters, and the caret goes five in, inside the brackets; with "NOW" and no
			// space, "NOW()", five characters, minus one plus one puts it after ")".
			var replacedTextLength = replaceTextString.Length - (addedSpaceAfterFunction ? 1 : 0)
				+ (noArgFunction ? 1 : 0);	// the noargs " ()" would move it right 1 so we must adjust the length

			editor.PerformAutoComplete(replaceFrom,
				replaceToEndIndex,
				replaceTextString,
				replaceFrom + replacedTextLength);

			if (afterInsertionAnchor != 0 || afterInsertionCaret != 0) {
				// A negative caret or anchor counts back from the end of the inserted text rather
				// than forward from its start. A zero caret with a larger anchor is also measured
				// from the end, so the selection runs backwards from the insertion's end.
				editor.SetSelection(
					(afterInsertionCaret < 0 || afterInsertionAnchor > afterInsertionCaret && afterInsertionCaret == 0 ? replacedTextLength : 0)
					 + replaceFrom + afterInsertionCaret,
					(afterInsertionAnchor < 0 ? replacedTextLength : 0)
					 + replaceFrom + afterInsertionAnchor);
			}

			suspendAutoComplete = false;
			replaceFrom = -1;

			// In real-time mode the character just before the caret is replayed after
			// retokenizing, so the popup or calltip for the new argument list can open at once.
			if (pos > 0 && item.ItemType == AutoCompleteItemType.Function && settings.AutoCompleteMode == DaxAutoCompleteMode.Immediate) {
				var ch = editor.GetTextRange(pos - 1, 1);
				editor.Tokenize();
				HandleEditorCharAdded(ch[0]);
			}
		}

		private bool InternalKeyDown(KeyEventArgs e) {
			if (!Popup.Visible) return false;
			// With no selected item, Tab and Enter fall through and are not handled.
			if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Enter) {
				if (Popup.SelectedItem != null) {
					editor.AutoComplete(Popup.SelectedItem);
					return true;
				}
			}
			if (e.KeyCode == Keys.Escape) {
				Close();
				return true;
			}
			if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown) {
				// With a modifier held, the navigation keys are left to the editor and the popup
				// closes.
				if (e.Modifiers != 0) {
					Close();
					return false;
				}
				Popup.HandleKey(e);
				return true;
			}
			return false;
		}

		public event EventHandler Closed;

		/// <summary>
		/// Returns true only when a visible popup was hidden; the Closed event is raised only in
		/// that case.
		/// </summary>
		public bool Close() {
			isVisible = false;
			filterString = "";
			calltipInfo = null;
			swallowedTailLength = null;
			if (Popup.Visible) {
				Popup.Hide();
				Closed?.Invoke(this, new EventArgs());
				return true;
			}
			return false;
		}

		// Extracts a literal (integer, number or boolean) parameter value, ignoring any trailing "meta" clause.
		internal static bool TryGetLiteralParameterValue(string expression, out string paramValue) {
			// The search is case-sensitive and ends at the first "meta" anywhere in the text.
			// Parsing uses the current culture for numbers.
			var metaIndex = expression.IndexOf("meta", StringComparison.Ordinal);
			var valueText = metaIndex >= 0 ? expression.Substring(0, metaIndex).Trim() : expression.Trim();
			if (int.TryParse(valueText, out _) || double.TryParse(valueText, out _) || bool.TryParse(valueText, out _)) {
				paramValue = valueText;
				return true;
			}
			paramValue = null;
			return false;
		}
	}
}
