using Dax.Analyzer.Internal;

namespace SydeLor
{
    /// <summary>
    /// The lexer's token types under the names the autocomplete manager compares token types with
    /// (<c>(int)ETokenType.X</c>). Several names stand for one lexer type: an unquoted name is one
    /// ID token whether it names a table, a function, a UDF or a new variable.
    /// </summary>
    public enum ETokenType
    {
        EOF = DaxLexer.Eof,
        DEFINE = DaxLexer.DEFINE,
        EVALUATE = DaxLexer.EVALUATE,
        VAR = DaxLexer.VAR,
        RETURN = DaxLexer.RETURN,
        TABLE = DaxLexer.TABLE,
        COLUMN = DaxLexer.COLUMN,
        MEASURE = DaxLexer.MEASURE,
        ITEM = DaxLexer.CALCULATIONITEM,
        CALCULATIONGROUP = DaxLexer.CALCULATIONGROUP,
        EXPRESSION = DaxLexer.EXPRESSION,
        ExpressionLit = DaxLexer.EXPRESSION,
        UDF_DEF = DaxLexer.FUNCTION,
        STRING = DaxLexer.STRING_LITERAL,
        QUOTED_IDENTIFIER = DaxLexer.STRING_LITERAL,
        NUMBER = DaxLexer.INTEGER_LITERAL,
        BLOCK_COMMENT = DaxLexer.BLOCK_COMMENT,
        BracketedName = DaxLexer.COLUMN_REF,
        NAME_QUOTED = DaxLexer.TABLE_QUOTED,
        NAME = DaxLexer.ID,
        IDENTIFIER = DaxLexer.ID,
        FUNCTION_NAME = DaxLexer.ID,
        UDF_NAME = DaxLexer.ID,
        VAR_DEF = DaxLexer.ID,
        MINUS = DaxLexer.MINUS,
        LPAREN = DaxLexer.LPAREN,
        RPAREN = DaxLexer.RPAREN,
        LBRAC = DaxLexer.LCURLY,
        RBRAC = DaxLexer.RCURLY,
    }
}
