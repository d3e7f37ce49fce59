/*
 * Runs DAX auto-completion for an editor: typed characters, deletions and caret moves come in
 * through the public handlers, and DetermineState reads the editor's tokens and caret to open,
 * filter or close the popup and to set the range that will be replaced. Opening builds the DAX
 * text up to the caret, closes any open brackets (adding a placeholder literal after an opener),
 * and asks the editor for a semantic analysis. The rest of the work runs through editor.Invoke: it
 * finds the syntax node at the caret, works out which parameter types are expected, and fills the
 * shared items list with tables, columns, measures, variables, functions and keywords. Complete
 * writes the chosen item over the range from replaceFrom, places the caret or selection, and
 * updates the session usage maps. The fields pos, tokens, replaceFrom, filterString and isVisible
 * are shared state that each entry point rewrites, and State is derived from isVisible and
 * filterString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Antlr4.Runtime;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Features.Calltips;
using SydeLor.PopupControl;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;

namespace SydeLor.Features.AutoComplete
{
    public partial class AutoCompleteManager : IAutoCompleteManager
    {
        private readonly IAutoCompleteEditor editor;
        private readonly IAutoCompleteSettings settings;
        private readonly IDaxFormattingOptions formatOptions;

        /// <summary>
        /// Read again from the editor on every DetermineState call, so items always reflect the
        /// editor's current model.
        /// </summary>
        private Model model;
        /// <summary>
        /// Snapshot of the editor's token list, taken in DetermineState; HandleDelete and
        /// FilterStringUpdate read editor.Tokens directly instead.
        /// </summary>
        private IReadOnlyList<IToken> tokens = new List<IToken>();
        /// <summary>
        /// Caret offset captured in DetermineState; the forced search-token path may move it to the
        /// end of the word under the caret.
        /// </summary>
        private int pos;
        /// <summary>
        /// Text between replaceFrom and the caret that the popup filters on; empty means State is
        /// Visible rather than Filtering.
        /// </summary>
        private string filterString = "";
        /// <summary>
        /// Starts as the NotFoundToken sentinel rather than null, so members such as StopIndex can
        /// be read before the first DetermineState call.
        /// </summary>
        private IToken lastNonWsToken = DaxParserHelper.NotFoundToken.Instance;
        /// <summary>
        /// Token before the word being typed, or lastNonWsToken itself when whitespace separates
        /// that token from the caret.
        /// </summary>
        private IToken prevNonWsToken = DaxParserHelper.NotFoundToken.Instance;
        private IAutoCompletePopup popup;
        /// <summary>
        /// Candidate list rebuilt by DetermineItemsAndShow; the list object is also the lock that
        /// guards reads while items are built or filtered.
        /// </summary>
        private List<AutoCompleteItem> items = new List<AutoCompleteItem>();
        /// <summary>
        /// Parameter call tip taken at the start of each completion run and cleared by Close; it is
        /// passed around to work out expected parameter types.
        /// </summary>
        private CalltipInfo calltipInfo;
        /// <summary>
        /// Document offset where replacement starts on completion; HandleUpdateUI keeps the popup
        /// open only while the caret stays between it and the end of lastNonWsToken; Complete sets
        /// it to -1.
        /// </summary>
        private int replaceFrom;
        private bool isVisible;
        /// <summary>
        /// Set while Complete inserts text, so the char-added and update-UI events raised by that
        /// insertion do not reopen or close the popup.
        /// </summary>
        private bool suspendAutoComplete;
        /// <summary>
        /// Blocks a second StartAutoCompleteAsync while an analysis is pending;
        /// ShowAutoCompleteInternal also uses it to avoid closing an empty popup during that time.
        /// </summary>
        private bool asyncOpInProgress;
        /// <summary>
        /// Set only in Query mode; adds query-scoped tables, columns and measures to the model
        /// objects offered.
        /// </summary>
        private QueryNode queryNode;

        /// <summary>
        /// Appended at the caret when completion opens after a separator, so the parser sees an
        /// expression there; IsPlaceholder later recognises the literal node it produces.
        /// </summary>
        private const string placeHolder = "156705679";
        /// <summary>
        /// Static, so it is shared by every manager in the process; counts how often each display
        /// text was completed, case-insensitively, and is written only when PreselectFromPastUsage
        /// is on.
        /// </summary>
        internal static Dictionary<string, int> sessionItemScoreMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps a non-empty filter string to the display text last completed for it, also
        /// case-insensitively.
        /// </summary>
        internal static Dictionary<string, string> sessionSearchItemMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal AutoCompleteManager(
            IAutoCompleteEditor editor,
            IAutoCompleteSettings settings,
            IDaxFormattingOptions formatOptions)
        {
            this.editor = editor;
            this.settings = settings;
            this.formatOptions = formatOptions;
        }

        /// <summary>
        /// Lets a caller supply the popup; otherwise the Popup getter creates one on first use.
        /// </summary>
        internal AutoCompleteManager(
            IAutoCompleteEditor editor,
            IAutoCompleteSettings settings,
            IDaxFormattingOptions formatOptions,
            IAutoCompletePopup popup) : this(editor, settings, formatOptions)
        {
            this.popup = popup;
        }

        /// <summary>
        /// When the popup consumed the key, marking it handled and suppressing the key press stops
        /// the editor from acting on it as well, for example inserting a line break on Return.
        /// </summary>
        public void HandleEditorKeyDown(object sender, KeyEventArgs e)
        {
            if (InternalKeyDown(e))
            {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Created lazily from the editor, so code that only reads Visible or calls Hide still
        /// causes the popup to be built on first access.
        /// </summary>
        public IAutoCompletePopup Popup
        {
            get
            {
                if (popup == null)
                    popup = new AutoCompletePopup(editor as Daxscilla);
                return popup;
            }
            set => popup = value;
        }

        /// <summary>
        /// Bit flags used to filter variables and functions by result type; combined members are
        /// unions, for example DateOrNumeric is 1 | 4 = 5, so HasFlag(Date) is true for it.
        /// </summary>
        [Flags]
        private enum ResultType
        {
            Numeric = 1,
            String = 2,
            Date = 4,
            Table = 8,
            DateOrNumeric = Numeric | Date,
            AnyScalar = Numeric | String | Date,
            Any = Numeric | String | Date | Table
        }

        /// <summary>
        /// Derived on every read: Hidden when isVisible is false, Visible when shown with an empty
        /// filter, Filtering when shown with filter text.
        /// </summary>
        private State State
        {
            get
            {
                if (isVisible)
                {
                    if (filterString != "")
                        return State.Filtering;
                    return State.Visible;
                }

                return State.Hidden;
            }
        }

        /// <summary>
        /// Entry point for each typed character; ignored while Complete is inserting text.
        /// </summary>
        public void HandleEditorCharAdded(char addedChar)
        {
            if (suspendAutoComplete)
                return;

            DetermineState(addedChar, false);
        }

        /// <summary>
        /// Keeps the popup only while the caret lies from replaceFrom up to one past the last
        /// token; for example, with replaceFrom 10 and a token ending at 14, positions 10 through
        /// 15 keep it open and any other position closes it.
        /// </summary>
        public void HandleUpdateUI(UpdateChange updateChange)
        {
            if (suspendAutoComplete)
                return;

            if (editor.Position >= replaceFrom && editor.Position <= lastNonWsToken.StopIndex + 1)
                return;

            Close();
        }

        /// <summary>
        /// Decides on one change whether to open, filter or close, based on State and the tokens
        /// around the caret; forceShow comes from an explicit request and overrides the
        /// ShowAutoComplete setting.
        /// </summary>
        private void DetermineState(char addedChar, bool forceShow)
        {
            Log($"DetermineState. addedChar={addedChar}, forceShow={forceShow}, orgState={State}");

            // These snapshots must be refreshed before any token lookup below, because the text
            // changed since the last call.
            model = editor.Model;
            pos = editor.Position;
            tokens = editor.Tokens;

            var posToken = DaxParserHelper.GetTokenAtPos(tokens, pos);
            if (posToken.Channel == 2) // inside a comment -> short circuit
            {
                return;
            }

            // do not trigger autocomplete if you activate AC in -- text -->
            var prevToken = DaxParserHelper.GetPrevInclComments(posToken, tokens);
            if (prevToken.Line == posToken.Line &&
                (prevToken.Type == DaxLexer.LINE_COMMENT || prevToken.Type == DaxLexer.DASHDASHGT))
            {
                return;
            }

            // For "SUM( |" with the caret after the space, both tokens are "(" since the caret is
            // past its end; for "SUM(Sa|" lastNonWsToken is "Sa" and prevNonWsToken is "(".
            lastNonWsToken = DaxParserHelper.GetNonWsTokenBefore(tokens, pos);
            if (pos > lastNonWsToken.StopIndex + 1)
                prevNonWsToken = lastNonWsToken;
            else
                prevNonWsToken = DaxParserHelper.GetPrev(lastNonWsToken, tokens);

            // Used only to stop the popup opening right in front of an EVALUATE or VAR keyword.
            var nextNonWsToken = DaxParserHelper.GetNext(lastNonWsToken, tokens);

            switch (State)
            {
                // The branches are tried in order, and the first match sets replaceFrom and
                // filterString before starting an analysis.
                case State.Hidden:
                    if (!CanAutoCompleteBefore(nextNonWsToken) || addedChar == '\n')
                    {
                        return;
                    }

                    // Typing inside a bracketed Name token; when the token before it may be a
                    // table reference not preceded by MEASURE, replacement starts at the table, so
                    // a partly typed "Sales[Am" is replaced as a whole.
                    if (pos <= lastNonWsToken.StopIndex && lastNonWsToken.Type == DaxLexer.Name
                        && addedChar != '\n' && addedChar != '\t') // process only when we have typed a letter (autoupdated later by FilterStringUpdate)
                    {
                        replaceFrom = DaxParserHelper.IsMaybeTableRef(prevNonWsToken)
                            && DaxParserHelper.GetPrev(prevNonWsToken, tokens).Type != DaxLexer.MEASURE
                            ? prevNonWsToken.StartIndex // case when prevNonWsToken is a table name
                            : lastNonWsToken.StartIndex; // this is the default case

                        // The whole Name text becomes the filter, including the opening bracket.
                        filterString = lastNonWsToken.Text;
                        StartAutoCompleteAsync(false, lastNonWsToken, forceShow || settings.ShowAutoComplete);
                    }
                    else if (IsAutoCompleteOpener(lastNonWsToken))
                    {
                        if (addedChar == '\n' && pos == editor.GetCurrentLine().Position)
                        {
                            // special case: new line at the start of auto completion -> removed
                            return;
                        }

                        // After an opener nothing has been typed yet, so replacement starts at the
                        // caret and the placeholder is inserted (first argument true) to give the
                        // parser an expression.
                        replaceFrom = pos;
                        filterString = "";
                        // In Open mode any opener shows the popup; otherwise only a typed
                        // whitespace or dot does.
                        StartAutoCompleteAsync(true, lastNonWsToken, forceShow || settings.ShowAutoComplete && (
                            settings.AutoCompleteMode == AutoCompleteMode.Open ||
                            (char.IsWhiteSpace(addedChar) || addedChar == '.'))); // also trigger autocomplete when we signal table.column following
                    }
                    else if (IsSearchToken(lastNonWsToken))
                    {
                        // special case: we are in the middle of the word when we start autocomplete -> including char to the right
                        replaceFrom = lastNonWsToken.StartIndex;
                        // An explicit request moves the caret to the end of the word so that
                        // characters to its right join the filter; with a closing quote, pos stops
                        // on that quote, for example a quoted identifier spanning 5 to 11 gives
                        // pos 11, while an unquoted word spanning 5 to 9 gives pos 10.
                        if (forceShow)
                        {
                            pos = lastNonWsToken.StopIndex + (IsQuotedRight(lastNonWsToken) ? 0 : 1);
                        }
                        UpdateFilterStringFromToken(replaceFrom, lastNonWsToken);
                        // The word itself is the filter, so the token before it is passed as the
                        // opener that decides what to offer.
                        StartAutoCompleteAsync(false, prevNonWsToken, forceShow || settings.ShowAutoComplete);
                    }
                    else if (!IsAutoCompleteOpener(lastNonWsToken) && (lastNonWsToken.StopIndex + 1) < pos)
                    {
                        if (addedChar == '\n' && pos == editor.GetCurrentLine().Position)
                        {
                            // special case: new line at the start of auto completion -> removed
                            return;
                        }

                        // Whitespace after a finished non-opener token starts an empty completion
                        // at the caret, without a placeholder.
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
                    break;
                case State.Visible:
                    {
                        // A space after a word that exactly matches an item ends that word;
                        // closing and re-running as Hidden lets the next context be judged, and
                        // the recursion ends because Close sets isVisible to false.
                        if (char.IsWhiteSpace(addedChar) && !DaxParserHelper.IsKeyword(lastNonWsToken))
                        {
                            lock (items)
                            {
                                if (items.Any(i => DaxObjectNameComparison.EqualsI(i.ReplaceText, lastNonWsToken.Text)))
                                {
                                    Close();
                                    DetermineState(addedChar, false);
                                }
                                else
                                {
                                    // Otherwise the popup stays open and the replace range moves
                                    // to the caret after the whitespace.
                                    replaceFrom = pos;
                                    ShowAutoCompleteInternal(pos, settings.ShowAutoComplete);
                                }
                            }
                        }
                        else
                        {
                            // Completion is never offered inside literals or comments, so the
                            // popup closes without re-evaluation.
                            if (DaxParserHelper.IsLiteral(lastNonWsToken) || DaxParserHelper.IsComment(lastNonWsToken))
                            {
                                Close();
                                return;
                            }
                            else if (IsSearchToken(lastNonWsToken))
                            {
                                FilterStringUpdate(); // initial filtering
                            }
                            else if (forceShow)
                            {
                                ShowAutoCompleteInternal(pos, true);
                            }
                            else
                            {
                                Close();

                                return;
                            }

                        }
                        break;
                    }
                case State.Filtering:
                    {
                        // Same exact-match check as in Visible; break leaves the switch and skips
                        // the filter update.
                        if (char.IsWhiteSpace(addedChar) && !DaxParserHelper.IsKeyword(lastNonWsToken))
                        {
                            lock (items)
                            {
                                if (items.Any(i => DaxObjectNameComparison.EqualsI(i.ReplaceText, lastNonWsToken.Text)))
                                {
                                    Close();
                                    DetermineState(addedChar, false);
                                    break;
                                }
                            }
                        }

                        // The filter was a breaking keyword such as VAR that is now followed by a
                        // space, so the keyword is finished and the context is judged again from
                        // Hidden.
                        if (replaceFrom == prevNonWsToken.StartIndex
                            && IsBreakingKeyword(prevNonWsToken)
                            && addedChar == ' ')
                        {
                            Close();
                            DetermineState(addedChar, false);
                            return;
                        }

                        // Any other token that cannot be searched also ends filtering and restarts
                        // the evaluation.
                        if (IsSearchToken(lastNonWsToken))
                        {
                            FilterStringUpdate();
                        }
                        else
                        {
                            Close();
                            DetermineState(addedChar, false);

                            return;
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Keywords after which a word is treated as finished; NOT, RETURN, VAR and IN always
        /// count, while the object keywords count only in DDL mode.
        /// </summary>
        private bool IsBreakingKeyword(IToken token)
        {
            switch (token.Type)
            {
                case DaxLexer.NOT:
                case DaxLexer.RETURN:
                case DaxLexer.VAR:
                case DaxLexer.IN:
                    return true;
                case DaxLexer.MEASURE: /* fall-through */
                case DaxLexer.COLUMN: /* fall-through */
                case DaxLexer.TABLE: /* fall-through */
                case DaxLexer.EVALUATE: /* fall-through */
                    return editor.Mode == DaxEditMode.DDL;
                default: return false;
            }
        }

        /// <summary>
        /// Takes the text from replaceFrom through the token end, dropping a closing delimiter; for
        /// replaceFrom 20 and StopIndex 24 that is five characters (20 to 24), or four when
        /// position 24 holds the closing quote or bracket.
        /// </summary>
        private void UpdateFilterStringFromToken(int replaceFrom, IToken token)
        {
            if (IsSearchToken(token))
            {
                // when IsQuotedRight we stop at the token length
                filterString = editor.GetTextRange(replaceFrom, token.StopIndex - replaceFrom + (IsQuotedRight(token) ? 0 : 1));
            }
            else
            {
                filterString = "";
            }
        }

        /// <summary>
        /// True when the token's last character is its closing delimiter: a quote for a quoted
        /// identifier, a bracket for a Name, a double quote for a string literal.
        /// </summary>
        public bool IsQuotedRight(IToken token)
        {
            return (token.Type == DaxLexer.QuotedIdentifier && editor.GetCharAt(token.StopIndex) == '\'') ||
                (token.Type == DaxLexer.Name && editor.GetCharAt(token.StopIndex) == ']') ||
                (token.Type == DaxLexer.STRING_LITERAL && editor.GetCharAt(token.StopIndex) == '"');
        }

        /// <summary>
        /// True when the caret lies inside or right after a text token; otherwise allows up to
        /// three characters past the end of a keyword, an identifier, an unterminated token or a
        /// function token, provided no line break lies between the token start and the caret and
        /// the token is not a breaking keyword.
        /// </summary>
        private bool IsSearchToken(IToken token)
        {
            if (token.Type == DaxLexer.BY && DaxParserHelper.GetPrev(token, tokens).Type == DaxLexer.ORDER)
            {
                // ORDER BY is complete -> nothing to search
                return false;
            }

            // The first test fails when the caret is before the token, more than one past its end,
            // or the token is not text; only those cases reach the looser keyword check.
            if (pos < token.StartIndex || pos > token.StopIndex + 1 || !DaxParserHelper.IsText(token))
            {
                if (pos >= token.StartIndex && pos <= token.StopIndex + 3)
                {
                    if (
                        // we have to check whether we are at the end of a keyword (otherwise we can not type keywords)
                        DaxParserHelper.IsKeyword(token) ||
                        token.Type == DaxLexer.UnquotedIdentifier ||
                        token.Type == DaxLexer.UnterminatedQuotedIdentifier ||
                        token.Type == DaxLexer.UnterminatedName ||
                        (token.Type >= DaxLexer.ABS && token.Type <= DaxLexer.YIELD)
                        )
                    {
                        // we assume here that a word has to stay in the same line when we type
                        if (!editor.GetTextRange(token.StartIndex, pos - token.StartIndex).Contains("\n"))
                        {
                            return !IsBreakingKeyword(token);
                        }
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Deletions affect only an active filter; otherwise they are ignored, and the position and
        /// text parameters are not read.
        /// </summary>
        public void HandleDelete(int position, string text)
        {
            pos = editor.Position;

            if (State == State.Filtering)
            {
                // do filter update
                if (settings.AutoCompleteHandleDelete)
                {
                    // Re-tokenizing first lets FilterStringUpdate, which reads editor.Tokens, see
                    // tokens that match the text after the deletion.
                    editor.Tokenize();
                    FilterStringUpdate();
                }
                else
                {
                    Close();
                }
            }
        }

        /// <summary>
        /// Recomputes the filter from the character just before the caret, stepping back over
        /// whitespace, then opens the popup if needed and closes it when no item passes the filter.
        /// </summary>
        private void FilterStringUpdate()
        {
            var posToken = DaxParserHelper.GetTokenAtPos(editor.Tokens, editor.Position - 1);
            if (DaxParserHelper.IsWhitespace(posToken))
            {
                posToken = DaxParserHelper.GetPrev(posToken, editor.Tokens);
            }
            UpdateFilterStringFromToken(replaceFrom, posToken);
            Log("FilterStringUpdate. filterString=" + filterString);

            // update items from UI thread
            if (!Popup.Visible)
            {
                // Shows the current items at replaceFrom first, so that FilterItems below acts on
                // a visible popup.
                ShowAutoCompleteInternal(replaceFrom, settings.ShowAutoComplete);
            }

            // Items may still be rebuilt by the Invoke callback, so they are read under the same
            // lock.
            lock (items)
            {
                if (!items.Any(i => AutoCompletePopupHelper.FilterItem(i, filterString, settings.AutoCompleteFilterMode)))
                {
                    Close();
                    return;
                }

                Popup.FilterItems(filterString);
            }
        }

        /// <summary>
        /// Prepares one parse of the text before the caret; a call made while an earlier one is
        /// pending returns at once and is dropped.
        /// </summary>
        private void StartAutoCompleteAsync(bool insertPlaceholderAtCursor, IToken opener, bool showPopup)
        {
            Log($"ShowAutoCompleteAsync. InsertPlaceholderAtCursor={insertPlaceholderAtCursor}, opener={opener.Text}, showPopup={showPopup}");

            if (asyncOpInProgress)
                return;

            asyncOpInProgress = true;

            // Tracks unclosed brackets before the caret so that closers can be appended and the
            // text parses.
            var brackets = new Stack<char>();
            foreach (var token in tokens.TakeWhile(t => t.StartIndex < pos))
            {
                if (token.Type == DaxLexer.LEFT_PAREN)
                {
                    brackets.Push(')');
                }
                else if (token.Type == DaxLexer.LEFT_BRACE)
                {
                    brackets.Push('}');
                }
                else if (token.Type == DaxLexer.QuotedIdentifier && token.StartIndex == token.StopIndex)
                {
                    // A QuotedIdentifier token one character long is a single unmatched quote, so
                    // a closing quote is pushed.
                    brackets.Push('\'');
                }
                else if (token.Type == DaxLexer.RIGHT_PAREN && brackets.Count > 0 && brackets.Peek() == ')')
                {
                    brackets.Pop();
                }
                else if (token.Type == DaxLexer.RIGHT_BRACE && brackets.Count > 0 && brackets.Peek() == '}')
                {
                    brackets.Pop();
                }
            }

            // Stack.ToArray lists the most recent push first, so the innermost closers come first;
            // for "CALCULATE(SUM(" with a placeholder this gives "CALCULATE(SUM(" + placeHolder +
            // "))", and for "{ (" the suffix is ")}".
            var dax = editor.GetTextRange(0, pos) + (insertPlaceholderAtCursor
                    ? placeHolder
                    : "")
                + new string(brackets.ToArray());

            // Copied because the lambda below may run after pos has been rewritten by later
            // typing.
            int position = pos;

            // Captured now, before any worker thread, because parameter types are taken from it
            // when items are built.
            calltipInfo = editor.GetParameterCalltipInfo();
            if (settings.AsyncAutoCompleteParsing)
            {
                // Parsing may run on a worker thread. The rest of StartAutoComplete, which reads
                // and changes the fields that typing rewrites, runs on the UI thread through Invoke.
                System.Threading.Tasks.Task.Run(() => StartAutoComplete(dax, opener, position, showPopup));
            }
            else
            {
                StartAutoComplete(dax, opener, position, showPopup);
            }
        }

        /// <summary>
        /// When showPopup is false no analysis runs and the call only clears the in-progress flag;
        /// the finally block also clears it when the analysis throws.
        /// </summary>
        private void StartAutoComplete(string dax, IToken opener, int position, bool showPopup)
        {
            try
            {
                if (showPopup)
                {
                    var res = editor.GetSemanticAnalysis(dax);
                    editor.Invoke(new Action(() =>
                    {
                        // isVisible is set only once the analysis is done, so typing during an
                        // async analysis still finds State Hidden and sets the replace range and
                        // filter. State then reports Visible or Filtering while items are built.
                        isVisible = showPopup;

                        // start of the autocomplete
                        int tokenPos = opener.Type == DaxLexer.Dot || !IsAutoCompleteOpener(opener) ? opener.StopIndex : position;

                        var n = res.SemanticTree.GetNodeAtPos(tokenPos);
                        if (n is VariableRefNode v && v.Variable != null && replaceFrom <= v.ToChar)
                        {
                            // special case: references to variable names in var declarations
                            replaceFrom = position;
                            filterString = "";
                        }

                        lock (items)
                        {
                            // Must be set before DetermineItemsAndShow, because the table, column
                            // and measure helpers read queryNode to add query-scoped objects.
                            queryNode = editor.Mode == DaxEditMode.Query ? res.SemanticTree as QueryNode : null;
                            DetermineItemsAndShow(n, opener, position, showPopup);
                        }
                    }));
                }
            }
            finally
            {
                asyncOpInProgress = false;
            }
        }

        /// <summary>
        /// Judges the token after the caret; everything is allowed except EVALUATE or VAR starting
        /// at or before the caret, so typing right in front of such a keyword opens nothing, for
        /// example a caret at 10 with VAR starting at 10.
        /// </summary>
        private bool CanAutoCompleteBefore(IToken token)
        {
            if (token.Type == IntStreamConstants.Eof ||
                DaxParserHelper.IsOperator(token))
            {
                return true;
            }

            switch (token.Type)
            {
                case DaxLexer.EVALUATE:
                case DaxLexer.VAR:
                    return token.StartIndex > pos;
            }

            return true;
        }

        /// <summary>
        /// Openers end a context in which a new item can start; object and statement keywords count
        /// only when the caret is at least two characters past their end, for example RETURN
        /// spanning 20 to 25 opens at position 27 but not at 26.
        /// </summary>
        private bool IsAutoCompleteOpener(IToken token)
        {
            if (token.Type == IntStreamConstants.Eof ||
                DaxParserHelper.IsOperator(token))
            {
                return true;
            }

            switch (token.Type)
            {
                case DaxLexer.LEFT_BRACE: return true;
                case DaxLexer.LEFT_PAREN: return true;
                case DaxLexer.COMMA: return true;
                case DaxLexer.Name: return true;
                case DaxLexer.MEASURE:
                case DaxLexer.COLUMN:
                case DaxLexer.TABLE:
                case DaxLexer.DEFINE:
                case DaxLexer.EVALUATE:
                case DaxLexer.RETURN:
                    return token.StopIndex + 1 < pos; // for the autocomplete to open we need to ask it to explicitly to open
                case DaxLexer.BY:
                    // BY opens only as part of ORDER BY.
                    return DaxParserHelper.GetPrev(token, tokens).Type == DaxLexer.ORDER;
                case DaxLexer.CALCULATIONGROUP:
                case DaxLexer.CALCULATIONITEM:
                case DaxLexer.ORDER:
                case DaxLexer.ASC:
                case DaxLexer.DESC:
                case DaxLexer.UnquotedIdentifier:
                case DaxLexer.RIGHT_BRACE:
                case DaxLexer.RIGHT_PAREN:
                    // These listed types fall through to false like every type not listed.
                    break;
                case DaxLexer.Dot: return true;
            }

            return false;
        }

        /// <summary>
        /// Tests the non-ignored tokens starting at or after replaceFrom.
        /// </summary>
        private bool HasAfter(Func<IToken, bool> criteria)
        {
            return tokens.Where(t => !DaxParserHelper.IsIgnored(t)).SkipWhile(t => t.StartIndex < replaceFrom).Any(criteria);
        }

        /// <summary>
        /// Tests the non-ignored tokens starting before replaceFrom, so HasBefore(t =&gt; true)
        /// reports whether anything precedes the replace range.
        /// </summary>
        private bool HasBefore(Func<IToken, bool> criteria)
        {
            return tokens.Where(t => !DaxParserHelper.IsIgnored(t)).TakeWhile(t => t.StartIndex < replaceFrom).Any(criteria);
        }

        /// <summary>
        /// An explicit request; 'a' stands for a typed letter so that the newline and tab guards in
        /// DetermineState never stop it.
        /// </summary>
        public void ShowAutoComplete()
        {
            Log("ShowAutoComplete()");

            DetermineState('a', true);
        }

        /// <summary>
        /// ORs together the types of the current parameter across every syntax alternative, so
        /// alternatives mapping to Table and to ColumnRef give Table | ColumnRef.
        /// </summary>
        private ParamType DetermineExpectedParamTypesFromCalltip(CalltipInfo calltip)
        {
            if (calltip.Parameter == null || calltip.ParameterIndex < 0)
                return ParamType.Empty; // not a parameter -> no special context

            ParamType result = ParamType.Empty;
            foreach (var syntaxAlternative in calltip.SyntaxAlternatives)
            {
                // Looks up by function name and parameter name, preferring the alternative's own
                // parameter name and falling back to the call tip's.
                if (!DaxMetadata.ParameterNameToTypeMap.
                    TryGetValue((calltip.Function.Name, syntaxAlternative.Parameter?.Name ?? calltip.Parameter.Name), out var pt))
                {
                    // A function and parameter pair missing from the metadata map throws instead
                    // of being skipped.
                    throw new NotImplementedException($"Unknown parameter '{syntaxAlternative.Parameter.Name}' on function '{calltip.Function.Name}'");
                }

                result |= pt;
            }

            return result;
        }

        /// <summary>
        /// Type expected for a whole top-level expression: table or scalar per the edited object, a
        /// table in Query mode, and anything in other modes.
        /// </summary>
        private ParamType ExpressionType()
        {
            switch (editor.Mode)
            {
                case DaxEditMode.Object:
                    return editor.Object?.ExpectsTable == true
                        ? ParamType.Table
                        : ParamType.AnyScalar;
                case DaxEditMode.Query: return ParamType.Table;
            }

            return ParamType.Anything;
        }

        /// <summary>
        /// Checks run in order and the first match wins: a query with no opener gives ORDER BY
        /// keywords, IN gives a table, statement starts depend on context, EQ after VAR or TABLE
        /// names gives its own type, comparisons give scalars, and argument separators use the call
        /// tip.
        /// </summary>
        private ParamType DetermineExpectedParamTypes(DaxBaseNode node, IToken openerToken, CalltipInfo calltip = null)
        {
            if (node is QueryNode && (!IsAutoCompleteOpener(openerToken) || openerToken.Type == DaxLexer.Name) && calltip == null)
                return ParamType.OrderBy;

            if (openerToken.Type == DaxLexer.IN)
            {
                return ParamType.Table;
            }

            if (DaxParserHelper.IsOneOf(openerToken, new[] { IntStreamConstants.Eof, DaxLexer.RETURN, DaxLexer.EVALUATE }))
            {
                // Without a call tip at a statement start, RETURN is resolved from the block it
                // closes; other cases use ExpressionType.
                if (calltip == null)
                {
                    // RETURN within a table constructor expects a scalar
                    if (openerToken.Type == DaxLexer.RETURN && node.HasAncestor<TableConstructorNode>())
                    {
                        return ParamType.AnyScalar;
                    }
                    else if (openerToken.Type == DaxLexer.RETURN)
                    {
                        if (node.Parent is VariableDeclarationBlockNode vdn)
                        {
                            if (vdn.Parent is FunctionNode)
                            {
                                // Inside a function argument, the expected type is that of the
                                // argument holding the VAR block, found by re-running with the
                                // token just before the block and a call tip computed at the block
                                // start.
                                return DetermineExpectedParamTypes(vdn.Parent, DaxParserHelper.GetTokenAtPos(tokens, vdn.FromChar - 1),
                                    CalltipDeterminer.GetCalltip(tokens, vdn.FromChar, true));
                            }
                            else if (vdn.Parent is MeasureDeclarationNode)
                            {
                                return ParamType.AnyScalar;
                            }
                            else if (vdn.Parent is TableDeclarationNode)
                            {
                                return ParamType.Table;
                            }
                            else if (vdn.Parent is ColumnDeclarationNode)
                            {
                                return ParamType.AnyScalar;
                            }
                            else if (vdn.Parent is EvaluateNode)
                            {
                                return ParamType.Table;
                            }
                            else if ((vdn.Parent == null || vdn.Parent is UnknownNode))
                            {
                                // special case: we are in an incomplete calculated column
                                if (editor.Object != null && editor.Object.IsScalar())
                                {
                                    return ParamType.AnyScalar;
                                }
                            }

                            // Any other parent, or an incomplete column that is not scalar,
                            // accepts both tables and scalars.
                            return ParamType.Table | ParamType.AnyScalar;
                        }
                    }

                    // default case:
                    return ExpressionType();
                }

                // With a call tip, a statement-start opener takes the current parameter's type, or
                // Empty when the caret is not on a parameter.
                if (calltip.ParameterIndex >= 0)
                {
                    return DetermineExpectedParamTypesFromCalltip(calltip);
                }

                return ParamType.Empty;
            }

            // Only the VAR and TABLE name patterns are handled here; any other EQ continues to the
            // comparison check.
            if (openerToken.Type == DaxLexer.EQ)
            {
                var prev = DaxParserHelper.GetPrev(openerToken, tokens);

                // VAR x =
                if (prev.Type == DaxLexer.UnquotedIdentifier && DaxParserHelper.GetPrev(prev, tokens).Type == DaxLexer.VAR)
                {
                    return ParamType.Table | ParamType.AnyScalar;
                }

                // TABLE x =
                if (prev.Type == DaxLexer.UnquotedIdentifier || prev.Type == DaxLexer.QuotedIdentifier)
                {
                    if (DaxParserHelper.GetPrev(prev, tokens).Type == DaxLexer.TABLE)
                    {
                        return ParamType.Table;
                    }
                }
            }

            // comparison operator -> scalar
            if ((openerToken.Type >= DaxLexer.NOT_EQ && openerToken.Type <= DaxLexer.GT) || openerToken.Type == DaxLexer.NOT)
            {
                return ParamType.AnyScalar;
            }

            // Argument positions use the call tip when one applies, and otherwise any scalar.
            if (openerToken.Type == DaxLexer.Dot || openerToken.Type == DaxLexer.COMMA ||
                openerToken.Type == DaxLexer.LEFT_PAREN || openerToken.Type == DaxLexer.Name ||
                openerToken.Type == DaxLexer.QuotedIdentifier)
            {
                if (calltip == null || calltip.ParameterIndex == -1)
                {
                    return ParamType.AnyScalar;
                }

                return DetermineExpectedParamTypesFromCalltip(calltip);
            }

            return ParamType.Empty;
        }

        /// <summary>
        /// Built lazily, so the sequence is produced when items are added; priorities are -2 for
        /// model columns, 2 for a single required column, 50 and 55 for shortcut measures and
        /// aggregators, and 0, 4, 5 or 10 for the other groups.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForFilter(DaxBaseNode node)
        {
            if (node.EvaluationRule.ScalarPredicateColumns.Count == 0)
            {
                // allow any column -> from model
                foreach (var acItem in GetACItemsForColumns(model.Columns(), -2))
                    yield return acItem;
            }
            else
            {
                // When the rule allows predicates on several columns, all columns of the first
                // predicate column's table are offered.
                if (node.EvaluationRule.AllowMultipleColumnPredicates)
                {
                    foreach (var acItem in GetACItemsForColumns(node.EvaluationRule.ScalarPredicateColumns[0].Table.Columns, -2))
                        yield return acItem;
                }
                else
                {
                    yield return GetACItemForColumn(node.EvaluationRule.ScalarPredicateColumns[0], 2);
                }

                if (editor.SemanticEngineFeatures.AllowCalculateShortcutMeasuresAndAggFunctions)
                {
                    foreach (var acItem in GetACItemsForMeasures(50))
                        yield return acItem;

                    foreach (var acItem in GetACItemsForFunctions(55, DaxMetadata.Functions.Values.Where(f => DaxMetadata.IsAggregator(f.Token))))
                        yield return acItem;
                }
            }

            // Table-valued filters are offered unless the parent adds a scalar filter, with one
            // exception: the placeholder sitting directly in a KEEPFILTERS call.
            if (node.Result.IsFilter())
            {
                if (node.Parent.EvaluationRule.Type != EvaluationRuleType.AddScalarFilter ||
                    (node is LiteralNode literal && literal.Value == placeHolder && node.Parent is KeepFiltersNode))
                {
                    foreach (var acItem in GetACItemsForVariables(node, ResultType.Table, 0)) yield return acItem;

                    foreach (var acItem in GetACItemsForFunctions(4, DaxMetadata.Functions.Values.Where(DaxMetadata.IsFilterFunction)))
                        yield return acItem;

                    foreach (var acItem in GetACItemsForTables(5)) yield return acItem;
                }
            }

            // The type of the other operand picks the candidates: for "x > " with a numeric or
            // date left side, numeric and date variables and functions; otherwise text ones.
            if (node.Parent is BinaryNode bn && bn.Operator.IsComparison())
            {
                if ((bn.Left == node ? bn.Right : bn.Left).Result.DataType.IsDateOrNumeric())
                {
                    foreach (var acItem in GetACItemsForVariables(node, ResultType.DateOrNumeric, 0)) yield return acItem;

                    foreach (var acItem in GetACItemsForFunctions(10,
                        DaxMetadata.Functions.Values
                            .Where(DaxMetadata.AllowedInScalarPredicate)
                            .Where(f => DaxMetadata.ReturnsNumeric(f) || DaxMetadata.ReturnsDate(f))))
                        yield return acItem;
                }
                else
                {
                    foreach (var acItem in GetACItemsForVariables(node, ResultType.String, 0)) yield return acItem;

                    foreach (var acItem in GetACItemsForFunctions(10,
                        DaxMetadata.Functions.Values
                            .Where(DaxMetadata.AllowedInScalarPredicate)
                            .Where(f => DaxMetadata.ReturnsText(f))))
                        yield return acItem;
                }
            }
            else
            {
                foreach (var acItem in GetACItemsForFunctions(10, DaxMetadata.Functions.Values.Where(DaxMetadata.AllowedInScalarPredicate)))
                    yield return acItem;
            }
        }

        private bool IsPlaceholder(DaxBaseNode node) => node is LiteralNode literal && literal.Value == placeHolder;

        /// <summary>
        /// Handles one flag of ParamType; flags with no case, and cases that break, yield an empty
        /// sequence.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsBySingleParamType(
            ParamType paramTypes, CalltipInfo calltipInfo, DaxBaseNode node)
        {
            switch (paramTypes)
            {
                case ParamType.FancyIdentifier:
                    {
                        // on a placeholder - use the enclosing function
                        if (IsPlaceholder(node))
                            node = node.Parent;

                        // Names already given as string literals in this call are collected to
                        // avoid offering them twice.
                        var prevParams = new HashSet<string>(
                            calltipInfo.ParameterTokens.Where(t => t.Type == DaxLexer.STRING_LITERAL).Select(t => t.Text), StringComparer.OrdinalIgnoreCase);

                        switch (calltipInfo.FunctionToken)
                        {
                            case DaxLexer.ADDCOLUMNS:
                            case DaxLexer.GROUPBY:
                            case DaxLexer.ROW:
                            case DaxLexer.SUMMARIZE:
                            case DaxLexer.SUMMARIZECOLUMNS:
                                // For functions that take name and expression pairs, measures are
                                // offered with a quoted name prefix (the namedParameter argument),
                                // skipping any whose OrderText matches a collected literal.
                                return GetACItemsForMeasures(10, false, true).Where(i => !prevParams.Contains(i.OrderText));
                            case DaxLexer.SELECTCOLUMNS:
                                // SELECTCOLUMNS can also offer the columns of its first argument,
                                // but only when that argument evaluates to a table.
                                if (node is FunctionNode fn && fn.Args.Length > 0 && fn.Args[0] != null && fn.Args[0].Result.IsTable)
                                    return GetACItemsForColumns(fn.Args[0].Result.Columns, 5, true).Concat(GetACItemsForMeasures(10, false, true)).Where(i => !prevParams.Contains(i.OrderText));
                                break;
                        }
                    }
                    break;
                case ParamType.Filter:
                    return GetACItemsForFilter(node);
                case ParamType.NumericExpression:
                    return GetACItemsForFunctions(AutoCompleteManager.ResultType.Numeric, 50).Concat(GetACItemsForVariables(node, ResultType.Numeric, 0));
                case ParamType.StringExpression:
                    return GetACItemsForFunctions(AutoCompleteManager.ResultType.String, 50).Concat(GetACItemsForVariables(node, ResultType.String, 0));
                case ParamType.DateTimeExpression:
                    return GetACItemsForFunctions(AutoCompleteManager.ResultType.Date, 50).Concat(GetACItemsForVariables(node, ResultType.Date, 0));
                case ParamType.OnlyColumnRef:
                    return Enumerable.Empty<AutoCompleteItem>();
                case ParamType.DateTimeColumnRef:
                    return GetACItemsForColumns(model.Columns().Where(c => c.DataType == DataType.DateTime), 10).
                        Concat(GetACItemsForFunctions(50, DaxMetadata.Functions.Values.Where(f => f.Returns == ReturnValue.DateTime)));
                case ParamType.Table:
                    return GetACItemsForTables(11).
                        Concat(GetACItemsForFunctions(AutoCompleteManager.ResultType.Table, 50)).
                        Concat(GetACItemsForVariables(node, ResultType.Table, 1));
                case ParamType.NumericColumnRef:
                    return GetACItemsForColumns(model.NumericColumns(), 10);
                case ParamType.ColumnRef:
                    return GetValidColumnRefs(calltipInfo, node, 10);
                case ParamType.TableRefCalculateCalculateTable:
                    return GetValidTableRefs(calltipInfo, node, 20);
                case ParamType.MeasureRef:
                    return GetACItemsForMeasures(30);
                case ParamType.OrderBy:
                    return AutoCompleteItem.OrderKeywords;
                case ParamType.Ties:
                    return AutoCompleteItem.TiesKeywords;
                case ParamType.PathItemType:
                    return AutoCompleteItem.PathItemTypeKeywords;
                case ParamType.TimeIntervalType:
                    // DATEDIFF takes time intervals; every other function with this parameter
                    // takes date intervals.
                    return calltipInfo.FunctionToken == DaxLexer.DATEDIFF ? AutoCompleteItem.TimeIntervalKeywords : AutoCompleteItem.DateIntervalKeywords;
                case ParamType.DataType:
                    return AutoCompleteItem.DataTypeKeywords;
                case ParamType.CrossFilteringDirection:
                    return editor.SemanticEngineFeatures.AllowDirectionalCrossFilter
                        ? AutoCompleteItem.CrossFilterDirectionKeywordsDirectional
                        : AutoCompleteItem.CrossFilterDirectionKeywords;
                case ParamType.LogicalType:
                    return AutoCompleteItem.LogicalKeywords;
                case ParamType.Frequency:
                    return AutoCompleteItem.FrequencyKeywords;
                case ParamType.Basis:
                    return AutoCompleteItem.Basis;
                case ParamType.ScalarColumnRef:
                    switch (calltipInfo.FunctionToken)
                    {
                        case DaxLexer.ROLLUP:
                        case DaxLexer.ROLLUPGROUP:
                            return GetValidColumnRefs(calltipInfo, node, 10);
                        case DaxLexer.GROUPBY:
                            return GetValidColumnRefs(calltipInfo, node, 10);
                        case DaxLexer.SUMMARIZE:
                            return GetValidColumnRefs(calltipInfo, node, 10).Concat(GetACItemsForFunctions(50, DaxLexer.ROLLUP, DaxLexer.ROLLUPGROUP));
                        case DaxLexer.SUMMARIZECOLUMNS:
                            return GetValidColumnRefs(calltipInfo, node, 10).Concat(GetACItemsForFunctions(50, DaxLexer.ROLLUPADDISSUBTOTAL, DaxLexer.ROLLUPGROUP));
                    }
                    break;
            }

            return Enumerable.Empty<AutoCompleteItem>();
        }

        /// <summary>
        /// Tables offered where a table reference is required; a null call tip offers every table.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetValidTableRefs(CalltipInfo calltipInfo, DaxBaseNode node, int priority)
        {
            if (calltipInfo == null)
            {
                return GetACItemsForTables(priority);
            }

            switch (calltipInfo.FunctionToken)
            {
                case DaxLexer.ALLEXCEPT:
                    if (calltipInfo.ParameterIndex == 0)
                    {
                        return GetACItemsForTables(5); // table ref must be a table ref
                    }
                    else
                    {
                        // Holds the table names already given in earlier parameters, with null
                        // where a parameter is not a table reference; for ALLEXCEPT(Sales,
                        // Customer, | this is Sales and Customer.
                        var prevTables = Enumerable.Range(0, calltipInfo.ParameterIndex).Select(n => GetTableFromParameter(calltipInfo, n, out var _)).ToList();

                        GetTableFromParameter(calltipInfo, 0, out var tomTable);
                        if (tomTable == null)
                        {
                            return GetACItemsForTables(priority);
                        }

                        // Offers the tables reachable from the first table through active
                        // relationships, minus those already named.
                        var transitiveTables = GetExpandedTables(tomTable).Where(t => !prevTables.Contains(t.Name));
                        return GetACItemsForTables(transitiveTables, priority);
                    }
                case DaxLexer.ALL:
                case DaxLexer.ALLCROSSFILTERED:
                case DaxLexer.ALLNOBLANKROW:
                case DaxLexer.ALLSELECTED:
                case DaxLexer.REMOVEFILTERS:
                    if (calltipInfo.ParameterIndex == 0)
                    {
                        return GetACItemsForTables(5); // table ref must be a table ref
                    }
                    break;
                case DaxLexer.RELATEDTABLE:
                    {

                        // RELATEDTABLE offers only the tables that the parent node's evaluation
                        // context reports as related.
                        return GetACItemsForTables(node.Parent.EvaluationContext.GetRelatedTables(), priority);
                    }
            }

            return GetACItemsForTables(priority);
        }


        /// <summary>
        /// Columns for a table name, looked up first in the model (adding query-declared columns
        /// when there are any, and then dropping row-number columns) and then among query table
        /// declarations; a null or unknown name gives none.
        /// </summary>
        private IEnumerable<DaxColumn> GetColumnsForTable(string tableName)
        {
            if (tableName == null)
            {
                return Enumerable.Empty<DaxColumn>();
            }

            var table = model.Tables.Find(tableName);
            if (table != null)
            {
                if (queryNode == null || queryNode.ColumnDeclarations.Count == 0)
                {
                    return table.Columns.Select(c => new DaxColumn(c));
                }
                else
                {
                    return table.Columns.Where(c => c.Type != ColumnType.RowNumber).Select(c => new DaxColumn(c)).
                        Concat(queryNode.ColumnDeclarations.Where(cd => cd.Table == table).Select(cd => new DaxColumn(cd, false)));
                }
            }

            if (queryNode != null && queryNode.TableDeclarations.Get(tableName, out var n))
            {
                return n.Columns;
            }

            return Enumerable.Empty<DaxColumn>();
        }

        /// <summary>
        /// Outside a query these are the model's columns; in a query, each model table goes through
        /// GetColumnsForTable and the query-declared tables are added.
        /// </summary>
        private IEnumerable<DaxColumn> GetModelColumns()
        {
            if (queryNode == null)
            {
                return model.Columns().Select(c => new DaxColumn(c));
            }

            return model.Tables.SelectMany(t => GetColumnsForTable(t.Name)).
                Concat(queryNode.TableDeclarations.SelectMany(tdn => GetColumnsForTable(tdn.TableName)));
        }

        /// <summary>
        /// Columns allowed in a column-reference parameter, chosen by the calling function;
        /// calltipInfo is read without a null check.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetValidColumnRefs(CalltipInfo calltipInfo, DaxBaseNode node, int priority)
        {
            switch (calltipInfo.FunctionToken)
            {
                case DaxLexer.RELATED:
                    return GetACItemsForColumns(node.EvaluationContext.GetRelatedColumns(), priority);
                case DaxLexer.EARLIER:
                case DaxLexer.EARLIEST:
                    {
                        return GetACItemsForColumns(
                            EvaluationContextHelper.GetActiveRowContexts(node.EvaluationContext).SelectMany(rc => rc.Iterator.Columns), priority);
                    }
                case DaxLexer.ALL:
                case DaxLexer.ALLNOBLANKROW:
                case DaxLexer.ALLSELECTED:
                    {
                        if (calltipInfo.ParameterIndex == 0)
                        {
                            // complete any column
                            return GetACItemsForColumns(model.Columns(), priority);
                        }

                        // Earlier parameters are resolved to columns; later ones must come from
                        // the first column's table, so ALL(Sales[A], | offers the columns of Sales
                        // except A, and an unresolved first column gives none.
                        var prevColumns = Enumerable.Range(0, calltipInfo.ParameterIndex)
                            .Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();

                        // further columns have to come from the table of the first column
                        var tableName = prevColumns.FirstOrDefault()?.TableName;

                        var cols = GetColumnsForTable(tableName).
                            Where(c => !prevColumns.Contains(c));
                        return GetACItemsForColumns(cols, priority);
                    }
                case DaxLexer.ALLEXCEPT:
                    {
                        // Parameter 0 is the table, so only parameters 1 through index-1 are
                        // columns; at index 3 that is parameters 1 and 2.
                        var prevColumns = Enumerable.Range(1, calltipInfo.ParameterIndex - 1)
                            .Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();

                        var tableName = GetTableFromParameter(calltipInfo, 0, out var tomTable);
                        if (tableName == null)
                        {
                            return Enumerable.Empty<AutoCompleteItem>();
                        }

                        IEnumerable<DaxColumn> tableColumns;
                        if (tomTable == null)
                        {
                            tableColumns = GetColumnsForTable(tableName);
                        }
                        else
                        {
                            // A model table is expanded through its relationships, so columns of
                            // related tables are offered too.
                            tableColumns = GetExpandedTableColumns(new List<Table>() { tomTable }).Select(c => new DaxColumn(c));
                        }

                        var cols = tableColumns.Where(c => !prevColumns.Contains(c));

                        // columns of the table itself first, then the columns of the expanded table
                        return GetACItemsForColumns(cols.Where(c => c.TableName == tableName), priority).
                            Concat(GetACItemsForColumns(cols.Where(c => c.TableName != tableName), priority + 15));
                    }
                case DaxLexer.SUMMARIZECOLUMNS:
                    {
                        var prevColumns = Enumerable.Range(0, calltipInfo.ParameterIndex).
                                Select(n => GetBaseColumnFromParameter(calltipInfo, n)).ToList();
                        return GetACItemsForColumns(GetModelColumns().Where(c => !prevColumns.Contains(c)), priority);
                    }
                case DaxLexer.ROLLUP:
                case DaxLexer.ROLLUPGROUP:
                case DaxLexer.SUMMARIZE:
                    {
                        // Earlier arguments are read from the syntax tree instead of tokens;
                        // candidates come from the expanded lineage tables of the enclosing
                        // SUMMARIZE's first argument, plus its columns that have no model column
                        // or are query-scoped, all at priority 10.
                        var prevColumns = Enumerable.Range(0, calltipInfo.ParameterIndex).
                                Select(n => GetColumnFromParameter(node, n)).Where(c => c != null).ToList();

                        // only show columns from the lineage table of parameter 0 of SUMMARIZE
                        var fn = node.GetFirstAncestorFunction(f => f.FunctionToken == DaxLexer.SUMMARIZE);
                        if (fn == null || fn.Args.Length == 0)
                            return Enumerable.Empty<AutoCompleteItem>();

                        var transitiveColumns = GetExpandedTableColumns(fn.Args[0].Result.LineageTables);

                        var extensionColumns = fn.Args[0].Result.Columns.
                            Where(c => c.TomColumn == null || c.IsQueryScopedColumn);

                        return GetACItemsForColumns(transitiveColumns.Where(c => !prevColumns.Any(pc => pc.TomColumn == c)), 10).
                            Concat(GetACItemsForColumns(extensionColumns.Where(c => !prevColumns.Contains(c)), 10));
                    }
                case DaxLexer.LOOKUPVALUE:
                    {
                        // Only for the Search_ColumnName parameter: when its first token names a
                        // table with columns, offer that table's columns except the one named by
                        // the token right after it.
                        if (calltipInfo.Parameter.Name == "Search_ColumnName" && calltipInfo.ParameterTokens.Count > 0)
                        {
                            var searchToken = calltipInfo.ParameterTokens[0];
                            if (DaxParserHelper.IsMaybeTableRef(searchToken))
                            {
                                var columns = GetColumnsForTable(searchToken.Text).ToList();
                                if (columns.Count > 0)
                                {
                                    DaxColumn resultColumn = null;
                                    var colIx = searchToken.TokenIndex + 1;
                                    // colIx is the index of the token after the table token in the
                                    // full token list, and a bracketed name there selects the
                                    // column to leave out.
                                    if (colIx + 1 < tokens.Count && tokens[colIx].Type == DaxLexer.Name)
                                    {
                                        resultColumn = columns.Find(c => DaxObjectNameComparison.EqualsI(c.Name, tokens[colIx].Text));
                                    }

                                    // resultColumn null means no column selected from the list
                                    return GetACItemsForColumns(columns.Where(c => c != resultColumn), priority);
                                }
                            }
                        }
                    }
                    break;
                case DaxLexer.ROLLUPADDISSUBTOTAL:
                    {
                        // Offers every model column not already passed, as items that also insert
                        // a subtotal name.
                        var prevColumns = Enumerable.Range(0, calltipInfo.ParameterIndex).
                            Select(n => GetColumnFromParameter(node, n))
                            .Where(c => c != null).ToList();

                        return GetACItemsForTotalColumns(model.Columns()
                            .Where(c => !prevColumns.Any(pc => pc.TomColumn == c)));
                    }
            }

            return GetACItemsForColumns(model.Columns(), priority);
        }

        /// <summary>
        /// Depth-first walk over active single-column relationships from their FromTable to their
        /// ToTable, starting at every lineage table; the visited set stops cycles, so Sales to
        /// Customer to Geography yields the columns of all three, without row-number columns.
        /// </summary>
        private IEnumerable<Column> GetExpandedTableColumns(IReadOnlyList<Table> lineageTables)
        {
            if (lineageTables.Count == 0)
            {
                return Enumerable.Empty<Column>();
            }

            // Relationships are taken from the first table's model, so all lineage tables are
            // expected to belong to it.
            var mapFwd = ((Model)lineageTables.First().Model).Relationships.OfType<SingleColumnRelationship>().
                Where(r => r.IsActive).GroupBy(r => r.FromTable).ToDictionary(r => r.Key, r => r.ToList());

            HashSet<Table> res = new HashSet<Table>();
            Stack<Table> toProc = new Stack<Table>();

            foreach (var t in lineageTables)
            {
                toProc.Push(t);
            }

            while (toProc.Count > 0)
            {
                var t = toProc.Pop();
                if (res.Add(t)) // new!
                {
                    if (mapFwd.TryGetValue(t, out var mapped))
                    {
                        foreach (var rel in mapped)
                        {
                            toProc.Push(rel.ToTable);
                        }
                    }
                }
            }

            return res.SelectMany(t => t.Columns).Where(c => c.Type != ColumnType.RowNumber);
        }

        /// <summary>
        /// Same walk from a single table; the result includes the start table itself.
        /// </summary>
        private IEnumerable<Table> GetExpandedTables(Table table)
        {
            var mapFwd = ((Model)table.Model).Relationships.OfType<SingleColumnRelationship>().
                Where(r => r.IsActive).GroupBy(r => r.FromTable).ToDictionary(r => r.Key, r => r.ToList());

            HashSet<Table> res = new HashSet<Table>();
            Stack<Table> toProc = new Stack<Table>();

            toProc.Push(table);

            while (toProc.Count > 0)
            {
                table = toProc.Pop();
                if (res.Add(table)) // new!
                {
                    if (mapFwd.TryGetValue(table, out var mapped))
                    {
                        foreach (var rel in mapped)
                        {
                            toProc.Push(rel.ToTable);
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// A parameter is read as a table only when its single token may be a table reference and a
        /// comma follows; the name is returned whether or not the model has it, and tomTable is set
        /// only when it does.
        /// </summary>
        private string GetTableFromParameter(CalltipInfo calltipInfo, int parameterIndex, out Table tomTable)
        {
            tomTable = null;
            var param = calltipInfo.GetParam(parameterIndex);
            if (DaxParserHelper.IsMaybeTableRef(param) &&
                DaxParserHelper.GetNext(param, tokens).Type == DaxLexer.COMMA)
            {
                // could contain a table ref
                var tableName = param.Text;

                tomTable = model.Tables.Find(tableName);
                if (tomTable != null)
                {
                    return tableName;
                }

                return tableName;
            }

            return null;
        }

        /// <summary>
        /// Matches the token pattern table, bracketed name, comma; resolves first to a model
        /// column, then to a query column declared on that model table, then to a column of a
        /// query-declared table; otherwise null.
        /// </summary>
        private DaxColumn GetBaseColumnFromParameter(CalltipInfo calltipInfo, int parameterIndex)
        {
            var param = calltipInfo.GetParam(parameterIndex);
            var dotToken = DaxParserHelper.GetNext(param, tokens);
            var nextToken = DaxParserHelper.GetNext(dotToken, tokens);

            if (DaxParserHelper.IsMaybeTableRef(param) &&
                dotToken.Type == DaxLexer.Name &&
                nextToken.Type == DaxLexer.COMMA)
            {
                // could contain a table ref
                var tableName = param.Text;

                var tomTable = model.Tables.Find(tableName);
                if (tomTable != null)
                {
                    var tomColumn = tomTable.Columns.Find(dotToken.Text);
                    if (tomColumn != null)
                    {
                        return new DaxColumn(tomColumn);
                    }
                }

                if (tomTable != null && queryNode != null && queryNode.ColumnDeclarations.Get(tomTable, dotToken.Text, out var cd))
                {
                    return new DaxColumn(cd, false);
                }
                else if (tomTable == null && queryNode != null && queryNode.TableDeclarations.Get(tableName, out var tdn))
                {
                    return tdn.Columns.FindFirst(dotToken.Text);
                }
            }

            return null;
        }

        /// <summary>
        /// Reads the argument from the nearest enclosing function of any kind; returns null when
        /// there is none, the index is out of range, or the argument is not a column reference.
        /// </summary>
        private DaxColumn GetColumnFromParameter(DaxBaseNode node, int parameterIndex)
        {
            var fn = node.GetFirstAncestor<FunctionNode>();
            if (fn == null)
            {
                return null;
            }

            if (parameterIndex >= fn.Args.Length)
            {
                return null;
            }

            return (fn.Args[parameterIndex] as ColumnRefNode)?.Column;
        }

        /// <summary>
        /// The Filter flag alone decides the items; otherwise measures and KPIs are added for
        /// scalar contexts (unless a measure reference is expected), and then every enum value
        /// other than Empty whose bits are all set is handled by GetACItemsBySingleParamType.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsByParamTypes(ParamType paramTypes, CalltipInfo calltipInfo, DaxBaseNode node)
        {
            if (paramTypes.HasFlag(ParamType.Filter))
            {
                foreach (var ac in GetACItemsForFilter(node))
                {
                    yield return ac;
                }
            }
            else
            {
                if (paramTypes.HasAnyFlag(ParamType.AnyScalar) && !paramTypes.HasFlag(ParamType.MeasureRef))
                {
                    foreach (var ac in GetACItemsForMeasures(9))
                    {
                        yield return ac;
                    }
                    foreach (var ac in GetACItemsForKpis(11))
                    {
                        yield return ac;
                    }
                }

                // Enum.GetValues returns values in numeric order, which fixes the order in which
                // groups are appended.
                foreach (ParamType pt in Enum.GetValues(typeof(ParamType)))
                {
                    if (paramTypes.HasFlag(pt) && pt != ParamType.Empty)
                    {
                        foreach (var aci in GetACItemsBySingleParamType(pt, calltipInfo, node))
                        {
                            yield return aci;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True while a variable name is being typed, directly after VAR or one token after it;
        /// completion is then closed instead of shown.
        /// </summary>
        private bool IsVariableDeclaration()
        {
            if (lastNonWsToken != null)
            {
                if (lastNonWsToken.Type == DaxLexer.VAR && lastNonWsToken.StopIndex < pos)
                {
                    return true;
                }

                var prevNonWsToken1 = DaxParserHelper.GetPrev(lastNonWsToken, tokens);
                if (prevNonWsToken1 != null && prevNonWsToken1.Type == DaxLexer.VAR)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// True when the node is T, or when it is the placeholder or an erroneous node other than a
        /// function or data table and its parent is T; &amp;&amp; binds tighter than ||, so the
        /// parent test applies to both cases.
        /// </summary>
        private bool IsOn<T>(DaxBaseNode node)
        {
            if (node is T)
            {
                return true;
            }

            return ((IsPlaceholder(node) || node.HasError && !(node is FunctionNode) && !(node is DataTableNode)) &&
                (node.Parent is T));
        }

        private bool IsIn<T>(DaxBaseNode node)
        {
            if (node is T)
            {
                return true;
            }

            return node.HasAncestor<T>();
        }

        /// <summary>
        /// Offers DDL property and object keywords; a leading ", " is added unless the opener is
        /// already a comma, for example ", Ordinal = ".
        /// </summary>
        private void AddDdlObjectProps(IToken opener, DaxBaseNode node)
        {
            bool needsComma = opener.Type != DaxLexer.COMMA;

            // An unnamed calculation item that is its object's only item is treated as the object
            // itself.
            if (node is DdlCalcItemNode ci && ci.Name == null && ci.Parent is DdlObjectNode ddlo && ddlo.CalculationItems.Count == 1)
            {
                // unnamed single calculation item - treat the parent as if it is the node
                node = ddlo;
            }

            // The last child of a DDL node is the part next to the caret.
            if (node is DdlNode && node.Children.Any())
            {
                node = node.Children.Last();
            }


            var parentCalcItem = node.GetFirstAncestor<DdlCalcItemNode>();
            if (parentCalcItem != null)
            {
                // we are in a calculation item

                if (parentCalcItem.Name == null && parentCalcItem.Parent is DdlObjectNode parentObject && parentObject.CalculationItems.Count >= 2)
                {
                    parentCalcItem = parentObject.CalculationItems[parentObject.CalculationItems.Count - 2]; // skip last, because a completion will also be offered there
                }


                // Each property already set on the calculation item is left out of the offer.
                if (!parentCalcItem.Ordinal.HasValue)
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(
                        "Ordinal",
                        (needsComma ? ", " : "") + "Ordinal = ",
                        2));
                }

                if (parentCalcItem.Description == null)
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(
                        "Description",
                        (needsComma ? ", " : "") + "Description = \"\"",
                        2, -1));
                }

                if (parentCalcItem.FormatStringExpression == null)
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(
                        "FormatString",
                        (needsComma ? ", " : "") + "FormatString = ",
                        2));
                }

                // Looks for the next group or item keyword after the opener; when it is a
                // calculation item, only CALCULATIONITEM is offered.
                var nextDdlKeyword = tokens.Where(t => !DaxParserHelper.IsIgnored(t))
                    .SkipWhile(t => t.TokenIndex <= opener.TokenIndex)
                    .FirstOrDefault(t => t.Type == DaxLexer.CALCULATIONGROUP || t.Type == DaxLexer.CALCULATIONITEM);
                if (nextDdlKeyword != null && nextDdlKeyword.Type == DaxLexer.CALCULATIONITEM)
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.CALCULATIONITEM, 3));
                    return;
                }
            }
            else
            {
                // Outside calculation items, the enclosing measure, column, table or calculation
                // group decides which properties are still missing.
                var ddlObjectNode = node.GetFirstAncestor<DdlObjectNode>(n => n.ObjectType == ObjectType.Measure ||
                    n.ObjectType == ObjectType.Column || n.ObjectType == ObjectType.Table || n.ObjectType == ObjectType.CalculationGroup);
                if (ddlObjectNode != null)
                {
                    foreach (var keyValue in DdlObjectNode.GetDdlObjectProperties(ddlObjectNode.ObjectType).
                        Where(p => !ddlObjectNode.Properties.ContainsKey(p.Key)))
                    {
                        // add missing property keywords
                        if (keyValue.Key == DaxLexer.StringLiteralTypeSpecKeywordType)
                        {
                            items.Add(FixedAutoCompleteItems.GetKeywordItem(
                                keyValue.Value,
                                (needsComma ? ", " : "") + keyValue.Value + " = \"\"",
                            2, -1)); // anchor 2 left
                        }
                        else
                        {
                            items.Add(FixedAutoCompleteItems.GetKeywordItem(
                                keyValue.Value,
                                (needsComma ? ", " : "") + keyValue.Value + " = ",
                                2));
                        }
                    }

                    if (ddlObjectNode.ObjectType == ObjectType.CalculationGroup)
                    {
                        items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.CALCULATIONITEM, 3));
                        return;
                    }
                }
            }

            // Object keywords are offered only when a comma would be inserted, meaning the opener
            // is not a comma.
            if (needsComma)
            {
                items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.MEASURE, 5));
                items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.COLUMN, 5));
                items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.TABLE, 5));

                // Calculation groups need compatibility level 1500 or higher; without a database
                // they are always offered.
                if (model.Database == null || model.Database.CompatibilityLevel >= 1500)
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.CALCULATIONGROUP, 6));

                    // only offer when within a calculation group
                    if (IsIn<DdlObjectNode>(node, n => n.ObjectType == ObjectType.CalculationGroup))
                    {
                        items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.CALCULATIONITEM, 3));
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds items from scratch for the node at the caret and then shows them; callers hold
        /// the items lock, which the AddRange and Add calls below rely on.
        /// </summary>
        private void DetermineItemsAndShow(DaxBaseNode node, IToken opener, int position, bool showPopup)
        {
            Log("DetermineItemsAndShow");

            items.Clear();

            object currentItem = null;

            // The declaration that encloses the caret is remembered so that it cannot complete to
            // itself.
            if (editor.Mode == DaxEditMode.Object || editor.Mode == DaxEditMode.Query)
            {
                currentItem = node.GetFirstAncestor<MeasureDeclarationNode>() ??
                              node.GetFirstAncestor<ColumnDeclarationNode>() ??
                              (object)node.GetFirstAncestor<TableDeclarationNode>() ??
                              (object)node.GetFirstAncestor<DdlObjectNode>();
            }

            ParamType expectedParamType = ParamType.Empty;

            if (IsVariableDeclaration())
            {
                Close();
                return;
            }

            // After MEASURE outside Object mode, each table item inserts "[New Measure] = "; for
            // "Sales" the insertion is 21 characters, so caret 21-4 = 17 and anchor 21-15 = 6
            // select "New Measure".
            if (editor.Mode != DaxEditMode.Object && opener.Type == DaxLexer.MEASURE)
            {
                items.AddRange(GetACItemsForTables(10).Select(aci =>
                {
                    aci.ReplaceText += "[New Measure] = ";
                    aci.AfterInsertionAnchor = -15;
                    aci.AfterInsertionCaret = -4;
                    return aci;
                }));

                // Existing measures insert their name, " = " and their expression, with the anchor
                // at the start of the expression; the caret then goes to the end, so the copied
                // expression is selected.
                items.AddRange(GetACItemsForMeasures(11, fullyQualified: true).Select(aci =>
                {
                    if (aci.Tag is Measure m)
                        aci.Insertion = (i) => new AutoCompleteInsertionDetails()
                        {
                            ReplaceText = i.ReplaceText + " = " + m.Expression,
                            AfterInsertionAnchor = i.ReplaceText.Length + 3,
                        };
                    return aci;
                }));

            }
            else if (editor.Mode != DaxEditMode.Object && opener.Type == DaxLexer.COLUMN)
            {
                // Same pattern with "[New Column] = " (15 characters): for "Sales", anchor 6 and
                // caret 16 select "New Column".
                items.AddRange(GetACItemsForTables(10).Select(aci =>
                {
                    aci.ReplaceText += "[New Column] = ";
                    aci.AfterInsertionAnchor = -14;
                    aci.AfterInsertionCaret = -4;
                    return aci;
                }));
            }
            else if (editor.Mode != DaxEditMode.Object && opener.Type == DaxLexer.TABLE)
            {
                // do not provide autocomplete
                return;
            }
            else if (editor.Mode == DaxEditMode.DDL && (opener.Type == IntStreamConstants.Eof || !IsAutoCompleteOpener(opener)))
            {
                // In DDL mode at the end of the text, or after a non-opener, only property and
                // object keywords are offered.
                AddDdlObjectProps(opener, node);
            }
            else if (editor.Mode == DaxEditMode.DDL &&
                     (node is DdlObjectPropertyNode || ((node is DdlNode || node is DdlCalcItemNode) && IsAutoCompleteOpener(opener))))
            {
                AddDdlObjectProps(opener, node);
            }
            else if (editor.Mode == DaxEditMode.Object || HasBefore(t => t.Type == DaxLexer.ORDER || t.Type == DaxLexer.EVALUATE ||
                                                             t.Type == DaxLexer.MEASURE || t.Type == DaxLexer.COLUMN || t.Type == DaxLexer.TABLE ||
                                                             t.Type == DaxLexer.CALCULATIONITEM || t.Type == DaxLexer.VAR))
            {
                // Outside an opener, inside a variable declaration or a block whose RETURN is
                // missing, only VAR and RETURN are offered; in Query mode this needs an EVALUATE
                // before the caret.
                if (!IsAutoCompleteOpener(opener) &&
                    (IsIn<VariableDeclarationNode>(node) ||
                     (node is VariableDeclarationBlockNode vdbn && vdbn.ReturnExpression is UnknownNode)) &&
                    (editor.Mode != DaxEditMode.Query || HasBefore(t => t.Type == DaxLexer.EVALUATE)))
                {
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.VAR, 1));
                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.RETURN, 1));

                    ShowAutoCompleteInternal(position, showPopup);
                    return;
                }

                // After ORDER BY, or after a comma that follows BY, the columns of the EVALUATE
                // result are offered.
                if (node is EvaluateNode &&
                    (opener.Type == DaxLexer.BY ||
                     HasBefore(t => t.Type == DaxLexer.BY) && opener.Type == DaxLexer.COMMA)) // ORDER BY columns
                {
                    items.AddRange(GetACItemsForColumns(node.Result.Columns, 1));
                }
                else if (IsAutoCompleteOpener(opener))
                {
                    // if we are on a table constructor (not top level) then AnyScalarNode parameters are expected
                    expectedParamType = IsOn<EvaluateNode>(node) ? ParamType.Table :
                        IsOn<TableConstructorNode>(node) ? ParamType.AnyScalar :
                        IsOn<VariableDeclarationNode>(node) ? ParamType.Table | ParamType.AnyScalar :
                        IsOn<TableDeclarationNode>(node) ? ParamType.Table :
                        DetermineExpectedParamTypes(node, opener, calltipInfo);
                    AddItemsForParamType(node, opener, calltipInfo, expectedParamType, items);

                    // Inside brackets only columns and measures stay; after a table reference,
                    // only that table's columns (display text starting with "Table[") and the
                    // measures.
                    if (opener.Type == DaxLexer.Name)
                    {
                        if (DaxParserHelper.IsMaybeTableRef(prevNonWsToken) && !string.IsNullOrEmpty(prevNonWsToken.Text))
                        {
                            var tableName = prevNonWsToken.Text + "[";
                            items.RemoveAll(aci => (aci.ItemType != AutoCompleteItemType.Column || !aci.DisplayText.StartsWith(tableName))
                                              && aci.ItemType != AutoCompleteItemType.Measure);
                        }
                        else
                        {
                            items.RemoveAll(aci => aci.ItemType != AutoCompleteItemType.Column && aci.ItemType != AutoCompleteItemType.Measure);
                        }
                    }
                }
            }

            // Statement keywords are added in Query mode when nothing more specific is expected,
            // or when a table is expected before any EVALUATE.
            if (editor.Mode == DaxEditMode.Query && queryNode != null)
            {
                if (expectedParamType == ParamType.OrderBy || expectedParamType == ParamType.Empty ||
                    (expectedParamType == ParamType.Table && !HasBefore(t => t.Type == DaxLexer.EVALUATE)))
                {
                    var hasEvaluate = HasBefore(t => t.Type == DaxLexer.EVALUATE);
                    var hasDefine = HasBefore(t => t.Type == DaxLexer.DEFINE);
                    var previousNonWsToken = DaxParserHelper.GetPrev(lastNonWsToken, tokens);

                    // Keywords are skipped right after an opener, VAR, DEFINE, a comma or BY, and
                    // inside a table constructor that is still open.
                    if (!FormattingUtil.IsOpener(lastNonWsToken)
                        && previousNonWsToken.Type != DaxLexer.VAR
                        && previousNonWsToken.Type != DaxLexer.DEFINE
                        && lastNonWsToken.Type != DaxLexer.COMMA
                        && lastNonWsToken.Type != DaxLexer.BY
                        && !node.HasAncestor(n => n is TableConstructorNode tcn && tcn.ToChar >= pos)) // not within new table constructor node
                    {
                        if (expectedParamType == ParamType.OrderBy)
                        {
                            items.AddRange(AutoCompleteItem.OrderKeywords);
                        }

                        if (!HasBefore(n => true)) // offer DEFINE in new statement
                        {
                            items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.DEFINE, 50));
                        }

                        items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.EVALUATE, 50));

                        if (hasEvaluate)
                        {
                            items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.ORDER, 55));
                        }

                        if (!hasEvaluate)
                        {
                            if (hasDefine)
                            {
                                items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.MEASURE, 50));

                                // COLUMN and TABLE definitions need an engine AsVersion of at
                                // least 2021.
                                if (editor.SemanticEngineFeatures.AsVersion >= 2021)
                                {
                                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.COLUMN, 50));
                                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.TABLE, 50));
                                }

                                if (!items.Any(acItem => acItem.DisplayText == "VAR"))
                                {
                                    items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.VAR, 1));
                                }
                            }
                        }
                        else
                        {
                            // EVALUATE may now appear twice; ShowAutoCompleteInternal keeps only
                            // one item per text.
                            items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.EVALUATE, 50));
                        }


                    }
                }
            }

            // Done last, so that self-references added by any branch above are removed.
            RemoveCircularReferenceItems(items, currentItem);

            ShowAutoCompleteInternal(position, showPopup);
        }

        /// <summary>
        /// Removes items tagged with the enclosing declaration; for a measure, items whose text
        /// ends with its escaped name are removed too, so "A]B" matches "[A]]B]" in both short and
        /// table-qualified form, ignoring case.
        /// </summary>
        private void RemoveCircularReferenceItems(List<AutoCompleteItem> items, object currentItem)
        {
            if (currentItem != null)
            {
                if (currentItem is MeasureDeclarationNode mn && !string.IsNullOrEmpty(mn.MeasureName))
                {
                    var measureName = "[" + mn.MeasureName.Replace("]", "]]") + "]";

                    items.RemoveAll(i => i.Tag == currentItem || 
                    (i.ItemType == AutoCompleteItemType.Measure && i.ReplaceText.EndsWith(measureName, StringComparison.OrdinalIgnoreCase)));
                }
                else
                {
                    items.RemoveAll(i => i.Tag == currentItem);
                }
            }
        }

        private void AddItemsForParamType(DaxBaseNode node, IToken opener,
            CalltipInfo calltipInfo, ParamType expectedParamType, List<AutoCompleteItem> items)
        {
            // After a dot only the variations of the column before it are offered, and nothing
            // else.
            if (opener.Type == DaxLexer.Dot)
            {
                if (node is ColumnRefNode crn)
                {
                    var variations = crn.Column?.TomColumn?.GetVariations();
                    if (variations != null && variations.Count > 0)
                        items.AddRange(GetACItemsForVariations(variations, 0));
                }

                return;
            }

            // For this exact combined type, inside a cross-filter call, offers columns linked by a
            // relationship to the column already given in the other argument, or every
            // relationship column when none is given.
            if (expectedParamType == (ParamType.ColumnRef | ParamType.CrossFilteringDirection))
            {
                CrossFilterNode cfn = node.GetFirstAncestor<CrossFilterNode>();
                if (cfn != null)
                {
                    // offer the columns on the other side of the relationships of the existing column
                    var existingColumn = calltipInfo.ParameterIndex == 0 ? cfn.Column2 : cfn.Column1;
                    var relationships = model.Relationships.Cast<SingleColumnRelationship>();
                    if (existingColumn == null)
                    {


                        items.AddRange(GetACItemsForColumns(relationships.Select(r => r.FromColumn).
                            Concat(relationships.Select(r => r.ToColumn)).
                            Distinct(), 1));
                        return;
                    }

                    items.AddRange(GetACItemsForColumns(relationships.Where(r => r.ToColumn == existingColumn).Select(r => r.FromColumn).
                      Concat(relationships.Where(r => r.FromColumn == existingColumn).Select(r => r.ToColumn)).
                      Distinct(), 1));
                    return;

                }
            }

            // A node that adds a scalar filter also gets filter items, except for column, table,
            // cross-filter and date-column parameters and ROLLUPADDISSUBTOTAL.
            if (node.EvaluationRule?.Type == EvaluationRuleType.AddScalarFilter
                && expectedParamType != ParamType.DateTimeColumnRef
                && expectedParamType != ParamType.CrossFilteringDirection
                && expectedParamType != ParamType.ColumnRef
                && expectedParamType != ParamType.TableRefCalculateCalculateTable
                && (calltipInfo == null ||
                    calltipInfo.FunctionToken != DaxLexer.ROLLUPADDISSUBTOTAL))
            {
                expectedParamType |= ParamType.Filter;
            }

            items.AddRange(GetACItemsByParamTypes(expectedParamType, calltipInfo, node));

            // In Query mode, measures defined in the query join scalar contexts.
            if (editor.Mode == DaxEditMode.Query && expectedParamType.HasAnyFlag(ParamType.AnyScalar))
            {
                // add calculated measures
                var measures = node.GetFirstAncestor<QueryNode>().MeasureDeclarations;
                items.AddRange(GetACItemsForMeasures(measures, 9));
            }

            // VAR is offered after an opener when an expression-like type is expected and the
            // second flag test on reference and keyword-only types fails.
            if (expectedParamType.HasAnyFlag(ParamType.NumericExpression | ParamType.StringExpression | ParamType.DateTimeExpression |
                    ParamType.DateTimeColumnRef | ParamType.Table | ParamType.Filter | ParamType.NumericColumnRef |
                    ParamType.ColumnRef | ParamType.TableRefCalculateCalculateTable | ParamType.MeasureRef) &&
                IsAutoCompleteOpener(opener) &&
                !expectedParamType.HasAnyFlagX(ParamType.NumericColumnRef | ParamType.ColumnRef | ParamType.TableRefCalculateCalculateTable |
                    ParamType.FancyIdentifier | ParamType.LogicalType | ParamType.CrossFilteringDirection | ParamType.DataType |
                    ParamType.TimeIntervalType | ParamType.OrderBy | ParamType.Ties | ParamType.PathItemType))
            {
                items.Add(FixedAutoCompleteItems.GetKeywordItem(DaxLexer.VAR, 10));
            }

            // Inside a row context, columns of the iterated tables are offered, narrowed by data
            // type unless any scalar is accepted.
            if (expectedParamType.HasAnyFlag(ParamType.AnyScalar) && node != null &&
                node.EvaluationContext != null && node.EvaluationContext.HasActiveRowContext &&
                node.EvaluationRule.Type != EvaluationRuleType.AddScalarFilter
                )
            {
                // we are in a row context - offer the columns of the iterated tables
                if (expectedParamType.HasAllFlags(ParamType.AnyScalar))
                {
                    items.AddRange(GetACItemsForColumns(
                        node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns), 1));
                }
                else
                {
                    if (expectedParamType.HasFlag(ParamType.NumericExpression))
                    {
                        items.AddRange(GetACItemsForColumns(
                            node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType.IsDateOrNumeric()), 1));
                    }

                    if (expectedParamType.HasFlag(ParamType.DateTimeExpression))
                    {
                        items.AddRange(GetACItemsForColumns(
                            node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType == DataType.DateTime), 1));
                    }

                    if (expectedParamType.HasFlag(ParamType.StringExpression))
                    {
                        items.AddRange(GetACItemsForColumns(
                            node.EvaluationContext.ActiveRowContexts.SelectMany(sm => sm.Iterator.Columns).Where(c => c.DataType == DataType.String), 1));
                    }
                }
            }
        }

        private void Log(string message)
        {
        }

        /// <summary>
        /// Shows only when asked and after isVisible has been set; items are copied under the lock
        /// with one per text, and the popup gets that copy and the current filter through
        /// BeginInvoke.
        /// </summary>
        private void ShowAutoCompleteInternal(int position, bool showPopup)
        {
            Log($"ShowAutoCompleteInternal: {items.Count} items, filter: {filterString}. Position: {position} ShowPopup: {showPopup}");

            if (items.Count > 0)
            {
                if (showPopup && isVisible)
                {
                    IList<AutoCompleteItem> copiedItems;
                    lock (items)
                    {
                        copiedItems = items.Distinct(AutoCompleteItemTextComparer.Instance).ToArray();
                    }

                    if (copiedItems.Any())
                    {
                        editor.BeginInvoke(new Action(() => { Popup.Show(position, copiedItems, filterString); }), null);
                    }
                }
            }
            else if (!asyncOpInProgress) // if autocomplete is happening, then there doesn't need to be any items to show
            {
                Close();
            }
        }

        /// <summary>
        /// Column items; with namedParameter the text starts with the quoted column name and ", "
        /// before the reference, and OrderText is "Table|Name".
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForColumns(IEnumerable<DaxColumn> columns, int priority, bool namedParameter = false) =>
            columns.Select(c =>
            new AutoCompleteItem()
            {
                DisplayText = c.GetDisplayRef(formatOptions),
                AdditionalDisplayText = c.DataType.ToString(),
                ReplaceText = (namedParameter ? "\"" + c.Name + "\", " : "") + c.GetRef(formatOptions),
                OrderText = c.TableName + "|" + c.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = c.IsExtensionColumn ? "Extension Column" : "Column",
                Tag = c
            });

        /// <summary>
        /// Each item also inserts a quoted subtotal name: for a reference of 6 characters and a
        /// name of 3, the anchor is 9 and the caret 18, which selects the "Amt total" text.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForTotalColumns(IEnumerable<Column> columns) =>
            columns.Select(c =>
            new AutoCompleteItem()
            {
                DisplayText = c.GetDisplayRef(formatOptions),
                AdditionalDisplayText = c.DataType.ToString(),
                ReplaceText = c.GetRef(formatOptions),
                OrderText = c.Table.Name + "|" + c.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = 5,
                TooltipTitle = "Column",
                Tag = c,
                Insertion = (aci) =>
                new AutoCompleteInsertionDetails()
                {
                    ReplaceText = aci.ReplaceText + ", \"" + (aci.Tag as Column).Name + " total\"",
                    AfterInsertionAnchor = aci.ReplaceText.Length + 3,
                    AfterInsertionCaret = aci.ReplaceText.Length + (aci.Tag as Column).Name.Length + 9
                }
            });

        /// <summary>
        /// Row-number columns are never offered.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForColumns(IEnumerable<Column> columns, int priority)
        {
            return columns.Where(c => c.Type != ColumnType.RowNumber).Select(c => GetACItemForColumn(c, priority));
        }

        private AutoCompleteItem GetACItemForColumn(Column column, int priority)
        {
            return new AutoCompleteItem()
            {
                DisplayText = column.GetDisplayRef(formatOptions),
                AdditionalDisplayText = column.DataType.ToString(),
                ReplaceText = column.GetRef(formatOptions),
                OrderText = column.Table.Name + "|" + column.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = "Column",
                Tag = column
            };
        }

        /// <summary>
        /// Model measures, plus query-defined measures without errors when the query declares any.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(
            int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            if (queryNode != null && queryNode.MeasureDeclarations.Count > 0)
            {
                return GetACItemsForMeasures(model.Tables.SelectMany(t => t.Measures), priority, fullyQualified, namedParameter).
                    Concat(GetACItemsForMeasures(queryNode.MeasureDeclarations.Where(mdn => !mdn.HasError), priority, fullyQualified, namedParameter));
            }

            return GetACItemsForMeasures(model.Tables.SelectMany(t => t.Measures), priority, fullyQualified, namedParameter);
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(IEnumerable<Measure> measures, int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            return measures.Select(m =>
                new AutoCompleteItem()
                {
                    DisplayText = fullyQualified ? m.Table.Name + "[" + m.Name + "]" : "[" + m.Name + "]",
                    ReplaceText = (namedParameter ? "\"" + m.Name + "\", " : "") + m.GetRef(fullyQualified, formatOptions),
                    OrderText = m.Name,
                    ItemType = AutoCompleteItemType.Measure,
                    Priority = priority,
                    TooltipTitle = "Measure",
                    Tag = m
                });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForMeasures(IEnumerable<MeasureDeclarationNode> measures, int priority, bool fullyQualified = false, bool namedParameter = false)
        {
            return measures.Select(m =>
                new AutoCompleteItem()
                {
                    DisplayText = fullyQualified ? m.Table.Name + "[" + m.MeasureName + "]" : "[" + m.MeasureName + "]",
                    ReplaceText = (namedParameter ? "\"" + m.MeasureName + "\", " : "") + (fullyQualified ? m.Table.GetRef(formatOptions) + "[" + m.MeasureName.Replace("]", "]]") + "]" : "[" + m.MeasureName.Replace("]", "]]") + "]"),
                    OrderText = m.MeasureName,
                    ItemType = AutoCompleteItemType.Measure,
                    Priority = priority,
                    TooltipTitle = "Measure",
                    Tag = m
                });
        }


        private IEnumerable<AutoCompleteItem> GetACItemsForVariations(IEnumerable<Column> columnVariations, int priority)
        {
            // The display text starts with a dot to match the typed context, while only the
            // bracketed name is inserted.
            return columnVariations.Select(c => new AutoCompleteItem()
            {
                DisplayText = ".[" + c.Name + "]",

                ReplaceText = "[" + c.Name.Replace("]", "]]") + "]",

                OrderText = c.Name,
                ItemType = AutoCompleteItemType.Column,
                Priority = priority,
                TooltipTitle = "Column",
                Tag = c
            });
        }

        private AutoCompleteItem GetACItemForKpi(Measure measure, string name, int priority)
        {
            return new AutoCompleteItem()
            {
                DisplayText = "[" + name + "]",

                ReplaceText = "[" + name.Replace("]", "]]") + "]",
                OrderText = name,
                ItemType = AutoCompleteItemType.KPI,
                Priority = priority,
                TooltipTitle = "KPI Expression",
                Tag = measure.KPI ?? (object)measure
            };
        }

        /// <summary>
        /// AllDefinedExpressions offers only the status, trend and goal parts that have an
        /// expression, AllKpis offers all three for each measure with a KPI, and AllMeasures offers
        /// them for every measure, for example "[_Sales Status]".
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForKpis(int priority)
        {
            switch (settings.KpiAutoCompleteMode)
            {
                case KpiAutoCompleteMode.AllDefinedExpressions:
                    foreach (var kpi in model.Measures().Where(i => i.KPI != null).Select(o => o.KPI))
                    {
                        if (!string.IsNullOrEmpty(kpi.StatusExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Status", priority);
                        if (!string.IsNullOrEmpty(kpi.TrendExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Trend", priority);
                        if (!string.IsNullOrEmpty(kpi.TargetExpression))
                            yield return GetACItemForKpi(kpi.Measure, "_" + kpi.Measure.Name + " Goal", priority);
                    }
                    break;
                case KpiAutoCompleteMode.AllKpis:
                    foreach (var m in model.Measures().Where(p => p.KPI != null))
                    {
                        yield return GetACItemForKpi(m, "_" + m.Name + " Status", priority);
                        yield return GetACItemForKpi(m, "_" + m.Name + " Trend", priority);
                        yield return GetACItemForKpi(m, "_" + m.Name + " Goal", priority);
                    }
                    break;
                case KpiAutoCompleteMode.AllMeasures:
                    foreach (var m in model.Measures())
                    {
                        yield return GetACItemForKpi(m, "_" + m.Name + " Status", priority);
                        yield return GetACItemForKpi(m, "_" + m.Name + " Trend", priority);
                        yield return GetACItemForKpi(m, "_" + m.Name + " Goal", priority);
                    }
                    break;
            }
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForTables(IEnumerable<Table> tables, int priority)
        {
            return tables.Select(t =>
                new AutoCompleteItem
                {
                    DisplayText = t.Name ?? "",
                    ReplaceText = t.GetRef(formatOptions),
                    OrderText = t.Name,
                    ItemType = AutoCompleteItemType.Table,
                    Priority = priority,
                    TooltipTitle = "Table",
                    Tag = t
                });
        }

        /// <summary>
        /// Tables declared in the query; none outside Query mode.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForQueryScopedTables(int priority)
        {
            if (queryNode == null)
            {
                return Enumerable.Empty<AutoCompleteItem>();
            }

            return queryNode.TableDeclarations.Select(t =>
                new AutoCompleteItem
                {
                    DisplayText = t.TableName ?? "",
                    ReplaceText = FormattingUtil.GetTableRef(t.TableName, formatOptions),
                    OrderText = t.TableName,
                    ItemType = AutoCompleteItemType.Table,
                    Priority = priority,
                    TooltipTitle = "Table",
                    Tag = t
                });
        }


        private IEnumerable<AutoCompleteItem> GetACItemsForTables(int priority)
        {
            return GetACItemsForTables(model.Tables, priority).
                Concat(GetACItemsForQueryScopedTables(priority));
        }

        /// <summary>
        /// Variables visible at the node, filtered by result type; the variable whose definition
        /// encloses the node is removed, and the last one remaining is preselected.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForVariables(DaxBaseNode node, ResultType resultType, int priority)
        {
            var vars = node.GetVariables().
                Where(v =>
                      (resultType.HasFlag(ResultType.Numeric) && v.Result.IsScalar && v.Result.DataType.IsNumeric()) ||
                      (resultType.HasFlag(ResultType.String) && v.Result.IsScalar && v.Result.DataType == DataType.String) ||
                      (resultType.HasFlag(ResultType.Date) && v.Result.IsScalar && v.Result.DataType == DataType.DateTime) ||
                      (resultType.HasFlag(ResultType.Table) && v.Result.IsTable)).ToList();

            // special case: we are within the definition of a variable -> remove that particular variable as well
            if (node.GetFirstAncestor<VariableDeclarationNode>() is VariableDeclarationNode variableDeclaration)
                vars.Remove(variableDeclaration.Variable);

            var lastVar = vars.LastOrDefault();

            return vars.Select(v =>
                new AutoCompleteItem()
                {
                    DisplayText = v.Name,
                    AdditionalDisplayText = v.Result.DataType.ToString(),
                    ReplaceText = v.Name,
                    OrderText = v.Name,
                    ItemType = AutoCompleteItemType.Variable,
                    Priority = priority,
                    TooltipTitle = "Variable",
                    Tag = v,
                    DefaultSelect = v == lastVar
                });
        }

        /// <summary>
        /// Filters function metadata by return type, and leaves out not-recommended and deprecated
        /// functions unless the settings allow them.
        /// </summary>
        private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(ResultType resultType, int priority)
        {
            return GetACItemsForFunctions(priority,
                DaxMetadata.Functions.Values.Where(f =>
                    ((resultType.HasFlag(ResultType.Table) && DaxMetadata.ReturnsTable(f)) ||
                     (resultType.HasFlag(ResultType.Numeric) && DaxMetadata.ReturnsNumeric(f)) ||
                     (resultType.HasFlag(ResultType.String) && DaxMetadata.ReturnsText(f)) ||
                     (resultType.HasFlag(ResultType.Date) && DaxMetadata.ReturnsDate(f))) &&
                    (settings.ShowNotRecommendedFunctions || (!f.NotRecommended && !f.Deprecated))));
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(int priority, IEnumerable<FunctionMetadata> functions)
        {
            // Functions newer than the engine's AsVersion are left out.
            return functions.Where(f => f.AsVersion <= editor.SemanticEngineFeatures.AsVersion).Select(f =>
                new AutoCompleteItem()
                {
                    DisplayText = f.Name,
                    ReplaceText = f.Name,
                    OrderText = f.Name,
                    ItemType = AutoCompleteItemType.Function,
                    Priority = priority,
                    TooltipTitle = f.Name,
                    TooltipDescription = f.Description,
                    Tag = f
                });
        }

        private IEnumerable<AutoCompleteItem> GetACItemsForFunctions(int priority, params int[] functions)
        {
            return GetACItemsForFunctions(priority, functions.Select(f => DaxMetadata.Functions[f]));
        }

        /// <summary>
        /// Writes the chosen item over the range from replaceFrom and positions the caret; does
        /// nothing while the popup is hidden.
        /// </summary>
        public void Complete(AutoCompleteItem item)
        {
            if (State == State.Hidden)
                return;

            // Usage counts feed preselection later in the session; for example, picking SUM three
            // times gives it a score of 3.
            if (settings.PreselectFromPastUsage)
            {
                // if not simple auto-completion - store
                if (!string.IsNullOrEmpty(filterString))
                    sessionSearchItemMap[filterString] = item.DisplayText;

                if (sessionItemScoreMap.ContainsKey(item.DisplayText))
                    sessionItemScoreMap[item.DisplayText] = sessionItemScoreMap[item.DisplayText] + 1;
                else
                    sessionItemScoreMap[item.DisplayText] = 1;
            }

            Close();

            // Everything from here to the reset below runs with change events ignored.
            suspendAutoComplete = true;
            var details = item.Insertion?.Invoke(item);
            var replaceText = details?.ReplaceText ?? item.ReplaceText;
            var afterInsertAnchor = details?.AfterInsertionAnchor ?? item.AfterInsertionAnchor;
            var afterInsertCaret = details?.AfterInsertionCaret ?? item.AfterInsertionCaret;
            bool addFnParen = false;

            // handle quoted identifiers
            var posToken = DaxParserHelper.GetTokenAtPos(editor.Tokens, editor.Position);
            // If the caret sits before a closing quote or bracket, replacement runs through that
            // character so it is not left doubled.
            var end = IsQuotedRight(posToken) ? posToken.StopIndex + 1 : editor.Position;

            bool moveCaretBack = false;

            // add paren for functions
            if (item.ItemType == AutoCompleteItemType.Function)
            {
                replaceText += formatOptions.SpaceAfterFunction ? " ()" : "()";
                addFnParen = true;
                // A function without parameters moves the caret after the closing paren.
                moveCaretBack = (item.Tag as FunctionMetadata).Parameters.Length == 0;
            }

            // For "SUM()" (length 5) the caret goes to 4, between the parens; for a function with
            // no parameters it goes to 5.
            var newPos = replaceText.Length - (addFnParen ? 1 : 0) + (moveCaretBack ? 1 : 0);

            editor.PerformAutoComplete(replaceFrom, end, replaceText, replaceFrom + newPos);

            // user can control anchor: by default cursor is within ()
            if (afterInsertAnchor != 0 || afterInsertCaret != 0)
            {
                // Negative offsets count back from the end of the insertion and positive ones
                // forward from replaceFrom; a zero caret with a larger anchor puts the caret at
                // the end.
                var caret = replaceFrom + (afterInsertCaret < 0 || ((afterInsertAnchor > afterInsertCaret) && afterInsertCaret == 0) ? newPos : 0) +
                    afterInsertCaret;
                var anchor = replaceFrom + (afterInsertAnchor < 0 ? newPos : 0) + afterInsertAnchor;
                editor.SetSelection(caret, anchor);
            }
            suspendAutoComplete = false;
            // -1 marks that no replace range is active.
            replaceFrom = -1;
            if (pos > 0)
            {
                // Feeds the character at pos-1 back through HandleEditorCharAdded after
                // re-tokenizing, so the context after the inserted function is evaluated again.
                if (item.ItemType == AutoCompleteItemType.Function && settings.AutoCompleteMode == AutoCompleteMode.Open)
                {
                    var s = editor.GetTextRange(pos - 1, 1);
                    editor.Tokenize();
                    HandleEditorCharAdded(s[0]); // show parameter info
                }
            }
        }

        internal void DoEscape()
        {
            this.Close();
        }

        /// <summary>
        /// Returns true when the popup consumed the key; it acts only while the popup is visible,
        /// and navigation keys with modifiers close the popup and go to the editor.
        /// </summary>
        private bool InternalKeyDown(KeyEventArgs e)
        {
            if (!Popup.Visible)
                return false;

            if (e.KeyCode == Keys.Tab || e.KeyCode == Keys.Return)
            {
                if (Popup.SelectedItem != null)
                {
                    editor.AutoComplete(Popup.SelectedItem);
                    return true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                DoEscape();
                return true;
            }
            else if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down || e.KeyCode == Keys.PageUp || e.KeyCode == Keys.PageDown)
            {
                if (e.Modifiers != 0)
                {
                    Close();
                }
                else
                {
                    Popup.HandleKey(e);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Raised only when Close actually hides a visible popup.
        /// </summary>
        public event EventHandler Closed;

        /// <summary>
        /// Resets the popup state; replaceFrom is kept, and Hide and Closed happen only when the
        /// popup is visible.
        /// </summary>
        public void Close()
        {
            Log("Close");
            isVisible = false;
            filterString = "";
            calltipInfo = null;

            if (Popup.Visible)
            {
                Popup.Hide();
                Closed?.Invoke(this, new EventArgs());
            }
        }
    }
}
