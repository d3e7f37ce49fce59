namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Specifies the lexical kind of a <see cref="SyntaxToken" />. Written to the report as its
    /// integer value, so the numbers below are fixed: add new kinds at the end.
    /// </summary>
    public enum SyntaxTokenType
    {
        WHITESPACES = 0,
        SINGLE_LINE_COMMENT = 1,
        DELIMITED_COMMENT = 2,
        STRING_LITERAL = 3,
        TABLE = 4,
        TABLE_OR_VARIABLE = 5,
        COLUMN_OR_MEASURE = 6,
        UNTERMINATED_TABLEREF = 7,
        UNTERMINATED_COLREF = 8,
    }
}
