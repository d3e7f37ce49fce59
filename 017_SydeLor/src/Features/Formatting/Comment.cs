namespace SydeLor.Features.Formatting;

/// <summary>
/// Holds one comment together with the newline counts around it in the original text. It is
/// immutable, because every value is set in the constructor.
/// </summary>
public class Comment
{
    public CommentStyle Style { get; }
    public string Text { get; }
    public int PrecedingCodeTokenIndex { get; }

    /// <summary>
    /// For block comments, holds the whitespace preceding the comment tokens on that line.
    /// </summary>
    public string LineWhitespaceBefore { get; }

    /// <summary>
    /// The number of newlines before this comment in the original formatting
    /// </summary>
    public int NewLinesBefore { get; }

    /// <summary>
    /// The number of newlines after this comment in the original formatting
    /// </summary>
    public int NewlinesAfter { get; }

    public Comment(int precedingCodeTokenIndex, string lineWhitespaceBefore, int newlinesBefore, int newlinesAfter, string text, CommentStyle style)
    {
        PrecedingCodeTokenIndex = precedingCodeTokenIndex;
        LineWhitespaceBefore = lineWhitespaceBefore;
        NewLinesBefore = newlinesBefore;
        NewlinesAfter = newlinesAfter;
        Text = text;
        Style = style;
    }
}
