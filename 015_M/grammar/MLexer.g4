// Lexer of the Power Query M formula language, as M.Analyzer reads it.
// Generated C# (M.Analyzer.Antlr) is committed under src/M/Analyzer/Antlr/Generated; see README.
lexer grammar MLexer;

channels { COMMENTS }

// Quoted identifiers (#"...") lex as Identifier, so MAnalyzer.ReplaceIdentifier sees both forms.
tokens { QUOTED_IDENTIFIER }

@members {
    /// <summary>The hidden channel, under the name the analyzer uses for it.</summary>
    public const int HIDDEN = Hidden;
}

WHITESPACE          : [ \t\r\n\u000B\u000C\u0085\u00A0\u1680\u2000-\u200A\u2028\u2029\u202F\u205F\u3000\uFEFF]+ -> channel(HIDDEN);
SINGLE_LINE_COMMENT : '//' ~[\r\n\u0085\u2028\u2029]* -> channel(COMMENTS);
DELIMITED_COMMENT   : '/*' .*? '*/' -> channel(COMMENTS);

// Keywords
AND       : 'and';
AS        : 'as';
EACH      : 'each';
ELSE      : 'else';
ERROR     : 'error';
FALSE     : 'false';
IF        : 'if';
IN        : 'in';
IS        : 'is';
LET       : 'let';
META      : 'meta';
NOT       : 'not';
NULL      : 'null';
OR        : 'or';
OTHERWISE : 'otherwise';
SECTION   : 'section';
SHARED    : 'shared';
THEN      : 'then';
TRUE      : 'true';
TRY       : 'try';
TYPE      : 'type';
CATCH     : 'catch';
OPTIONAL  : 'optional';
NULLABLE  : 'nullable';

// Primitive type names (contextual: the parser also takes them as identifiers)
ANY          : 'any';
ANYNONNULL   : 'anynonnull';
BINARY       : 'binary';
DATE         : 'date';
DATETIME     : 'datetime';
DATETIMEZONE : 'datetimezone';
DURATION     : 'duration';
FUNCTION     : 'function';
LIST         : 'list';
LOGICAL      : 'logical';
NONE         : 'none';
NUMBER       : 'number';
RECORD       : 'record';
TABLE        : 'table';
TEXT         : 'text';
TIME         : 'time';

// Literals
HEXINTEGERLITERAL : '0' [xX] [0-9a-fA-F]+;
REALLITERAL       : [0-9]* '.' [0-9]+ Exponent? | [0-9]+ Exponent;
INTEGERLITERAL    : [0-9]+;
// The token's text is the literal's value: quotes removed, "" read as ".
TEXTLITERAL       : '"' ( ~["] | '""' )* '"' { Text = Text.Substring(1, Text.Length - 2).Replace("\"\"", "\""); };

// Identifiers: Sql.Database, #table, #"Changed Type"
Identifier
    : '#'? IdentifierStart IdentifierPart* ( '.' IdentifierStart IdentifierPart* )*
    | '#"' ( ~["] | '""' )* '"'
    ;

// Operators and punctuators
GOES_TO     : '=>';
LE          : '<=';
GE          : '>=';
NOT_EQUAL   : '<>';
EQUAL       : '=';
LT          : '<';
GT          : '>';
ADD         : '+';
SUB         : '-';
MUL         : '*';
DIV         : '/';
CONCAT      : '&';
COALESCE    : '??';
QUESTION    : '?';
ELLIPSIS    : '...';
DOTDOT      : '..';
COMMA       : ',';
SEMICOLON   : ';';
BANG        : '!';
AT          : '@';
OPEN_PAREN  : '(';
CLOSE_PAREN : ')';
OPEN_BRACKET  : '[';
CLOSE_BRACKET : ']';
OPEN_BRACE  : '{';
CLOSE_BRACE : '}';

fragment Exponent        : [eE] [+-]? [0-9]+;
fragment IdentifierStart : [\p{L}\p{Nl}_];
fragment IdentifierPart  : [\p{L}\p{Nl}\p{Nd}\p{Pc}\p{Mn}\p{Mc}\p{Cf}];
