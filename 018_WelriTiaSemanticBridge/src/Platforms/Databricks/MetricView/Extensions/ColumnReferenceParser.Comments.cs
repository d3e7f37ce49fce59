/*
 * Strips SQL comments from an expression: the markers collected by CollectMarkers are walked in
 * order through a small state machine that copies the text between comments into a builder, with
 * backtick-quoted runs passed through unchanged.
 */
using System.Text;

namespace WelriTia.SemanticBridge.Platforms.Databricks.MetricView.Extensions;

internal static partial class ColumnReferenceParser
{
    /// <summary>
    /// Removes SQL comments: a block comment (<c>/* ... */</c>) becomes one space, a line comment
    /// (<c>-- ...</c>) is dropped up to its line end, which stays. Comment marks inside backticks
    /// are text. An unclosed comment runs to the end.
    /// </summary>
    private static string RemoveComments(string expr)
    {
        var source = expr.AsSpan();
        var markers = new (int Position, Marker Kind)[source.Length];
        var count = CollectMarkers(source, markers);
        // With no markers there is nothing to strip, so the input string is returned as is.
        if (count == 0)
        {
            return expr;
        }

        var result = new StringBuilder(expr.Length);
        var state = CommentState.Normal;
        // Start of the pending text run not yet copied; it only moves when a comment closes.
        var copyFrom = 0;
        for (var i = 0; i < count; i++)
        {
            var (position, kind) = markers[i];
            // Marker kinds that don't match the current state are ignored, e.g. a backtick inside
            // a block comment.
            switch (state)
            {
                case CommentState.Normal when kind == Marker.Backtick:
                    state = CommentState.InBacktick;
                    break;
                case CommentState.Normal when kind is Marker.BlockOpen or Marker.LineOpen:
                    result.Append(expr, copyFrom, position - copyFrom);
                    state = kind == Marker.BlockOpen ? CommentState.InBlock : CommentState.InLine;
                    break;
                case CommentState.InBacktick when kind == Marker.Backtick:
                    state = CommentState.Normal;
                    break;
                case CommentState.InBlock when kind == Marker.BlockClose:
                    result.Append(' ');
                    copyFrom = position + 2;
                    state = CommentState.Normal;
                    break;
                case CommentState.InLine when kind == Marker.LineClose:
                    // The line end at this position is copied with the next run, so it stays.
                    copyFrom = position;
                    state = CommentState.Normal;
                    break;
            }
        }

        // Ending inside a comment drops the rest, so "a -- b" gives "a ".
        if (state is CommentState.Normal or CommentState.InBacktick)
        {
            result.Append(expr, copyFrom, expr.Length - copyFrom);
        }
        return result.ToString();
    }
}
