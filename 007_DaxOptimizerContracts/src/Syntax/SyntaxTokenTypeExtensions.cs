namespace Dax.Optimizer.Contracts.Syntax
{
    public static class SyntaxTokenTypeExtensions
    {
        /// <summary>
        /// Returns a value indicating whether the type represents a comment.
        /// </summary>
        /// <param name="type">An instance of<see cref="SyntaxTokenType" />.</param>
        /// <returns>true if the type is a comment; otherwise false.</returns>
        public static bool IsComment(this SyntaxTokenType type)
        {
            return
                type == SyntaxTokenType.SINGLE_LINE_COMMENT ||
                type == SyntaxTokenType.DELIMITED_COMMENT;
        }

        /// <summary>
        /// Returns a value indicating whether the type represents a comment or a whitespace.
        /// </summary>
        /// <param name="type">An instance of<see cref="SyntaxTokenType" />.</param>
        /// <returns>true if the type is a comment or a whitespace; otherwise false.</returns>
        public static bool IsCommentOrWhiteSpace(this SyntaxTokenType type)
        {
            // Covers whitespace and every kind in IsComment, so a comment kind added there is
            // included here too.
            return
                type == SyntaxTokenType.WHITESPACES ||
                type.IsComment();
        }
    }
}
