// Parser of the Power Query M formula language, shaped to the rule contexts, labels and
// accessors that M.Analyzer's visitors use. Generated C# (M.Analyzer.Antlr) is committed under
// src/M/Analyzer/Antlr/Generated; see README. Regenerate with:
//   npx antlr-ng@1.0.10 -Dlanguage=CSharp -v -l -p M.Analyzer.Antlr -o ../src/M/Analyzer/Antlr/Generated MLexer.g4 MParser.g4
//   (from this folder; keep only the .cs files)
parser grammar MParser;

options { tokenVocab = MLexer; }

expressionDocument
    : expression EOF
    ;

// Alternatives listed first bind tighter.
expression
    : primaryExpression                                                    #primaryExpr
    | TYPE primaryType                                                     #typeExpr
    | op=(ADD | SUB | NOT) expression                                      #unaryExpr
    | left=expression META right=expression                                #metaExpr
    | left=expression op=(MUL | DIV) right=expression                      #multiplicativeExpr
    | left=expression op=(ADD | SUB | CONCAT) right=expression             #additiveExpr
    | left=expression op=(LT | GT | LE | GE) right=expression              #relationalExpr
    | left=expression op=(EQUAL | NOT_EQUAL) right=expression              #equalityExpr
    | expression AS nullablePrimitiveType                                  #asExpr
    | expression IS nullablePrimitiveType                                  #isExpr
    | left=expression AND right=expression                                 #logicalAndExpr
    | left=expression OR right=expression                                  #logicalOrExpr
    | left=expression COALESCE right=expression                            #coalesceExpr
    | eachExpression                                                       #eachExpr
    | functionExpression                                                   #functionExpr
    | letExpression                                                        #letExpr
    | ifExpression                                                         #ifExpr
    | errorRaisingExpression                                               #errRaiseExpr
    | errorHandlingExpression                                              #errHandlingExpr
    ;

primaryExpression
    : literalExpression                                                    #literalExpr
    | listExpression                                                       #listExpr
    | recordExpression                                                     #recordExpr
    | identifierExpression                                                 #identifierExpr
    | sectionAccessExpression                                              #sectionAccessExpr
    | parenthesizedExpression                                              #parenthesizedExpr
    | notImplementedExpression                                             #notImplementedExpr
    | fieldSelector                                                        #fieldAccessExpr
    | primaryExpression fieldSelector                                      #fieldAccessExpr
    | primaryExpression OPEN_BRACE expression CLOSE_BRACE QUESTION?        #itemAccessExpr
    | primaryExpression OPEN_PAREN argumentList? CLOSE_PAREN               #invokeExpr
    ;

literalExpression
    : TRUE | FALSE | NULL | HEXINTEGERLITERAL | INTEGERLITERAL | REALLITERAL | TEXTLITERAL
    ;

// Type names are keywords to the lexer but may name values too.
identifier
    : Identifier
    | ANY | ANYNONNULL | BINARY | DATE | DATETIME | DATETIMEZONE | DURATION | FUNCTION | LIST
    | LOGICAL | NONE | NUMBER | RECORD | TABLE | TEXT | TIME | OPTIONAL | NULLABLE | CATCH
    ;

identifierExpression
    : AT? identifier
    ;

sectionAccessExpression
    : identifier BANG identifier
    ;

parenthesizedExpression
    : OPEN_PAREN expression CLOSE_PAREN
    ;

notImplementedExpression
    : ELLIPSIS
    ;

argumentList
    : args+=expression (COMMA args+=expression)*
    ;

listExpression
    : OPEN_BRACE itemList? CLOSE_BRACE
    ;

itemList
    : items+=item (COMMA items+=item)*
    ;

item
    : expression (DOTDOT expression)?
    ;

recordExpression
    : OPEN_BRACKET (fields+=field (COMMA fields+=field)*)? CLOSE_BRACKET
    ;

field
    : fieldName EQUAL expression
    ;

fieldName
    : generalizedIdentifier
    ;

// Words of a field name, keywords included: [Column Name], [type], [2024 Sales]
generalizedIdentifier
    : generalizedIdentifierPart+
    ;

// A quoted identifier that names a field, [#"Sales (EUR)"], is retyped QUOTED_IDENTIFIER.
generalizedIdentifierPart
    : q=Identifier { if ($q.text.StartsWith("#\"")) ((IWritableToken)$q).Type = QUOTED_IDENTIFIER; }
    | identifier | INTEGERLITERAL | REALLITERAL
    | AND | AS | EACH | ELSE | ERROR | FALSE | IF | IN | IS | LET | META | NOT | NULL | OR
    | OTHERWISE | SECTION | SHARED | THEN | TRUE | TRY | TYPE
    ;

fieldSelector
    : OPEN_BRACKET fieldName CLOSE_BRACKET QUESTION?
    | OPEN_BRACKET requiredSelectorList CLOSE_BRACKET QUESTION?
    ;

requiredSelectorList
    : requiredFieldSelector (COMMA requiredFieldSelector)*
    ;

requiredFieldSelector
    : OPEN_BRACKET fieldName CLOSE_BRACKET
    ;

functionExpression
    : OPEN_PAREN parameterList? CLOSE_PAREN assertion? GOES_TO functionBody=expression
    ;

parameterList
    : params+=parameter (COMMA params+=parameter)* (COMMA OPTIONAL optionalParams+=parameter)*
    | OPTIONAL optionalParams+=parameter (COMMA OPTIONAL optionalParams+=parameter)*
    ;

parameter
    : parameterName parameterType?
    ;

parameterName
    : identifier
    ;

parameterType
    : assertion
    ;

assertion
    : AS nullablePrimitiveType
    ;

nullablePrimitiveType
    : NULLABLE? primitiveType
    ;

eachExpression
    : EACH functionBody=expression
    ;

letExpression
    : LET variableList IN expression
    ;

variableList
    : variables+=variable (COMMA variables+=variable)*
    ;

variable
    : variableName=identifier EQUAL expression
    ;

ifExpression
    : IF expression THEN expression ELSE expression
    ;

primaryType
    : primitiveType
    | recordType
    | listType
    | functionType
    | tableType
    | nullableType
    | identifier
    | OPEN_PAREN primaryType CLOSE_PAREN
    ;

primitiveType
    : ANY | ANYNONNULL | BINARY | DATE | DATETIME | DATETIMEZONE | DURATION | FUNCTION | LIST
    | LOGICAL | NONE | NULL | NUMBER | RECORD | TABLE | TEXT | TIME | TYPE
    ;

recordType
    : OPEN_BRACKET openRecordMarker CLOSE_BRACKET
    | OPEN_BRACKET fieldSpecList (COMMA openRecordMarker)? CLOSE_BRACKET
    | OPEN_BRACKET CLOSE_BRACKET
    ;

openRecordMarker
    : ELLIPSIS
    ;

fieldSpecList
    : fields+=fieldSpec (COMMA fields+=fieldSpec)*
    ;

fieldSpec
    : OPTIONAL? fieldName fieldTypeSpec?
    ;

fieldTypeSpec
    : EQUAL primaryType
    ;

listType
    : OPEN_BRACE primaryType CLOSE_BRACE
    ;

functionType
    : FUNCTION OPEN_PAREN parameterSpecList? CLOSE_PAREN assertion
    ;

parameterSpecList
    : parameterSpec (COMMA parameterSpec)* (COMMA optionalParameterSpec)*
    | optionalParameterSpec (COMMA optionalParameterSpec)*
    ;

optionalParameterSpec
    : OPTIONAL parameterSpec
    ;

parameterSpec
    : parameterName parameterType
    ;

tableType
    : TABLE rowType
    ;

rowType
    : OPEN_BRACKET fieldSpecList? CLOSE_BRACKET
    ;

nullableType
    : NULLABLE primaryType
    ;

errorRaisingExpression
    : ERROR expression
    ;

errorHandlingExpression
    : TRY expression (OTHERWISE expression | CATCH functionExpression)?
    ;
