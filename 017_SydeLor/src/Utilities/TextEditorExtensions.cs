/*
 * Editor helpers that delegate to IDaxscillaTextEditor when the editor implements it, and
 * otherwise do the same work with GetLine, Position and ReplaceRange. PerformAutoComplete replaces
 * the typed range with the completion inside one undo action and registers the inserted
 * parentheses with the auto-brace manager. ApplyDaxDefaults fills an auto-brace configuration with
 * DAX's pairing characters.
 */
using System;
using System.ComponentModel;
using System.Linq;

using SydeLor.Designer;

using SydeLor.Configuration;
using SydeLor.Contracts;

namespace SydeLor.Utilities;

[Localizable(false)]
public static class TextEditorExtensions
{
    public static void PerformAutoComplete(this IAutoBraceCapableTextEditor editor, int fromPos, int untilPos, string text, int finalCursorPosition)
    {
        // Without an auto-brace manager, the original end position is used unchanged.
        untilPos = editor.AutoBraceManager?.AdjustAutoCompleteInsertion(fromPos, untilPos, text) ?? untilPos;

        // Grouping the replacement, the caret move and the brace registration lets a single undo
        // revert the whole completion.
        editor.BeginUndoAction();
        ((ITextEditor)editor).ReplaceRange(fromPos, untilPos, text, true);
        editor.Position = finalCursorPosition;

        if (text.Contains('('))
        {
            // Each position falls just after its paren: fromPos 10 with the text SUM() gives 14
            // for '(' and 15 for ')'.
            editor.AutoBraceManager?.AddAutoBrace(
                '(', 
                ')', 
                fromPos + text.IndexOf('(') + 1, 
                fromPos + text.IndexOf(')') + 1);
        }

        editor.EndUndoAction();
    }

    public static int GetIndent(this ITextEditor editor, int line)
    {
        if (editor is IDaxscillaTextEditor dax)
            return dax.GetIndent(line);

        return editor.GetLine(line).Indentation;
    }

    public static string GetLineText(this ITextEditor editor, int lineIndex)
    {
        return editor.GetLine(lineIndex).Text;
    }

    public static void SetIndent(this ITextEditor editor, int line, int indent, IDaxFormattingOptions options)
    {
        if (editor is IDaxscillaTextEditor dax)
        {
            dax.SetIndent(line, indent);
            return;
        }

        var lineModel = editor.GetLine(line);
        if (lineModel != null)
        {
            // Counts the leading indent characters from the line's start; a line beginning with a
            // tab and two spaces has those three characters replaced by the indent built from the
            // options.
            var nIndentChars = editor.Text.Substring(lineModel.Position).TakeWhile(IsIndentChar).Count();
            editor.ReplaceRange(
                lineModel.Position,
                lineModel.Position + nIndentChars,
                FormattingUtil.GetIndentC(indent, options),
                true);
        }
    }

    private static bool IsIndentChar(char c)
    {
        // Space separators include the non-breaking space, so such characters also count as
        // indentation.
        return c == ' ' || c == '\t' || char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.SpaceSeparator;
    }

    public static ILine GetCurrentLine(this ITextEditor editor)
    {
        if (editor is IDaxscillaTextEditor dax)
        {
            return dax.GetLine(dax.CurrentLine);
        }

        // Falls back to the line that holds the caret.
        return editor.GetLine(editor.LineFromPosition(editor.Position));
    }

    public static void InsertText(this ITextEditor editor, int position, string text)
    {
        if (editor is IDaxscillaTextEditor dax)
        {
            dax.InsertText(position, text);
        }
        else
        {
            // The last argument is true only when the caret sits after the insertion point.
            editor.ReplaceRange(position, position, text, editor.Position > position);
        }
    }

    public static void DeleteRange(this ITextEditor editor, int position, int length)
    {
        if (editor is IDaxscillaTextEditor dax)
        {
            dax.DeleteRange(position, length);
        }
        else
        {
            // Here the flag is true only when the caret is at or past the end of the deleted
            // range.
            editor.ReplaceRange(position, position + length, "", editor.Position >= position + length);
        }
    }

    public static void ApplyDaxDefaults(this AutoBraceConfiguration config)
    {
        // Clearing first means repeated calls leave the same five pairs instead of adding
        // duplicates.
        config.Clear();

        var curlyBrace = new AutoBraceCharConfiguration();
        var bracket = new AutoBraceCharConfiguration();
        var doubleQuote = new AutoBraceCharConfiguration();
        var singleQuote = new AutoBraceCharConfiguration();
        var columnIdentifier = new AutoBraceCharConfiguration();

        curlyBrace.StartChar = '{';
        curlyBrace.StopChar = '}';

        bracket.StartChar = '(';
        bracket.StopChar = ')';

        // Quotes and square brackets are registered with nesting off; curly braces and parentheses
        // keep the configuration's default.
        doubleQuote.NestedBracing = false;
        doubleQuote.StartChar = '"';
        doubleQuote.StopChar = '"';

        singleQuote.NestedBracing = false;
        singleQuote.StartChar = '\'';
        singleQuote.StopChar = '\'';
        // Inside a single-quoted name, '[' is set as an escape character.
        singleQuote.EscapeChars = ['['];

        columnIdentifier.NestedBracing = false;
        columnIdentifier.StartChar = '[';
        columnIdentifier.StopChar = ']';

        config.Add(curlyBrace);
        config.Add(bracket);
        config.Add(doubleQuote);
        config.Add(singleQuote);
        config.Add(columnIdentifier);
    }

}
