/*
 * Token categories for DAX text, from tables, columns and measures through literals, punctuation
 * and operators, ending with Other and EOF.
 */
namespace SydeLor
{
    public enum DaxTokenType
    {
        Table,
        TableOrVariable,
        ColumnOrMeasure,
        Measure,
        StringLiteral,
        RealLiteral,
        IntegerLiteral,
        Function,
        Keyword,
        Whitespace,
        Comment,
        OpenParens,
        CloseParens,
        Comma,
        Operator,
        Other,
        EOF,
    }
}
