/*
 * Decides, as the user types, whether to open, filter or close a DAX completion list, and over
 * which text range a chosen item replaces. The character-added hook calls DetermineState, which
 * snapshots the editor's position, tokens and model into fields. It then classifies the caret
 * context and either refilters the open list or starts analysis through StartAutoCompleteAsync.
 * That method appends the still-open brackets to the text before the caret and runs semantic
 * analysis, on a pool thread when async parsing is on. StartAutoComplete then marshals item
 * building back through editor.Invoke. The fields replaceFrom, filterString, swallowedTailLength
 * and the items list are shared state across these steps.
 */
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using SydeLor.PopupControl;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace SydeLor.Features.AutoComplete
{
    /// <summary>
    /// State is derived rather than stored: Hidden while isVisible is false, Filtering when the
    /// popup is shown and filterString is non-empty, otherwise Visible.
    /// </summary>
    public enum State { Hidden, Visible, Filtering };

    [SupportedOSPlatform("windows")]
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        /// <summary>
        /// The non-generic interface view returns the same Popup property, so callers through
        /// either interface get the lazily created placeholder.
        /// </summary>
        IAutoCompletePopup IAutoCompleteManager.Popup => Popup;

        public IAutoCompletePopup<AutoCompleteItem> Popup
        {
            get
            {
                // With no popup injected, a PlaceHolderAutoCompletePopup is created on first
                // access and reused afterwards.
                if (popup == null)
                    popup = new PlaceHolderAutoCompletePopup();
                return popup;
            }
            set
            {
                popup = value;
            }
        }

        readonly IAutoCompleteEditor editor;
        readonly IAutoCompleteSettings settings;
        readonly IDaxFormattingOptions formatOptions;
        readonly AutoCompleteItemGenerator generator;

        Model model;
        /// <summary>
        /// Caret offset captured by DetermineState, or moved by it on a forced show;
        /// StartAutoCompleteAsync copies it to a local before analysis.
        /// </summary>
        int pos;
        IReadOnlyList<IToken> tokens;
        IAutoCompletePopup<AutoCompleteItem> popup;
        CalltipInfo calltipInfo;
        /// <summary>
        /// Start offset of the text that a chosen item replaces; HandleUpdateUI keeps the popup
        /// open only while the caret stays at or after it.
        /// </summary>
        int replaceFrom;
        /// <summary>
        /// Text typed from replaceFrom up to the caret, used to filter items; State treats a
        /// non-empty value as Filtering.
        /// </summary>
        string filterString;

        bool isVisible;
        /// <summary>
        /// Length of text, counted back from the end of the document, that the current name token
        /// runs into past the caret. Measuring from the end keeps the boundary valid while typing
        /// before it; null means no such tail.
        /// </summary>
        int? swallowedTailLength;
        IToken lastNonWsToken;
        IToken prevNonWsToken;
        bool suspendAutoComplete;
        /// <summary>
        /// Set while an analysis is pending so that new requests are dropped until
        /// StartAutoComplete's finally clears it.
        /// </summary>
        bool asyncOpInProgress;
        DaxBaseNode openerNode;
        QueryNode queryNode;
        /// <summary>
        /// Inserted at the caret before analysis when the caret follows an expression opener, so
        /// the analysed text has a token at that point.
        /// </summary>
        const string placeHolder = "156705679";
        bool isCalcItem;
        readonly DaxFunction[] oneColumnDateFunctions;

        /// <summary>
        /// Locked whenever it is read or rebuilt, because analysis may run on another thread.
        /// </summary>
        List<AutoCompleteItem> items = new();

        public DaxAutoCompleteManager(IAutoCompleteEditor editor, IAutoCompleteSettings settings,
            IDaxFormattingOptions formatOptions)
        {
            this.editor = editor;
            this.settings = settings;
            this.formatOptions = formatOptions;
            generator = new AutoCompleteItemGenerator(settings, editor);
            // The functions that return a one-column table of dates, offered where such a table is
            // expected.
            oneColumnDateFunctions =
            [
                DaxFunction.DATESYTD, DaxFunction.DATESQTD, DaxFunction.DATESMTD, DaxFunction.DATESWTD,
                DaxFunction.DATEADD, DaxFunction.DATESBETWEEN, DaxFunction.DATESINPERIOD,
                DaxFunction.SAMEPERIODLASTYEAR, DaxFunction.PARALLELPERIOD,
                DaxFunction.PREVIOUSDAY, DaxFunction.PREVIOUSWEEK, DaxFunction.PREVIOUSMONTH, DaxFunction.PREVIOUSQUARTER, DaxFunction.PREVIOUSYEAR,
                DaxFunction.NEXTDAY, DaxFunction.NEXTWEEK, DaxFunction.NEXTMONTH, DaxFunction.NEXTQUARTER, DaxFunction.NEXTYEAR,
                DaxFunction.FIRSTDATE, DaxFunction.LASTDATE,
                DaxFunction.STARTOFWEEK, DaxFunction.STARTOFMONTH, DaxFunction.STARTOFQUARTER, DaxFunction.STARTOFYEAR,
                DaxFunction.ENDOFWEEK, DaxFunction.ENDOFMONTH, DaxFunction.ENDOFQUARTER, DaxFunction.ENDOFYEAR,
            ];
        }

        public DaxAutoCompleteManager(IAutoCompleteEditor editor, IAutoCompleteSettings settings,
            IDaxFormattingOptions formatOptions, IAutoCompletePopup<AutoCompleteItem> popup)
            : this(editor, settings, formatOptions) {
            // Sets the field directly, so the Popup getter does not substitute a placeholder.
            this.popup = popup;
        }

        public bool HandleKeyDown(KeyEventArgs e)
        {
            var swallow = InternalKeyDown(e);
            // A swallowed key is marked handled and its key press suppressed, so the editor does
            // not also act on it.
            if (swallow)
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
            return swallow;
        }

        private State State
        {
            get
            {
                if (!isVisible)
                    return State.Hidden;
                else if (filterString != "")
                    return State.Filtering;
                else
                    return State.Visible;
            }
        }

        /// <summary>
        /// Example: text length 120 with a tail of 8 gives 112; with no tail int.MaxValue makes
        /// every comparison against it pass.
        /// </summary>
        private int SwallowedTextStart => swallowedTailLength == null ? int.MaxValue : editor.TextLength - (int)swallowedTailLength;

        public void HandleEditorCharAdded(char addedChar)
        {
            if (suspendAutoComplete)
                return;
            if (editor.Model == null)
                return;
            DetermineState(addedChar, false);
        }

        public void HandleUpdateUI(UpdateChange updateChange)
        {
            if (suspendAutoComplete)
                return;
            // The popup survives caret moves that stay between replaceFrom and the smaller of the
            // end of the last non-whitespace token plus one and the swallowed-tail start. Any
            // other move closes it.
            if (editor.Position >= replaceFrom && editor.Position <= Math.Min(lastNonWsToken.StopIndex + 1, SwallowedTextStart))
                return;
            Close();
        }

        private void DetermineState(char addedChar, bool forceShow)
        {
            model = editor.Model;
            pos = editor.Position;
            tokens = editor.Tokens;
            // At the end of the text the lookup yields EOF, so the last real token is used
            // instead.
            var tokenAtPos = DaxParserHelper.GetTokenAtPos(tokens, pos);
            if (tokenAtPos.Type == (int)ETokenType.EOF && tokens.Count > 0)
                tokenAtPos = tokens.Last();
            // No completion inside a comment, or right after a string or an unterminated block
            // comment on the same line.
            if (tokenAtPos.Channel == DaxLexer.COMMENTS)
                return;
            var prevNonWs = DaxParserHelper.GetPrevInclComments(tokenAtPos, tokens);
            if (prevNonWs.Line == tokenAtPos.Line) {
                if (prevNonWs.Type == (int)ETokenType.STRING)
                    return;
                if (prevNonWs.Type == (int)ETokenType.BLOCK_COMMENT && DaxParserHelper.IsIncomplete(prevNonWs))
                    return;
            }

            lastNonWsToken = DaxParserHelper.GetNonWsTokenBefore(tokens, pos);
            // If the caret is inside or directly after the last token, the previous token is the
            // one before it. When whitespace separates them, the last token itself is the one
            // before the word being typed.
            prevNonWsToken = pos <= lastNonWsToken.StopIndex + 1
                ? DaxParserHelper.GetPrev(lastNonWsToken, tokens)
                : lastNonWsToken;
            var tokenAfter = DaxParserHelper.GetNext(lastNonWsToken, tokens);

            // A tail is recorded when a just-typed '[' or quote begins a name token that reaches
            // past the caret, or when SwallowsTextAfterCaret says the token runs into later text.
            // The tail is dropped once the last token ends before it.
            if (addedChar == '[' && lastNonWsToken.Type == (int)ETokenType.BracketedName
                && lastNonWsToken.StartIndex == pos - 1 && lastNonWsToken.StopIndex > pos
                || addedChar == '\'' && lastNonWsToken.Type == (int)ETokenType.NAME_QUOTED
                && lastNonWsToken.StartIndex == pos - 1 && lastNonWsToken.StopIndex > pos
                || swallowedTailLength == null && SwallowsTextAfterCaret(lastNonWsToken))
                swallowedTailLength = editor.TextLength - pos;
            else if (lastNonWsToken.StopIndex < SwallowedTextStart)
                swallowedTailLength = null;

            switch (State)
            {
                case State.Hidden:
                    if (CanAutoCompleteBefore(tokenAfter))
                    {
                        if (addedChar == '\n')
                            return;
                        // Caret inside a bracketed name: filter by the name's text after '['.
                        // Example: "[Amo" at offsets 10–13, caret 14, gives GetTextRange(11, 3) =
                        // "Amo".
                        if (pos <= lastNonWsToken.StopIndex && lastNonWsToken.Type == (int)ETokenType.BracketedName && addedChar != '\n' && addedChar != '\t')
                        {
                            // A preceding table reference such as 'Sales' is included in the
                            // replaced range, so choosing a column replaces 'Sales'[Am as a whole.
                            // The exception is when a COLUMN keyword precedes it.
                            replaceFrom = DaxParserHelper.IsMaybeTableRef(prevNonWsToken) && DaxParserHelper.GetPrev(prevNonWsToken, tokens).Type != (int)ETokenType.COLUMN
                                ? prevNonWsToken.StartIndex
                                : lastNonWsToken.StartIndex;
                            var stopIndex = forceShow && swallowedTailLength == null ? lastNonWsToken.Text : editor.GetTextRange(lastNonWsToken.StartIndex + 1, (forceShow ? SwallowedTextStart : pos) - lastNonWsToken.StartIndex - 1);
                            filterString = stopIndex;
                            StartAutoCompleteAsync(false, lastNonWsToken, forceShow || settings.ShowAutoComplete);
                        }
                        else if (IsAutoCompleteOpener(lastNonWsToken))
                        {
                            if (addedChar == '\n' && pos == editor.GetCurrentLine().Position)
                                return;
                            // By operator precedence, ShowAutoComplete must be on and then any of
                            // these suffices: Immediate mode, AfterWhitespaceOnly with a
                            // whitespace character, or a typed '.' in any mode.
                            var isAutoCompleteTriggerChar = settings.ShowAutoComplete
                                                            && (settings.AutoCompleteMode == DaxAutoCompleteMode.Immediate
                                                                || settings.AutoCompleteMode == DaxAutoCompleteMode.AfterWhitespaceOnly
                                                                && (char.IsWhiteSpace(addedChar))
                                                                || addedChar == '.');
                            replaceFrom = pos;
                            filterString = "";
                            StartAutoCompleteAsync(true, lastNonWsToken, forceShow || isAutoCompleteTriggerChar);
                        }
                        else if (IsSearchToken(lastNonWsToken))
                        {
                            replaceFrom = lastNonWsToken.StartIndex;
                            // A forced show on a partly typed word filters by the whole token,
                            // moving pos to its end without a closing quote, but not past the
                            // swallowed tail.
                            if (forceShow)
                                pos = Math.Min(lastNonWsToken.StopIndex + (IsQuotedRight(lastNonWsToken) ? 0 : 1), SwallowedTextStart);
                            UpdateFilterStringFromToken(replaceFrom, lastNonWsToken);
                            StartAutoCompleteAsync(false, prevNonWsToken, forceShow || settings.ShowAutoComplete);
                        }
                        else if (!IsAutoCompleteOpener(lastNonWsToken) && lastNonWsToken.StopIndex + 1 < pos)
                        {
                            if (addedChar == '\n' && pos == editor.GetCurrentLine().Position) // Don't include line feed
                                return;
                            replaceFrom = pos;
                            filterString = "";
                            StartAutoCompleteAsync(false, prevNonWsToken, forceShow || settings.ShowAutoComplete);
                        }
                        else if (forceShow)
                        {
                            replaceFrom = pos;
                            filterString = "";
                            StartAutoCompleteAsync(false, lastNonWsToken, forceShow);
                        }
                    }
                    break;
                case State.Visible:
                    // A whitespace character after a word that exactly matches an item, compared
                    // case-insensitively, means the word is complete. The list is closed and the
                    // context is evaluated again.
                    if (char.IsWhiteSpace(addedChar))
                    {
                        lock (items)
                        {
                            if (items.Any(i => i.ReplaceText.EqualsI(lastNonWsToken.Text)))
                            {
                                Close();
                                DetermineState(addedChar, false);
                                return;
                            }
                        }
                        // Other whitespace reopens the list at the caret with an empty filter.
                        replaceFrom = pos;
                        ShowAutoCompleteInternal(pos, settings.ShowAutoComplete);
                    }
                    else if (DaxParserHelper.IsLiteral(lastNonWsToken) || DaxParserHelper.IsComment(lastNonWsToken))
                    {
                        Close();
                    }
                    else if (IsSearchToken(lastNonWsToken))
                    {
                        FilterStringUpdate();
                    }
                    else if (forceShow)
                        ShowAutoCompleteInternal(pos, true);
                    else
                        Close();
                    break;
                case State.Filtering:
                    if (char.IsWhiteSpace(addedChar))
                    {
                        lock (items)
                        {
                            if (items.Any(i => i.ReplaceText.EqualsI(lastNonWsToken.Text)))
                            {
                                Close();
                                DetermineState(addedChar, false);
                                return;
                            }
                        }
                    }
                    // Close FilterString on a breaking keyword followed by a space
                    if (replaceFrom == prevNonWsToken.StartIndex && IsBreakingKeyword(prevNonWsToken) && addedChar == ' ')
                    {
                        Close();
                        DetermineState(addedChar, false);
                    }
                    else if (addedChar == '.' && DaxParserHelper.IsOneOf(prevNonWsToken, (int)ETokenType.NAME, (int)ETokenType.IDENTIFIER) 
                        && lastNonWsToken.StartIndex == prevNonWsToken.StopIndex + 1
                        || IsSearchToken(lastNonWsToken))
                        FilterStringUpdate();
                    else
                    {
                        Close();
                        DetermineState(addedChar, false);
                    }
                    break;
            }
        }

        private bool SwallowsTextAfterCaret(IToken token)
        {
            // Only true for a bracketed or quoted name holding the caret past its opening
            // character. An unclosed name runs to later text; a closed bracketed name does too
            // when the text between the caret and its last character contains another '['.
            if ((token.Type == (int)ETokenType.BracketedName || token.Type == (int)ETokenType.NAME_QUOTED)
                && pos > token.StartIndex && pos <= token.StopIndex)
            {
                if (!IsQuotedRight(token))
                    return true;
                if (token.Type != (int)ETokenType.NAME_QUOTED && editor.GetTextRange(pos, token.StopIndex - pos).Contains('['))
                {
                    // Check if previously typed in tokens
                    var name = token.Text;
                    // If another bracketed or quoted-identifier token has the same text, the name
                    // was typed on purpose and is not treated as running into later text.
                    if (tokens.Any(t => t != token && (t.Type == (int)ETokenType.BracketedName || t.Type == (int)ETokenType.QUOTED_IDENTIFIER) && t.Text.EqualsI(name)))
                        return false;
                    // There's no measure or column with that name
                    return model == null || !model.Columns().Any(c => c.Name.EqualsI(name)) && !model.Measures().Any(m => m.Name.EqualsI(name));
                }
            }
            return false;
        }

        /// <summary>
        /// DEFINE, EVALUATE, VAR and RETURN always break a filter; the DDL object keywords do so
        /// only in DDL edit mode.
        /// </summary>
        private bool IsBreakingKeyword(IToken token) => token.Type switch
        {
            (int)ETokenType.DEFINE
            or (int)ETokenType.EVALUATE
            or (int)ETokenType.VAR
            or (int)ETokenType.RETURN => true,
            (int)ETokenType.TABLE or (int)ETokenType.COLUMN or (int)ETokenType.MEASURE or (int)ETokenType.ITEM
            or (int)ETokenType.CALCULATIONGROUP or (int)ETokenType.EXPRESSION
                => editor.Mode == DaxEditMode.DDL,
            _ => false,
        };

        private void UpdateFilterStringFromToken(int replaceFrom, IToken token)
        {
            if (IsSearchToken(token) || token.Type == (int)ETokenType.VAR_DEF)
            {
                // The closing quote is left out and the range is capped at the caret. Example:
                // "[Amo]" at 10–14 with the caret at 13 gives GetTextRange(10, 3) = "[Am".
                var stopIndex = token.StopIndex + (IsQuotedRight(token) ? 0 : 1);
                stopIndex = Math.Min(stopIndex, pos);
                filterString = editor.GetTextRange(replaceFrom, stopIndex - replaceFrom);
            }
            else
                filterString = "";
        }

        public bool IsQuotedRight(IToken token)
        {
            // True only when the token's last character is the closing quote matching its kind: '
            // for quoted names, ] for bracketed names, " for quoted identifiers.
            return (token.Type == (int)ETokenType.NAME_QUOTED && editor.GetCharAt(token.StopIndex) == '\'')
                || (token.Type == (int)ETokenType.BracketedName && editor.GetCharAt(token.StopIndex) == ']')
                || (token.Type == (int)ETokenType.QUOTED_IDENTIFIER && editor.GetCharAt(token.StopIndex) == '"');
        }

        [Localizable(false)]private bool IsSearchToken(IToken token)
        {
            // A number after a minus sign is not filtered on.
            if (token.Type == (int)ETokenType.NUMBER && DaxParserHelper.GetPrev(token, tokens).Type == (int)ETokenType.MINUS)
                return false; // Negative numbers
            // UDF parameter specs are excluded when IsPrevOfType finds UDF_DEF or RPAREN before
            // them.
            if (DaxParserHelper.IsUdfParamSpec(token) && DaxParserHelper.IsPrevOfType(token, tokens, (int)ETokenType.UDF_DEF, (int)ETokenType.RPAREN, out var newToken))
                return false;
            // Text tokens match with the caret inside them or just after them. Keywords and names
            // allow the caret up to StopIndex + 3 (offsets 0–5 for a name at 0–2), as long as no
            // line break lies between token start and caret and it is not a breaking keyword.
            if (pos >= token.StartIndex && pos <= token.StopIndex + 1 && DaxParserHelper.IsText(token)
                || pos >= token.StartIndex && pos <= token.StopIndex + 3 
                    && (DaxParserHelper.IsKeyword(token)
                        || token.Type == (int) ETokenType.NAME
                        || token.Type == (int) ETokenType.FUNCTION_NAME
                        || token.Type == (int) ETokenType.UDF_NAME
                        || token.Type == (int) ETokenType.IDENTIFIER
                       )
                    && !editor.GetTextRange(token.StartIndex, pos - token.StartIndex).Contains("\n")
                    && !IsBreakingKeyword(token))
                return true;
            return false;
        }

        public void HandleDelete(int position, string text)
        {
            // Only a filtering list reacts to deletes: it is either refiltered or closed,
            // depending on the setting.
            pos = editor.Position;
            if (State == State.Filtering)
            {
                if (settings.AutoCompleteHandleDelete)
                {
                    // Retokenizing first lets FilterStringUpdate read tokens that reflect the
                    // deleted text.
                    editor.Tokenize();
                    FilterStringUpdate();
                }
                else
                    Close();
            }
        }

        private void FilterStringUpdate()
        {
            // The token ending at the caret is used, stepping back over one whitespace token.
            var tokenBefore = DaxParserHelper.GetTokenAtPos(editor.Tokens, editor.Position - 1);
            if (DaxParserHelper.IsWhitespace(tokenBefore))
                tokenBefore = DaxParserHelper.GetPrev(tokenBefore, editor.Tokens);
            UpdateFilterStringFromToken(replaceFrom, tokenBefore);
            if (!Popup.Visible)
                ShowAutoCompleteInternal(replaceFrom, settings.ShowAutoComplete);
            // A filter that matches no item closes the list instead of showing it empty.
            lock (items)
                if (!items.Any(i => AutoCompletePopupHelper.FilterItem(i, filterString, settings.AutoCompleteFilterMode)))
                    Close();
                else
                    Popup.FilterItems(filterString);
        }

        private void StartAutoCompleteAsync(bool insertPlaceholderAtCursor, IToken opener, bool showPopup)
        {
            if (asyncOpInProgress)
                return;
            asyncOpInProgress = true;
            var missingParens = new Stack<char>();
            // Tracks brackets still open before the caret. A lone quote token (start equals stop)
            // counts as an open quoted name, and closers pop only when they match the top of the
            // stack.
            foreach (var t in tokens.TakeWhile(t => t.StartIndex < pos))
                if (t.Type == (int) ETokenType.LPAREN)
                    missingParens.Push(')');
                else if (t.Type == (int) ETokenType.LBRAC)
                    missingParens.Push('}');
                else if (t.Type == (int) ETokenType.NAME_QUOTED && t.StartIndex == t.StopIndex)
                    missingParens.Push('\'');
                else if (t.Type == (int) ETokenType.RPAREN && missingParens.Count > 0 && missingParens.Peek() == ')')
                    missingParens.Pop();
                else if (t.Type == (int) ETokenType.RBRAC && missingParens.Count > 0 && missingParens.Peek() == '}')
                    missingParens.Pop();
            // Stack.ToArray yields innermost first, so "FILTER({1, (" becomes "FILTER({1, ()}" and
            // parses as closed.
            var dax = editor.GetTextRange(0, pos) 
                + (insertPlaceholderAtCursor ? placeHolder :"") 
                + new string(missingParens.ToArray());
            var position = pos;

            // Inside CALCULATE's first argument, the calltip of the enclosing function call is
            // used instead. The opener moves to the non-whitespace token found from the index
            // before it, unless it is among the first two tokens.
            calltipInfo = editor.GetParameterCalltipInfo();
            if (calltipInfo != null 
                && calltipInfo.FunctionToken == DaxFunction.CALCULATE
                && calltipInfo.CurrentParamIndex == 0)
            {
                calltipInfo = editor.GetParameterCalltipInfo(calltipInfo.FunctionTokenPosition);
                opener = opener.TokenIndex <= 1
                    ? opener
                    : DaxParserHelper.GetPrevNonWhitespace(tokens, opener.TokenIndex - 1);
            }

            // When async, StartAutoComplete analyses on a pool thread and hands the rest, which
            // reads and changes the fields that typing rewrites, to the UI thread.
            if (settings.AsyncAutoCompleteParsing)
                Task.Run(() => StartAutoComplete(dax, opener, position, showPopup));
            else
                StartAutoComplete(dax, opener, position, showPopup);
        }

        private void StartAutoComplete(string dax, IToken opener, int position, bool showPopup)
        {
            try
            {
                // With showPopup false nothing is analysed, and only the in-progress flag is
                // reset.
                if (showPopup)
                {
                    var semanticAnalysis = editor.GetSemanticAnalysis(dax);
                    editor.Invoke(new Action(() =>
                    {
                        // Set only now, so typing during an async analysis still finds State
                        // Hidden and sets the replace range and filter that the items are shown
                        // with.
                        isVisible = showPopup;
                        // For a variable definition or a non-opener token, the node under the
                        // token's end is used. After an opener, the node under the caret is used
                        // instead.
                        var nodePosition = opener.Type == (int)ETokenType.VAR_DEF || !IsAutoCompleteOpener(opener)
                            ? opener.StopIndex
                            : position;
                        var node = semanticAnalysis.SemanticTree.GetNodeAtPos(nodePosition);
                        openerNode = semanticAnalysis.SemanticTree.GetNodeAtPos(opener.StopIndex);
                        if (SetOuterContextCallback != null)
                            SetOuterContextCallback(node.And(n => { while (n.Parent != null && !(n.Parent is UnknownNode)) n = n.Parent; return n; }));

                        // Measure selection is allowed when the edited object's property is one of
                        // these seven, or when the caret node lies under a calc item, an
                        // expression property or a measure's expression.
                        isCalcItem =
                            editor.Object.And(k => k.DaxProperty == DaxProperty.DefaultMeasure) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.MemberProperty) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.CalculatedColumnExpression) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.CalculatedTableExpression) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.UnderlyingObject) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.BaseItem) ||
                            editor.Object.And(k => k.DaxProperty == DaxProperty.FilterExpression) ||
                            node.HasAncestor(CanChildrenUseMeasureSelection);

                        // When the caret sits on a resolved variable reference and the replace
                        // range starts at or before its end, completion restarts at the caret with
                        // an empty filter.
                        if (node is VariableRefNode varRefNode && varRefNode.Variable != null
                            && replaceFrom <= varRefNode.ToChar)
                        {
                            replaceFrom = position;
                            filterString = "";
                        }

                        lock (items)
                        {
                            queryNode = editor.Mode == DaxEditMode.Query ? semanticAnalysis.SemanticTree as QueryNode : null;
                            DetermineItemsAndShow(node, opener, position, showPopup);
                        }
                    }));
                }
            }
            finally
            {
                // Runs even if analysis throws, so later requests are not blocked for good.
                asyncOpInProgress = false;
            }
        }

        private static bool CanChildrenUseMeasureSelection(DaxBaseNode node) =>
            node is DdlCalcItemNode || node is DdlObjectPropertyNode { PropertyToken: (int)ETokenType.ExpressionLit }
            || (node.Parent as DdlObjectNode).And(o => o.ObjectType == ObjectType.Measure && o.Expression == node);        

        public Action<DaxBaseNode> SetOuterContextCallback { get; set; }

        private bool CanAutoCompleteBefore(IToken token)
        {
            // Completion is allowed before the end of text or an operator. It is refused only when
            // the next token is EXPRESSION or EVALUATE starting at or before the caret.
            if (token.Type == (int)ETokenType.EOF || DaxParserHelper.IsOperator(token))
                return true;
            if ((token.Type == (int)ETokenType.EXPRESSION || token.Type == (int)ETokenType.EVALUATE) && token.StartIndex <= pos)
                return false;
            return true;
        }

        private bool IsAutoCompleteOpener(IToken token) => token.IsExpressionOpener(tokens, pos);

        /// <summary>
        /// Both scan the non-ignored tokens, split at replaceFrom: HasAfter looks at those starting
        /// at or after it and HasBefore at those before it.
        /// </summary>
        private bool HasAfter(Func<IToken, bool> criteria)
            => tokens.Where(t => !t.IsIgnored()).SkipWhile(t => t.StartIndex < replaceFrom).Any(criteria);

        private bool HasBefore(Func<IToken, bool> criteria)
            => tokens.Where(t => !t.IsIgnored()).TakeWhile(t => t.StartIndex < replaceFrom).Any(criteria);

        public void ShowAutoComplete()
        {
            // A forced show passes 'a' as a neutral non-whitespace character, so no newline,
            // bracket, quote, dot or whitespace rule fires.
            DetermineState('a', true);
        }
    }
}
