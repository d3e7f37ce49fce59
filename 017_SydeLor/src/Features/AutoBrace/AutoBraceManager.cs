/*
 * Inserts a matching closing char when an opening char is typed, and keeps a stack of the pairs it
 * inserted so later keys can act on them. HandleKeyPress arms the selection-wrap fields that the
 * next InternalAddChar reads, so for one key it must run before HandleCharAdded. HandleCharAdded
 * then inserts the closing text and pushes a record. HandleInsert and HandleDelete shift the
 * recorded positions as the text changes, and selection moves pop records the caret has left.
 * Suspend and Resume pause all tracking.
 */
using Dax.Analyzer.Util;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Designer;
using SydeLor.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace SydeLor.Features.AutoBrace
{
    [Localizable(false)]
    public class AutoBraceManager
    {
        public ITextEditor Editor { get; }

        /// <summary>
        /// AutoBrace.AutoBraceIndex indexes into this list, so reordering it while pairs are
        /// tracked changes which definition each record refers to.
        /// </summary>
        public AutoBraceConfiguration AutoBraceConfiguration { get; private set; } = new AutoBraceConfiguration();

        /// <summary>
        /// Called with the typed char after HandleKeyPress types over a stop char; suspendCharAdded
        /// is set around the call so HandleCharAdded returns at once if reached through it.
        /// </summary>
        private readonly Action<char> charAddedDelegate;

        /// <summary>
        /// Innermost, most recently pushed pair on top; enumeration runs from top to bottom.
        /// </summary>
        private Stack<AutoBrace> autoBraces = new Stack<AutoBrace>();

        public IAutoBraceSettings Settings { get; set; } = new AutoBraceSettings();

        public AutoBraceManager(ITextEditor editor, Action<char> charAddedDelegate)
        {
            Editor = editor;
            this.charAddedDelegate = charAddedDelegate;
        }

        public event EventHandler<BeforeAutoBraceEventArgs>? BeforeAutoBrace;
        public event EventHandler<BeforeSelectionWrapEventArgs>? BeforeSelectionWrap;

        private bool IsAutoBraceChar(char chr) => AutoBraceConfiguration.Any(ab => (ab.StartChar == chr) || (ab.StopChar == chr) || ab.EscapeChars.Contains(chr));

        /// <summary>
        /// Shifts tracked positions for an edit that replaced [startPosition, endPosition) with
        /// newLength chars. Only boundaries strictly after startPosition move, so text inserted
        /// exactly at a Start falls inside the pair. Example: deleting 2 chars at 5 passes (5, 7,
        /// 0), giving an adjustment of -2, and a record with Start 8 and Stop 12 becomes 6 and 10.
        /// </summary>
        public void AdjustAutoBraces(int startPosition, int endPosition, int newLength)
        {
            if (suspendCount > 0)
                return;

            var adjustment = newLength - (endPosition - startPosition);
            if (adjustment == 0)
                return;

            foreach (var autoBrace in autoBraces)
            {
                if (startPosition < autoBrace.Start)
                    autoBrace.Start += adjustment;

                if (startPosition < autoBrace.Stop)
                    autoBrace.Stop += adjustment;
            }
        }

        /// <summary>
        /// Nesting counter, so each Suspend needs a matching Resume; while it is above zero, edits
        /// are not tracked and the key and char handlers do nothing.
        /// </summary>
        private int suspendCount = 0;
        public void Suspend() => suspendCount++;
        public void Resume() => suspendCount--;

        public IReadOnlyCollection<AutoBrace> AutoBraces => autoBraces;

        /// <summary>
        /// As InternalAddChar sets them, Start is the position just after the start char and Stop
        /// the position just after the stop char. Example: "(" at 9 with the caret at 10 and ")"
        /// inserted at 10 gives Start 10 and Stop 11.
        /// </summary>
        public class AutoBrace
        {
            public int AutoBraceIndex;
            public int StartChar;
            public int StopChar;
            public int Start;
            public int Stop;
            public bool AutoBraceWithin;
        }

        private class AutoBraceSettings : IAutoBraceSettings
        {
            public bool AutoBraceEnabled { get; set; } = true;
            public bool WrapSelection { get; set; } = true;
        }

        private bool enabled => Settings.AutoBraceEnabled && suspendCount==0;

        /// <summary>
        /// Returns the topmost record overlapping [rangeFrom, rangeUntil]; comparing with Start - 1
        /// lets a range that touches the start char itself match.
        /// </summary>
        private AutoBrace? GetAutoBrace(int rangeFrom, int rangeUntil)
        {
            return autoBraces.FirstOrDefault(ab => (rangeUntil >= (ab.Start - 1)) && (rangeFrom < ab.Stop));
        }

        /// <summary>
        /// Pops from the top until the caret lies in [Start, Stop) of the top record, so leaving an
        /// inner pair drops it while enclosing pairs that still hold the caret stay.
        /// </summary>
        private void AutoBrace_PopInvalid()
        {
            while (autoBraces.Count > 0)
            {
                var intop = autoBraces.Peek();
                if (Editor.Position >= intop.Start && Editor.Position < intop.Stop)
                    break;
                autoBraces.Pop();
            }
        }

        /// <summary>
        /// Autocomplete text may replace the pair when its first and last chars match the pair, or
        /// when it ends in ']' over a [] or '' pair. The text must be non-empty, because First and
        /// Last throw on an empty sequence.
        /// </summary>
        private bool IsInterchangableAutoBrace(AutoBrace brace, string text)
        {
            if (text.First() == brace.StartChar && text.Last() == brace.StopChar)
                return true;
            if (text.Last() == ']' && brace.StartChar == '[' && brace.StopChar == ']')
                return true;
            if (text.Last() == ']' && brace.StartChar == '\'' && brace.StopChar == '\'')
                return true;
            return false;
        }

        private void InternalAddChar(char c)
        {
            var position = Editor.Position;

            var atStartOfDocument = position == 1;

            var afterCharOfDocument = Editor.Text.Length;

            var escape = 0;

            var charToEscape =
                atStartOfDocument
                ? Editor.GetCharAt(position)
                : Editor.GetCharAt(position - 2);

            var previousChar = Editor.GetCharAt(position);

            var inAutoBrace =
                autoBraces.Count > 0
                ? AutoBraceConfiguration[autoBraces.Peek().AutoBraceIndex]
                : null;

            // Typing an escape char of the enclosing pair ends that pair: the char at the caret is
            // removed, the stop char is inserted one position back, and the record is popped.
            // noAutoPop keeps HandleInsert and HandleDelete from shifting or popping records
            // during these two edits, and escape moves the later insert one position on.
            if (inAutoBrace is not null && inAutoBrace.EscapeChars.Contains(c))
            {
                noAutoPop = true;
                Editor.DeleteRange(position, 1);
                Editor.InsertText(position - 1, ((char)autoBraces.Peek().StopChar).ToString());
                noAutoPop = false;
                escape = 1;
                autoBraces.Pop();
            }

            // A pair whose definition disallows nested bracing gets no new auto-closing inside it.
            if (autoBraces.Count > 0)
            {
                var topOfStack = autoBraces.Peek();
                if (!topOfStack.AutoBraceWithin)
                    return;
            }

            // Looks ahead only to just before the enclosing pair's stop char, or to the end of the
            // current line when no pair is tracked.
            var endOfMap =
                autoBraces.Count > 0
                ? autoBraces.Peek().Stop - 1
                : Editor.GetCurrentLine().EndPosition;

            var stopCharTest = endOfMap - Editor.Position;

            if (stopCharTest < 0) // system error: incorrect start/stop char mapping
                return;

            var restofLine = Editor.GetTextRange(Editor.Position, stopCharTest);

            // The event starts cancelled when anything but whitespace follows the caret, and
            // handlers may reset Cancel; a pending selection wrap goes ahead even when it is
            // cancelled.
            var beforeAutoBraceEvent = new BeforeAutoBraceEventArgs(inAutoBrace, position, restofLine);

            BeforeAutoBrace?.Invoke(this, beforeAutoBraceEvent);
            if (beforeAutoBraceEvent.Cancel && !wrapSelection)
                return;

            for (int i = 0; i < AutoBraceConfiguration.Count; i++)
            {
                var ab = AutoBraceConfiguration[i];

                if (ab.StartChar == c)
                {
                    // Example: PaddingLeft 1, PaddingRight 1 and stop ')' typed with the caret at
                    // 10, not wrapping, inserts "  )" at 10, records Start 10 and Stop 13, and
                    // puts the caret at 11, between the spaces.
                    var insertText = wrapSelection
                        ? $"{new string(' ', ab.PaddingLeft)}{wrapSelectionText}{new string(' ', ab.PaddingRight)}{ab.StopChar}"
                        : $"{new string(' ', ab.PaddingLeft + ab.PaddingRight)}{ab.StopChar}";

                    Editor.InsertText(position + escape, insertText);

                    autoBraces.Push(new AutoBrace
                    {
                        AutoBraceIndex = i,
                        StartChar = ab.StartChar,
                        StopChar = ab.StopChar,
                        Start = position + escape,
                        Stop = position + escape + insertText.Length,
                        AutoBraceWithin = ab.NestedBracing
                    });

                    if (wrapSelection)
                    {
                        // Reselects the wrapped text, shifted past the start char and the left
                        // padding, with the caret at the same end it had before the key.
                        Editor.SetSelection(
                        caret: wrapCaretBeforeAnchor ? (wrapSelectionStart + ab.PaddingLeft + 1) /* start of selected text */: wrapSelectionEnd + ab.PaddingLeft + ab.PaddingRight + 1 /* end of selected text */ ,
                        anchor: wrapCaretBeforeAnchor ? (wrapSelectionEnd + ab.PaddingLeft + ab.PaddingRight + 1) /* end of selected text */ : wrapSelectionStart + ab.PaddingLeft + 1 /* start of selected text */ );
                    }
                    else
                    {                        
                        Editor.Position = position + ab.PaddingLeft + escape;
                    }
                }
            }
        }

        private bool wrapSelection;

        private string? wrapSelectionText;
        private int wrapSelectionStart;
        private int wrapSelectionEnd;
        private bool wrapCaretBeforeAnchor;
        private bool suspendCharAdded;

        /// <summary>
        /// Returns true when it has handled the key itself, either by wrapping with auto-closing
        /// off or by typing over a pending stop char; otherwise it may only arm wrapSelection for
        /// InternalAddChar.
        /// </summary>
        public bool HandleKeyPress(char c)
        {
            wrapSelection = false;

            if (suspendCount > 0)
                return false;

            if (!enabled && !Settings.WrapSelection)
                return false;               

            var foundStart = AutoBraceConfiguration.FirstOrDefault(ab => ab.StartChar == c);
            var foundStop = AutoBraceConfiguration.FirstOrDefault(ab => ab.StopChar == c);

            if (foundStop == null && foundStart == null)
                return false;

            if (foundStart != null && Settings.WrapSelection && Editor.SelectionStart < Editor.SelectionEnd)
            {
                var beforeSelectionWrap = new BeforeSelectionWrapEventArgs(foundStart);
                BeforeSelectionWrap?.Invoke(this, beforeSelectionWrap);
                if (!beforeSelectionWrap.Cancel)
                {
                    wrapSelectionText = Editor.GetTextRange(Editor.SelectionStart, Editor.SelectionEnd - Editor.SelectionStart);
                    wrapSelectionStart = Editor.SelectionStart;
                    wrapSelectionEnd = Editor.SelectionEnd;
                    wrapCaretBeforeAnchor = Editor.Position == Editor.SelectionStart;

                    if (!enabled) // autobracing disabled, but wrapping is enabled
                    {
                        Editor.BeginUndoAction();
                        // Replacing the selection with the typed char forms its own undo step,
                        // separate from inserting the wrapped text.
                        Editor.ReplaceRange(Editor.SelectionStart, Editor.SelectionEnd, c.ToString(), true);
                        Editor.EndUndoAction();

                        Editor.BeginUndoAction();
                        Editor.InsertText(wrapSelectionStart + 1, wrapSelectionText + foundStart.StopChar);
                        if (wrapCaretBeforeAnchor)
                        {
                            Editor.SetSelection(wrapSelectionStart + 1, wrapSelectionStart + 1 + wrapSelectionText.Length);
                        }
                        else
                        {
                            Editor.SetSelection(wrapSelectionStart + 1 + wrapSelectionText.Length, wrapSelectionStart + 1);
                        }
                        Editor.EndUndoAction();
                        return true;
                    }
                    wrapSelection = true;
                }
            }
            if (foundStop == null)
                return false;

            var inAutoBrace =
                autoBraces.Count > 0
                ? AutoBraceConfiguration[autoBraces.Peek().AutoBraceIndex]
                : null;

            if (inAutoBrace == null)
                return false;

            if (inAutoBrace.StopChar == c)
            {
                // Typing the pair's stop char skips over the existing one when only whitespace
                // lies between the caret and it: the caret moves to Stop, past that stop char, and
                // the record is popped.
                var isWhiteSpaceToStopChar = string.IsNullOrWhiteSpace(Editor.GetTextRange(Editor.Position, autoBraces.Peek().Stop - Editor.Position - 1));
                if (isWhiteSpaceToStopChar)
                {
                    var reposition = autoBraces.Peek().Stop - Editor.Position;
                    Editor.Position += reposition;
                    autoBraces.Pop();
                    suspendCharAdded = true;
                    charAddedDelegate(c);
                    suspendCharAdded = false;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lets an autocomplete insertion also replace an auto-inserted closing char. When the text
        /// fits an overlapping pair, the returned end is that pair's Stop instead of untilPos, and
        /// the record is popped only if it is on top.
        /// </summary>
        public int AdjustAutoCompleteInsertion(int fromPos, int untilPos, string text)
        {
            var autobrace = GetAutoBrace(fromPos, untilPos);
            if (autobrace != null)
            {
                var found = IsInterchangableAutoBrace(autobrace, text);
                if (found)
                {
                    if (autobrace == autoBraces.Peek())
                        autoBraces.Pop();

                    return autobrace.Stop;
                }
            }
            return untilPos;
        }

        public void HandleUpdateUI(UpdateChange change)
        {
            if ((change == UpdateChange.Selection) && enabled && (autoBraces.Count > 0))
            {
                AutoBrace_PopInvalid();
            }
        }        

        /// <summary>
        /// The whole auto-closing edit forms one undo action.
        /// </summary>
        public void HandleCharAdded(char c) // called to handle autobrace behaviours from keypress events...
        {
            if (suspendCharAdded)
                return;

            if (enabled && IsAutoBraceChar(c))
            {
                Editor.BeginUndoAction();
                InternalAddChar(c);
                Editor.EndUndoAction();
            }
        }

        /// <summary>
        /// Registers a pair inserted elsewhere. It is ignored unless a definition has exactly this
        /// start and stop char, and it always allows nested bracing.
        /// </summary>
        public void AddAutoBrace(char startChar, char stopChar, int startPos, int stopPos)
        {
            var autoBraceIndex = AutoBraceConfiguration.FirstIndexOf(ab => ab.StartChar == startChar && ab.StopChar == stopChar);
            if (autoBraceIndex < 0)
                return;

            autoBraces.Push(new AutoBrace
            {
                AutoBraceIndex = autoBraceIndex,
                StartChar = startChar,
                StopChar = stopChar,
                AutoBraceWithin = true,
                Start = startPos,
                Stop = stopPos
            });
        }

        /// <summary>
        /// When the char before the caret is the top pair's start char and only whitespace lies
        /// between it and the stop char, deletes from after the start char through the stop char,
        /// leaving the start char. Example: "(" at 9 with Start 10 and Stop 11 gives total 2 and
        /// text "()", and deletes 1 char at 10.
        /// </summary>
        public bool HandleBackspace()
        {
            if (autoBraces.Count == 0 || Editor.Position <= 0)
                return false;

            var topAutoBrace = autoBraces.Peek();
            if (topAutoBrace.StartChar == Editor.GetCharAt(Editor.Position - 1))
            {
                var line = Editor.GetCurrentLine();
                var total = topAutoBrace.Stop - topAutoBrace.Start + 1;
                if (total >= 2)
                {
                    var text = Editor.GetTextRange(topAutoBrace.Start - 1, total);
                    if (text.Length > (total - 1) && text[0] == topAutoBrace.StartChar && text[total - 1] == topAutoBrace.StopChar)
                        if (text.Skip(1).Take(total - 2).All(c => char.IsWhiteSpace(c)))
                        {
                            Editor.DeleteRange(topAutoBrace.Start, total - 1);
                            return true;
                        }
                }
            }
            return false;
        }

        /// <summary>
        /// Shifts records for the removed text and drops those the caret has left, except while
        /// auto-closing is off or InternalAddChar is rewriting an escape.
        /// </summary>
        public void HandleDelete(int position, string text)
        {
            if (suspendCount > 0)
                return;

            if (!noAutoPop && enabled)
            {
                AdjustAutoBraces(position, position + text.Length, 0);
                AutoBrace_PopInvalid();
            }
        }

        private bool noAutoPop = false;

        /// <summary>
        /// Only shifts positions, and does so even while auto-closing is off.
        /// </summary>
        public void HandleInsert(int position, string text)
        {
            if (suspendCount > 0)
                return;

            if (!noAutoPop)
            {
                AdjustAutoBraces(position, position, text.Length);
            }
        }
    }
}
