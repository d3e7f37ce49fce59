/*
 * Extension helpers over the editor abstractions. When the editor is a Daxscilla control, indent,
 * line, insert and delete calls go straight to it; otherwise they are carried out through GetLine
 * and ReplaceRange. PerformAutoComplete lets the auto-brace manager adjust the end of the replaced
 * range, then makes the replacement and brace registration one undo action. ApplyDaxDefaults
 * resets an auto-brace list to five DAX pairs.
 */
using System.Linq;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Designer;

namespace SydeLor.Utilities
{
    internal static class TextEditorExtensions
    {
        public static void PerformAutoComplete(this IAutoBraceCapableTextEditor editor, int fromPos, int untilPos, string text, int finalCursorPosition)
        {
            // When no auto-brace manager is present, the original untilPos is kept.
            untilPos = editor.AutoBraceManager?.AdjustAutoCompleteInsertion(fromPos, untilPos, text) ?? untilPos;

            // Grouping the replacement, cursor move and brace registration lets a single undo
            // revert the whole completion.
            editor.BeginUndoAction();
            editor.ReplaceRange(fromPos, untilPos, text, true);
            editor.Position = finalCursorPosition;
            if (text.Contains("("))
            {
                // Registers the inserted parentheses as an auto-brace pair, each position one past
                // its brace. Example: inserting "SUM()" at 10 gives 14 and 15.
                editor.AutoBraceManager?.AddAutoBrace('(', ')', fromPos + text.IndexOf('(') + 1, fromPos + text.IndexOf(')') + 1);
            }

            editor.EndUndoAction();
        }

        public static int GetIndent(this ITextEditor editor, int line)
        {
            if (editor is Daxscilla scintilla)
            {
                return scintilla.GetIndent(line);
            }

            var l = editor.GetLine(line);
            return l.Indentation;
        }

        public static void SetIndent(this ITextEditor editor, int line, int indent, IDaxFormattingOptions options)
        {
            if (editor is Daxscilla scintilla)
            {
                scintilla.SetIndent(line, indent);
                return;
            }

            var l = editor.GetLine(line);

            if (l != null)
            {
                // Replaces the existing leading whitespace, from the line start for Indentation
                // characters, with a newly built indent string.
                editor.ReplaceRange(l.Position, l.Position + l.Indentation, FormattingUtil.IndentString(indent, options), true);
            }
        }

        public static ILine GetCurrentLine(this ITextEditor editor)
        {
            if (editor is Daxscilla scintilla)
            {
                return new LineWrapper(scintilla.Lines[scintilla.CurrentLine]);
            }

            return editor.GetLine(editor.LineFromPosition(editor.Position));
        }


        public static void InsertText(this ITextEditor editor, int position, string text)
        {
            if (editor is Daxscilla scintilla)
            {
                scintilla.InsertText(position, text);
                return;
            }

            // The flag passed is true only when the caret lies after the insertion point.
            editor.ReplaceRange(position, position, text, editor.Position > position);
        }

        public static void DeleteRange(this ITextEditor editor, int position, int length)
        {
            if (editor is Daxscilla scintilla)
            {
                scintilla.DeleteRange(position, length);
                return;
            }

            // Deleting is a replacement with empty text; the flag is true when the caret is at or
            // after the end of the deleted span.
            editor.ReplaceRange(position, position + length, "", editor.Position >= position + length);
        }

        /// <summary>
        /// Assigns a list of <see cref="AutoBraceCharConfiguration"/> with the Dax defaults: {}, (), "", '', [].
        /// </summary>
        public static void ApplyDaxDefaults(this AutoBraceConfiguration config)
        {
            // Clearing first means repeated calls leave exactly five pairs.
            config.Clear();

            var curly = new AutoBraceCharConfiguration();
            var parens = new AutoBraceCharConfiguration();
            var doubleQuotes = new AutoBraceCharConfiguration();
            var singleQuotes = new AutoBraceCharConfiguration();
            var squareBrackets = new AutoBraceCharConfiguration();

            curly.StartChar = '{';
            curly.StopChar = '}';

            parens.StartChar = '(';
            parens.StopChar = ')';

            // The quote and bracket pairs turn off nested bracing, so only curly braces and
            // parentheses allow auto braces inside them.
            doubleQuotes.NestedBracing = false;
            doubleQuotes.StartChar = '"';
            doubleQuotes.StopChar = '"';

            singleQuotes.NestedBracing = false;
            singleQuotes.StartChar = '\'';
            singleQuotes.StopChar = '\'';
            singleQuotes.EscapeChars = new char[] { '[' };

            squareBrackets.NestedBracing = false;
            squareBrackets.StartChar = '[';
            squareBrackets.StopChar = ']';

            config.Add(curly);
            config.Add(parens);
            config.Add(doubleQuotes);
            config.Add(singleQuotes);
            config.Add(squareBrackets);
        }
    }
}
