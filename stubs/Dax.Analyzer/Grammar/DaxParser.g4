// Stands in for the Dax.Analyzer library: the DAX parser grammar (ANTLR 4), on the tokens of DaxLexer.g4.
// Generated into ../Parser/DaxParser.cs with antlr-ng (see generate.sh).
parser grammar DaxParser;

options { tokenVocab = DaxLexer; }

// A DAX query (DEFINE ... EVALUATE ...) or a single expression (a measure or column formula).
document : query | expressionDocument ;

expressionDocument : expr? EOF ;

query : defineBlock? evaluateStatement+ EOF ;

defineBlock : DEFINE definition+ ;

definition
    : MEASURE tableName COLUMN_REF EQ expr                                   # measureDefinition
    | COLUMN tableName COLUMN_REF EQ expr                                    # columnDefinition
    | TABLE tableName EQ expr                                                # tableDefinition
    | VAR name EQ expr                                                       # varDefinition
    | FUNCTION name EQ udfDefinition                                         # functionDefinition
    ;

udfDefinition : LPAREN (udfParam (COMMA udfParam)*)? RPAREN EQ GT expr ;

udfParam : name (COLON udfType*)? ;

udfType : name ;

evaluateStatement : EVALUATE expr orderBy? startAt? ;

orderBy : ORDER BY orderItem (COMMA orderItem)* ;

orderItem : expr (ASC | DESC)? ;

startAt : START AT expr (COMMA expr)* ;

expr
    : LPAREN expr RPAREN                                                     # parensExpr
    | DATATABLE LPAREN arguments RPAREN                                     # dataTableExpr
    | functionName LPAREN arguments RPAREN                                  # functionCallExpr
    | tableName COLUMN_REF                                                   # columnRefExpr
    | COLUMN_REF                                                             # bracketRefExpr
    | TABLE_QUOTED                                                           # quotedTableExpr
    | LCURLY (expr (COMMA expr)*)? RCURLY                                    # tableConstructorExpr
    | literal                                                                # literalExpr
    | name                                                                   # nameExpr
    | <assoc = right> expr CARET expr                                        # powerExpr
    | op = (PLUS | MINUS) expr                                               # unaryExpr
    | expr op = (STAR | SLASH) expr                                          # binaryExpr
    | expr op = (PLUS | MINUS) expr                                          # binaryExpr
    | expr op = AMP expr                                                     # binaryExpr
    | expr op = (EQ | EQEQ | NEQ | LT | GT | LTE | GTE) expr                  # binaryExpr
    | expr NOT? IN expr                                                      # inExpr
    | NOT expr                                                               # notExpr
    | expr op = AND expr                                                     # binaryExpr
    | expr op = OR expr                                                      # binaryExpr
    // Last, so that RETURN takes the whole expression after it.
    | (VAR name EQ expr)+ RETURN expr                                        # varDeclarationBlockExpr
    ;

arguments : argument (COMMA argument)* ;

// An empty argument stands for a skipped optional parameter, as in FORMAT(x, ); F() has one empty argument.
argument : expr | ;

literal : INTEGER_LITERAL | REAL_LITERAL | STRING_LITERAL | TOKEN_DATETIME ;

tableName : TABLE_QUOTED | name ;

functionName : name | NOT | TABLE | COLUMN | MEASURE ;

name : ID | softKeyword ;

// Keywords that are also accepted as names (function names, table names, arguments such as ASC).
// Literals, delimiters and operators are not names.
softKeyword : MPARAMETER | CALCULATIONGROUP | CALCULATIONITEM | EXPRESSION | WITH | CREATEORREPLACE | HIERARCHY | ASC | DESC | SKIP_ | DENSE | BOTH | NONE | ONEWAY | ONEWAY_RIGHTFILTERSLEFT | ONEWAY_LEFTFILTERSRIGHT | INT64TYPE | DOUBLETYPE | STRINGTYPE | BOOLEANTYPE | DATETYPE | VARIANTTYPE | UNANNOTATEDTYPE | CURRENCYTYPE | DECIMALTYPE | NUMERICTYPE | SCALAR | ANYREF | ANYVAL | CALENDARREF | TABLEREF | COLUMNREF | MEASUREREF | VAL | EXPR | DISPLAYFOLDER | FORMATSTRING | DESCRIPTION | VISIBLE | DATATYPE | KPISTATUSEXPRESSION | KPISTATUSDESCRIPTION | KPISTATUSGRAPHIC | KPITRENDEXPRESSION | KPITRENDDESCRIPTION | KPITRENDGRAPHIC | KPITARGETEXPRESSION | KPITARGETDESCRIPTION | KPITARGETFORMATSTRING | PRECEDENCE | ORDINAL | TEXT_MATCHING | FUZZY_MATCHING | PHRASE_MATCHING | PRECISE | EXTENDING | ENDALIGNED | ANCHORED | BLANKS | KEEP | FIRST | LAST | DEFAULT | REL | ABS_ | AUTOMATIC | COERCEDTOZERO | PROPAGATENULL | EXACT | STRICT | IGNORE | INLINE | LEFTCORECOLUMNS | LEFTONLYCOLUMNS | LEVEL | OBJECT | ONE | ROLE | SINGLECOLUMN | SUBSET | TABLETYPE | VARIATION | ARRAY | BOOLEAN_ALT | YEAR | QUARTER | MONTH | WEEK | DAY | HOUR | MINUTE | SECOND | INDEX | RANK | CALENDAR | ALL | TRUE | FALSE | INT ;
