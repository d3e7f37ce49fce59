/*
 * Builds display strings in two ways: Concat joins values with single spaces, and Format expands
 * brace blocks that either insert an argument by index or choose a singular or plural form for a
 * numeric argument. Format scans the template once and hands each block to FormatArg. FormatArg
 * converts the argument with TryGetDouble and picks a form through GetForm and GetEnglishForm. It
 * then puts the argument text in place of "{}" and runs string.Format again if braces remain.
 * Forms are always chosen by the two- and three-form rules; the culture only shows up in the error
 * message.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace WelriTia.Utils
{
    public static class Smart
    {
        /// <summary>
        /// Filled with the rejected form string and the two-letter language code when GetForm
        /// cannot choose a form.
        /// </summary>
        private const string InvalidPluralFormat = "'{0}' is not a valid plural format for language '{1}'.";
        
        /// <summary>
        /// Null arguments are skipped. A space goes between two pieces only when the text so far
        /// ends with non-whitespace and the next piece starts with non-whitespace, so Concat("a",
        /// null, "b ", "c") gives "a b c", and empty strings add nothing.
        /// </summary>
        public static string Concat(params object[] args)
        {
            StringBuilder sb = new StringBuilder();
            for(int i = 0; i < args.Length; i++)
            {
                if(args[i] == null) continue;
                var strVal = args[i].ToString();

                // If not the first argument, and if the StringBuilder does not currently end with whitespace,
                // and the current argument does not start with whitespace, insert a space:
                if(i > 0 && sb.Length > 0 && !Char.IsWhiteSpace(sb[sb.Length - 1]) && strVal?.Length > 0 &&
                    !Char.IsWhiteSpace(strVal[0]))
                {
                    sb.Append(' ');
                }
                sb.Append(args[i]);
            }
            return sb.ToString();
        }

        public static string Concat(IEnumerable<char> chars)
        {
            // Each char is boxed as its own argument, so the spacing rule applies between
            // characters and "abc" becomes "a b c".
            return Concat(chars.Select(c => c as object).ToArray());
        }

        public static string Concat(IEnumerable<string> args)
        {
            return Concat(args.ToArray<object>());
        }

        public static string Format(string format, params object[] args)
        {
            // A null culture still selects forms by the same rules; it only makes the error
            // message report the language as "iv".
            return Format(format, null, args);
        }
        
        public static string Format(string format, CultureInfo cultureInfo, params object[] args)
        {
            StringBuilder resultSb = new StringBuilder();

            // formatStartIndex is -1 outside a block and otherwise the index just after the
            // block's '{'; nestedBraceDepth counts '{' seen inside a block so their matching '}'
            // does not close it.
            int nestedBraceDepth = 0;
            int formatStartIndex = -1;
            int currentArgIndex = -1;

            for (int i = -1; ++i < format.Length;)
            {
                char c = format[i];
                
                if(c == '{' && formatStartIndex == -1)
                {
                    // A doubled "{{" outside a block skips the second brace and falls through to
                    // append a single '{'.
                    if(i + 1 < format.Length && format[i+1] == '{')
                    { // Double '{' =>
                        i++;
                    } else {
                        formatStartIndex = i + 1;
                        // Every block advances this counter, including blocks with an explicit
                        // index, so in "{0} {item|items}" the second block reads args[1].
                        currentArgIndex++;
                        continue;
                    }
                }

                if(c == '{' && formatStartIndex >= 0)
                { // If the '{' occurs between the start and end of a block, strip out
                    // everything inside any curly braces:
                    nestedBraceDepth++;
                    continue;
                }

                // The inner braces are skipped here but stay in the block's text, so "{0:{}
                // file|{} files}" keeps "{} file|{} files" as its form string.
                if(nestedBraceDepth > 0 && c == '}')
                {
                    nestedBraceDepth--;
                    continue;
                }

                if (c == '}')
                {
                    // Outside a block "}}" becomes a single '}' through the append below; inside a
                    // block it is skipped and does not close the block.
                    if (i + 1 < format.Length && format[i + 1] == '}')
                    { // Double '}' =>
                        i++;
                    }
                    else if (formatStartIndex >= 0)
                    {
                        string formatString = format.Substring(formatStartIndex, i - formatStartIndex);
                        // Only the first ':' separates the index from the forms, so any later
                        // colons belong to the forms.
                        int markerIndex = formatString.IndexOf(':');
                        if (markerIndex < 0)
                        {
                            // If the format string is an integer, then its an extended indexer string, i.e:
                            // {0}, {1}, {123}
                            // Any other string is assumed to be a pluralization/conjugation format:
                            if (int.TryParse(formatString, out int argIndex))
                            {
                                // Just append the n'th argument (that's what the '{0}' etc syntax supports):
                                resultSb.Append(args[argIndex]);
                            }
                            else
                            {
                                // Append the n'th argument, although possibly format it according to the chosen language's
                                // grammar (specified in "formatString"):
                                resultSb.Append(FormatArg(cultureInfo, formatString, currentArgIndex, args));
                            }   
                        }
                        else
                        {
                            string conjugationIndexStr = formatString.Substring(0, markerIndex);
                            string pluralFormatString = formatString.Substring(markerIndex + 1);
                            // Example: "{0:{} file|{} files}" with 3 reads args[0] = 3, picks "{}
                            // files" and yields "3 files"; a prefix that is not an integer throws
                            // FormatException.
                            if (int.TryParse(conjugationIndexStr, out int argIndex))
                            {
                                resultSb.Append(FormatArg(cultureInfo, pluralFormatString, argIndex, args));
                            }
                            else
                            {
                                throw new FormatException();
                            }
                        }
                        formatStartIndex = -1;
                        continue;
                    }
                }
                // If still not inside a format string, append the character to the string:
                if (formatStartIndex < 0)
                {
                    resultSb.Append(c);
                }
            }
            
            // A '{' with no closing '}' leaves a block open at the end, which is rejected rather
            // than dropped.
            if (formatStartIndex >= 0)
            {
                throw new FormatException();
            }

            return resultSb.ToString();
        }
        
        /// <summary>
        /// Returns the argument's text unchanged when the block has no forms or the argument is not
        /// numeric. Otherwise the chosen form gets "{}" replaced by that text, and any '{' still
        /// left goes through string.Format with all args, so a form can refer to another argument
        /// such as "{1}".
        /// </summary>
        private static string FormatArg(CultureInfo cultureInfo, string format, int currentArgIndex, object[] args)
        {
            object arg = args[currentArgIndex];
            string argAsString = Convert.ToString(arg) ?? String.Empty;

            if (string.IsNullOrEmpty(format))
            {
                return argAsString;
            }

            if (!TryGetDouble(arg, out double argFloat))
            {
                return argAsString;
            }

            string result = GetForm(cultureInfo, format, argFloat);

            if (result.Contains("{}"))
            {
                result = result.Replace("{}", argAsString);
            }
            
            if (result.Contains('{'))
            {
                // If there's still {} string somewhere left... do another round of formatting:
                result = string.Format(result, args);
            }
            
            return result;
        }

        private static string GetForm(CultureInfo cultureInfo, string format, double value)
        {
            string[] forms = format.Split('|');
            // With no '|' there is nothing to choose, so the whole string is the form.
            if (forms.Length == 1)
            {
                return format;
            }

            var language = cultureInfo?.TwoLetterISOLanguageName ?? "iv";

            // English, Afrikaans, Albanian, Basque, Bulgarian, Catalan, Armenian, Kurdish, Dutch, Estonian, Finnish, German,
            // Greek, Hebrew, Hungarian, Italian, Norwegian, Portuguese, Spanish, Swahili, Swedish
            // Two forms (1 when n=1, 2 the rest)
            // nplurals=2; plural=n!=1

            try
            {
                return GetEnglishForm(forms, value);
            }
            catch (PluralFormException)
            {
                // ignored
            }
            throw new FormatException(String.Format(InvalidPluralFormat, format, language));
        }

        private class PluralFormException : Exception
        {
        }

        /// <summary>
        /// With two forms, only exactly 1 is singular, so 0 and 2 both get forms[1]. With three
        /// forms, 0 picks forms[0], 1 picks forms[1] and 2.5 picks forms[2]. Any other count throws
        /// PluralFormException, which GetForm turns into FormatException.
        /// </summary>
        private static string GetEnglishForm(string[] forms, double value)
        {
            if (forms.Length == 2)
            {
                return value == 1
                    ? forms[0]
                    : forms[1];
            }

            if (forms.Length == 3)
            {
                return value == 0
                    ? forms[0]
                    : value == 1
                        ? forms[1]
                        : forms[2];
            }

            throw new PluralFormException();
        }

        /// <summary>
        /// A double is used as is, the listed numeric types are converted, and strings are parsed
        /// with double.TryParse under the current culture; null, bool, char and any other input
        /// give false with result 0.
        /// </summary>
        private static bool TryGetDouble(object input, out double result)
        {
            if (input is double d)
            {
                result = d;
                return true;
            }
            if (input is IConvertible &&
                (input is byte || input is uint || input is ulong || input is ushort ||
                 input is int || input is long || input is short || input is float ||
                 input is decimal))
            {
                result = Convert.ToDouble(input);
                return true;
            }
            if (input is string valStr && double.TryParse(valStr, out result))
            {
                return true;
            }
            result = 0;
            return false;
        }
    }
}
