using Antlr4.Runtime;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using SydeLor.Configuration;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace SydeLor.Features.Formatting;

// Maintains a map of the comments in the tokenized input.
// ANTLR omits comments from the fine-grained parse tree, which makes
// it hard to associate them with the node they precede (which is
// necessary for correct formatting).
// This class lets us tie comments to nodes based on the order in which
// they appear in the list of tokens.
[Localizable(false)]
public class CommentMap
{
    private const int LineCommentTokenType = 1;
    private const int BracketedIdentifierTokenType = 124;

    private readonly IDaxFormattingOptions options;

    public IReadOnlyList<Comment> Comments { get; }

    private CommentMap(IReadOnlyList<Comment> comments, IDaxFormattingOptions options)
    {
        Comments = comments;
        this.options = options;
    }

    public static CommentMap CreateMap(IReadOnlyList<IToken> allTokens, IDaxFormattingOptions options)
    {
        var comments = new List<Comment>();

        // Starts at -1 so a comment before any code token gets a negative index, which Apply
        // inserts at the very start.
        int nodeIndex = -1;
        var lastParseableToken = DaxParserHelper.NotFoundToken.Instance;
        var lastNonWhitespaceToken = DaxParserHelper.NotFoundToken.Instance;
        for (int i = 0; i < allTokens.Count; i++)
        {
            var token = allTokens[i];
            if (token.IsComment())
            {
                // Capture any whitespace that preceded the comment on its line.
                string lineWhitespace = i > 0 && allTokens[i - 1].IsWhitespace() ? allTokens[i - 1].Text.Substring(allTokens[i - 1].Text.LastIndexOf('\n') + 1) : "";

                // Compute how many lines there are between the comment we just found and 
                // its closest preceding non-whitespace token.
                int lineDiff = lastNonWhitespaceToken.Line >= 0 ? (token.Line - lastNonWhitespaceToken.Line) : 0;

                // Find what type the comment is.
                var style = token.Type == LineCommentTokenType ? CommentStyle.LineComment : CommentStyle.BlockComment;
                string text = token.Text;

                // Merge consecutive comments (and the off-channel tokens between them) into one.
                while (i + 1 < allTokens.Count && allTokens[i + 1].Channel != 0)
                {
                    i++;
                    if (allTokens[i].IsComment())
                    {
                        token = allTokens[i];
                        text += "\n" + token.Text;
                    }
                }

                // Count lines to the next non-whitespace token.
                var nextNonWhitespaceToken = allTokens.Skip(i + 1).FirstOrDefault(t => !t.IsWhitespace());
                // Null-propagation yields 0 when no code follows, e.g. a trailing comment at the
                // end of the input.
                int lineDiffNewToken = nextNonWhitespaceToken?.Line - allTokens[i].Line ?? 0;

                comments.Add(new Comment(nodeIndex, lineWhitespace, lineDiff, lineDiffNewToken, text.Trim(), style));
            }
            else if (!token.IsWhitespace() && !token.IsComment())
            {
                // If the token is meaningful, give it an index. A bracketed identifier
                // following a possible table reference shares the index of that reference.
                if (!lastParseableToken.IsMaybeTableRef() || token.Type != BracketedIdentifierTokenType)
                {
                    nodeIndex++;
                }

                lastParseableToken = token;
            }

            if (!token.IsWhitespace())
            {
                lastNonWhitespaceToken = token;
            }
        }

        return new CommentMap(comments, options);
    }

    // Skip the bracketed identifier that follows a possible table reference,
    // so that a table-qualified reference counts as a single token.
    private static IEnumerable<IToken> StripTablePrefixes(IList<IToken> tokens)
    {
        for (int i = 0; i < tokens.Count; i++)
        {
            var token = tokens[i];
            if (token.IsMaybeTableRef() && i < tokens.Count - 1 && tokens[i + 1].Type == BracketedIdentifierTokenType)
            {
                i++;
            }
            yield return token;
        }
    }

    private string Indent(int indentLevel) => FormattingUtil.GetIndent(indentLevel, options);

    public void Apply(StringBuilder builder, DaxLocale locale)
    {
        string fullText = builder.ToString();
        // Re-tokenize the formatted text, because stored indices count code tokens and must be
        // matched against the new layout.
        var tokens = builder.ToString().Tokenize(locale, false);

        var allTokens = tokens.ToList();
        // Collapse table-qualified references the same way CreateMap shares one index between a
        // table reference and its bracketed identifier; otherwise indices would drift.
        tokens = StripTablePrefixes(tokens).ToList();
        // Walk comments from last to first so each insert lands after every remaining anchor and
        // earlier offsets stay valid.
        for (int i = Comments.Count - 1; i >= 0; i--)
        {
            var comment = Comments[i];
            if (comment.PrecedingCodeTokenIndex >= tokens.Count)
            {
                // comment refers to a new code token (table name added by formatter) that doesn't exist. skip.
                continue;
            }

            if (comment.PrecedingCodeTokenIndex < 0)
            {
                // The first comment is preceded by no token
                builder.Insert(0, comment.Text + (comment.NewlinesAfter > 0 ? new string('\n', comment.NewlinesAfter) : " "));
                continue;
            }

            var prevTokenStreamToken = tokens[comment.PrecedingCodeTokenIndex];

            int prevFullStreamTokenIndex = prevTokenStreamToken.TokenIndex;
            if (prevFullStreamTokenIndex + 1 >= allTokens.Count)
            {
                // Comments are at the end of the expression.
                builder.Append(new string('\n', comment.NewLinesBefore) + comment.LineWhitespaceBefore + comment.Text);
                continue;
            }

            var followingToken = allTokens[prevFullStreamTokenIndex + 1];
            int followingTokenStart = followingToken.StartIndex;

            // Indent level is measured in whole units, e.g. 8 spaces with width 4 gives level 2.
            int indentLevel = fullText.GetLineIndent(followingTokenStart, options.IndentWidth) / options.IndentWidth;
            int newLinesBetween = builder.NewLinesBetween(prevTokenStreamToken, followingToken);
            // With extra breaks removed, at most one blank line before (two newlines) and no blank
            // line after are kept.
            int newLinesBefore = options.RemoveExtraLineBreaks ? Math.Min(2, comment.NewLinesBefore) : comment.NewLinesBefore;
            int newLinesAfter = options.RemoveExtraLineBreaks ? Math.Min(1, comment.NewlinesAfter) : comment.NewlinesAfter;
            // If the formatter broke the line here, the comment must still end with a newline so
            // the following code doesn't join a line comment.
            if (newLinesBetween > 0 && newLinesAfter == 0)
            {
                newLinesAfter = 1;
            }

            // Only a comment starting on its own line takes the following token's indentation; an
            // inline comment keeps its original leading whitespace.
            int indentationLevel = newLinesBefore > 0 ? indentLevel : 0;
            var whitespaceBeforeFollowing = followingTokenStart < builder.Length && AddWhiteSpaceBefore(builder[followingTokenStart]) ? " " : "";
            int tokenStopIndex = prevTokenStreamToken.StopIndex + 1;
            // Drop the formatter's whitespace between the anchor token and its follower; the
            // comment brings its own spacing in its place.
            builder.Remove(tokenStopIndex, followingTokenStart - tokenStopIndex);

            var whitespaceBeforeComment = new string('\n', newLinesBefore) + (newLinesBefore == 0 ? comment.LineWhitespaceBefore : "");
            var whitespaceAfterComment = new string('\n', newLinesAfter) + (newLinesAfter == 0 ? whitespaceBeforeFollowing : Indent(indentLevel));
            var indentedComment = indentationLevel > 0 ? FormattingUtil.IndentCode(comment.Text, indentationLevel, options) : comment.Text;
            builder.Insert(tokenStopIndex, whitespaceBeforeComment + indentedComment + whitespaceAfterComment);
        }
    }

    /// <summary>
    /// No space is added before whitespace, nor before ')' unless parenthesis spacing is on.
    /// </summary>
    private bool AddWhiteSpaceBefore(char c) => !char.IsWhiteSpace(c) && (c != ')' || options.ParenthesisSpacing);
}
