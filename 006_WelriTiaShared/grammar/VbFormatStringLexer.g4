// Lexer of VB (Format function) date/time and number format strings, as
// WelriTia.Shared.Services.FormatStringConverter reads them. The generated C# lexer
// (WelriTia.Shared.Services.VbFormatStrings) is committed beside this file; see README. Regenerate with:
//   npx antlr-ng@1.0.10 -Dlanguage=CSharp -p WelriTia.Shared.Services.VbFormatStrings -o . VbFormatStringLexer.g4
//   (from this folder; keep only the .cs file)
lexer grammar VbFormatStringLexer;

// Declared for the converter's table; no VB pattern produces them.
tokens { SHORT_DATE, ALT_TIME_BELL, BACKSLASH3, BACKSLASH4 }

// Number placeholders
ZERO                : '0';
NUMBER_SIGN         : '#';
DECIMAL_POINT       : '.';
PERCENT_SIGN        : '%';
THOUSANDS_SEPARATOR : ',';

// Date and time: a run of one letter is read as the longest pattern it spells.
STANDARD_DATE_TIME  : [cC];
LONG_DATE           : 'dddddd' | 'DDDDDD';
SHORT_DATE_FIVE     : 'ddddd' | 'DDDDD';
DAY_FOUR            : 'dddd' | 'DDDD';
DAY_THREE           : 'ddd' | 'DDD';
DAY_TWO             : 'dd' | 'DD';
DAY                 : [dD];
MONTH_TEXT          : 'mmmm' | 'MMMM';
MONTH_THREE_TEXT    : 'mmm' | 'MMM';
MONTH_NUM_TWO       : 'mm' | 'MM';
MONTH               : [mM];
YEAR_FOUR_DIGIT     : 'yyyy' | 'YYYY';
YEAR_TWO_DIGIT      : 'yy' | 'YY';
YEAR                : [yY];
HOUR_TWO            : 'hh' | 'HH';
HOUR                : [hH];
MINUTE_TWO          : 'nn' | 'NN';
MINUTE              : [nN];
SECOND_TWO          : 'ss' | 'SS';
SECOND              : [sS];
LONG_TIME           : 'ttttt' | 'TTTTT';

// AM/PM designators
TT_UPPER_SIX        : 'AM/PM';
TT_LOWER            : 'am/pm';
TT_UPPER_FIVE       : 'A/P';
TT_UPPER            : 'a/p';
AMPM                : 'AMPM' | 'ampm';

// Separators and literals, copied as written
ALT_TIME1           : ':';
ALT_TIME2           : '/';
BACKSLASH1          : '\\' .;
BACKSLASH2          : '"' ~["]* '"';
LINEBREAK_CHAR      : [\r\n];
VERT_BAR            : '|';

// Any other text: a word of letters that start no pattern, or a single character.
LITERAL_TEXT        : [abefgijklopqrtuvwxzABEFGIJKLOPQRTUVWXZ]+;
LITERAL_CHAR        : .;
