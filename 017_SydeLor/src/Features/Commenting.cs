/*
 * Adds or removes a line-comment prefix on every line the editor selection touches, each as one
 * undo step. CommentSelection puts the prefix at one shared column for all lines, then moves the
 * selection so it stays on the same text. That column is the smallest indentation among the lines
 * when autoIndent is set, otherwise column 0. UncommentSelection removes the prefix only where it
 * sits right at a line's indentation. ToggleComment checks that same spot on every line and calls
 * whichever of the two fits.
 */
using System.Linq;
using SydeLor.Contracts;
using SydeLor.Utilities;

namespace SydeLor.Features;

public static class Commenting
{
    public static void CommentSelection(this ITextEditor editor, string lineComment, bool autoIndent)
    {
        var firstLine = editor.LineFromPosition(editor.SelectionStart);
        var lastLine = editor.LineFromPosition(editor.SelectionEnd);
        // The selection ends are kept as offsets within their lines so they can be rebuilt after
        // inserts shift absolute positions.
        var inSelectionAtStart = editor.SelectionStart - editor.GetLine(firstLine).Position;
        var inSelectionAtEnd = editor.SelectionEnd - editor.GetLine(lastLine).Position;

        var indentSpaces = 0;
        if (autoIndent)
        {
            // Get minimum indentation
            indentSpaces = int.MaxValue;
            // Example: lines indented 4 and 8 spaces give indentSpaces 4, so both lines get the
            // prefix at column 4.
            for (var line = firstLine; line <= lastLine; ++line)
            {
                ILine curLine = editor.GetLine(line);
                if (curLine.Indentation < indentSpaces)
                    indentSpaces = curLine.Indentation;
            }
            if (indentSpaces == int.MaxValue)
                indentSpaces = 0;
        }

        // Converts the column count to tab characters for tab-indented lines, where one character
        // spans several columns: 8 columns with TabWidth 4 gives 2 tabs.
        var indentTabs = indentSpaces / editor.TabWidth;

        editor.BeginUndoAction();
        for (var line = firstLine; line <= lastLine; ++line)
        {
            var curLine = editor.GetLine(line);
            var getCurLine = editor.GetLineText(line);
            // A space-only indent has one character per column, so the column is also the
            // character offset from the line start.
            if (getCurLine.Take(curLine.Indentation).All(c => c == ' '))
            {
                editor.InsertText(curLine.Position + indentSpaces, lineComment);
            }
            else if (getCurLine.Take(indentTabs).All(c => c == '\t'))
            {
                editor.InsertText(curLine.Position + indentTabs, lineComment);
            }
            else
            {
                // For mixed indentation, FindColumn maps the column to a document position; a
                // negative result leaves this line without a prefix.
                var col = curLine.FindColumn(indentSpaces);
                if (col >= 0)
                    editor.InsertText(col, lineComment);
            }
        }

        // Line positions are read again after the inserts because prefixes added on earlier lines
        // move later lines. Adding the prefix length keeps each end on the same character.
        var outSelectionStart = editor.GetLine(firstLine).Position + inSelectionAtStart + lineComment.Length;
        var outSelectionEnd = editor.GetLine(lastLine).Position + inSelectionAtEnd + lineComment.Length;
        editor.SetSelection(outSelectionEnd, outSelectionStart);

        editor.EndUndoAction();
    }

    public static void UncommentSelection(this ITextEditor editor, string lineComment)
    {
        var firstLine = editor.LineFromPosition(editor.SelectionStart);
        var lastLine = editor.LineFromPosition(editor.SelectionEnd);
        var commentLen = lineComment.Length;

        editor.BeginUndoAction();
        for (var line = firstLine; line <= lastLine; ++line)
        {
            // Lines without the prefix right after their indentation are left as they are.
            var pos = editor.GetLine(line).IndentationPosition;
            if (editor.GetTextRange(pos, commentLen) == lineComment)
                editor.DeleteRange(pos, commentLen);
        }
        editor.EndUndoAction();
    }

    public static void ToggleComment(this ITextEditor editor, string lineComment)
    {
        var firstLine = editor.LineFromPosition(editor.SelectionStart);
        var lastLine = editor.LineFromPosition(editor.SelectionEnd);
        var allLinesCommented = true;

        // Stops at the first line that lacks the prefix; one such line is enough to make the
        // toggle comment every line.
        for (var line = firstLine; line <= lastLine; ++line)
        {
            var pos = editor.GetLine(line).IndentationPosition;
            if (editor.GetTextRange(pos, lineComment.Length) != lineComment)
            {
                allLinesCommented = false;
                break;
            }
        }

        if (allLinesCommented)
        {
            editor.UncommentSelection(lineComment);
        }
        else
        {
            editor.CommentSelection(lineComment, true);
        }
    }
}
