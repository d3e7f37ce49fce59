/*
 * Converts a VB-style format string into a .NET custom format string. Blank input is returned
 * unchanged, and named formats map to .NET standard specifiers. Any other input is split into
 * tokens by the ANTLR lexer and translated token by token. A scan for 12-hour markers made before
 * the loop, plus the last translated token, decide the letter case used for hour and month tokens.
 * Text with no mapping is escaped so .NET shows it literally.
 */
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using WelriTia.Shared.Services.VbFormatStrings;

namespace WelriTia.Shared.Services
{
    internal static class FormatStringConverter
    {
        /// <summary>
        /// Matched by exact, case-sensitive key before any lexing; "Long Date" and "Medium Date"
        /// both give "D".
        /// </summary>
        public static Dictionary<string, string> standardStrings = new Dictionary<string, string>
        {
            ["General Date"] = "g",
            ["Long Date"] = "D",
            ["Medium Date"] = "D",
            ["Short Date"] = "d",
            ["Long Time"] = "T",
            ["Medium Time"] = "T",
            ["Short Time"] = "t"
        };

        /// <summary>
        /// Maps a token type to its .NET fragment; an empty string drops the token from the output.
        /// </summary>
        private static readonly Dictionary<int, string> formatStringTokenMap = new Dictionary<int, string>
        {
            [VbFormatStringLexer.ZERO] = "0",
            [VbFormatStringLexer.NUMBER_SIGN] = "#",
            [VbFormatStringLexer.DECIMAL_POINT] = ".",
            [VbFormatStringLexer.PERCENT_SIGN] = "%",
            [VbFormatStringLexer.THOUSANDS_SEPARATOR] = ",",
            [VbFormatStringLexer.SHORT_DATE] = "M/d/yy",
            [VbFormatStringLexer.DAY] = "d",
            [VbFormatStringLexer.DAY_TWO] = "dd",
            [VbFormatStringLexer.DAY_THREE] = "ddd",
            [VbFormatStringLexer.DAY_FOUR] = "dddd",
            [VbFormatStringLexer.SHORT_DATE_FIVE] = "M/d/yy",
            [VbFormatStringLexer.LONG_DATE] = "MMMM dd, yyyy",
            // linebreak format chars are not supported
            [VbFormatStringLexer.LINEBREAK_CHAR] = "",
            [VbFormatStringLexer.VERT_BAR] = "",
            [VbFormatStringLexer.MONTH] = "m",
            [VbFormatStringLexer.MONTH_NUM_TWO] = "mm",
            [VbFormatStringLexer.MONTH_THREE_TEXT] = "MMM",
            [VbFormatStringLexer.MONTH_TEXT] = "MMMM",
            [VbFormatStringLexer.AMPM] = "",
            [VbFormatStringLexer.YEAR] = "y",
            [VbFormatStringLexer.YEAR_TWO_DIGIT] = "yy",
            [VbFormatStringLexer.YEAR_FOUR_DIGIT] = "yyyy",
            [VbFormatStringLexer.HOUR] = "h",
            [VbFormatStringLexer.HOUR_TWO] = "hh",
            [VbFormatStringLexer.MINUTE] = "m", // unspecified duplicate treats it as month
            [VbFormatStringLexer.MINUTE_TWO] = "mm",
            [VbFormatStringLexer.SECOND] = "s",
            [VbFormatStringLexer.SECOND_TWO] = "ss",
            [VbFormatStringLexer.LONG_TIME] = "h:mm:ss",
            [VbFormatStringLexer.TT_LOWER] = "tt", // lowercase not supported
            [VbFormatStringLexer.TT_UPPER_FIVE] = "t",
            [VbFormatStringLexer.TT_UPPER_SIX] = "tt",
            [VbFormatStringLexer.TT_UPPER] = "t",
        };

        /// <summary>
        /// If any of these token types appears anywhere in the input, every hour token is emitted
        /// in 12-hour form.
        /// </summary>
        private static readonly int[] twelweHourClock =
        {
            VbFormatStringLexer.TT_LOWER,
            VbFormatStringLexer.STANDARD_DATE_TIME,
            VbFormatStringLexer.TT_UPPER_SIX,
            VbFormatStringLexer.TT_UPPER_FIVE,
            VbFormatStringLexer.TT_UPPER,
        };

        public static string ConvertDateTimeFormatStringFromVb(string vbDateTimeFormatString)
        {
            if (string.IsNullOrWhiteSpace(vbDateTimeFormatString))
                return vbDateTimeFormatString;
            if (standardStrings.TryGetValue(vbDateTimeFormatString, out var standardString))
                return standardString;

            // GetAllTokens lexes the whole string at once, so the list can be scanned before the
            // translation loop.
            VbFormatStringLexer lexer = new VbFormatStringLexer(new AntlrInputStream(vbDateTimeFormatString));
            var tokens = lexer.GetAllTokens();
            // Computed up front so an AM/PM-style token that comes after the hour still affects
            // that hour.
            var twelveHour = tokens.Any(t => twelweHourClock.Contains(t.Type));
            var sb = new System.Text.StringBuilder();
            // Type of the last token that was translated through the map or the month and hour
            // cases; -1 means none yet. Verbatim and escaped tokens leave it unchanged.
            int lastChar = -1;
            foreach (IToken t in tokens)
            {
                switch (t.Type)
                {
                    // These tokens are copied with their original text and do not update lastChar.
                    case VbFormatStringLexer.ALT_TIME_BELL:
                    case VbFormatStringLexer.ALT_TIME1:
                    case VbFormatStringLexer.ALT_TIME2:
                    case VbFormatStringLexer.BACKSLASH1:
                    case VbFormatStringLexer.BACKSLASH2:
                    case VbFormatStringLexer.BACKSLASH3:
                    case VbFormatStringLexer.BACKSLASH4:
                        sb.Append(t.Text);
                        break;
                    case VbFormatStringLexer.MONTH:
                    case VbFormatStringLexer.MONTH_NUM_TWO:
                        // A month token whose last translated token was an hour is taken as
                        // minutes and lowercased, so "mm" stays "mm". Otherwise it becomes .NET
                        // month "MM". Escaped separators between the two do not break this link.
                        var keepcase = lastChar == VbFormatStringLexer.HOUR ||
                                       lastChar == VbFormatStringLexer.HOUR_TWO;
                        sb.Append(keepcase ? t.Text.ToLower() : t.Text.ToUpper());
                        lastChar = t.Type;
                        break;
                    case VbFormatStringLexer.HOUR_TWO:
                    case VbFormatStringLexer.HOUR:
                        // 12-hour input gives "h"/"hh"; otherwise the token becomes 24-hour
                        // "H"/"HH".
                        sb.Append(twelveHour ? t.Text.ToLower() : t.Text.ToUpper());
                        lastChar = t.Type;
                        break;
                    default:
                        if (formatStringTokenMap.TryGetValue(t.Type, out var formatStringEquivalent))
                        {
                            lastChar = t.Type;
                            sb.Append(formatStringEquivalent);
                        }
                        else
                        {
                            // Unmapped text is made literal: "x" becomes \x and "at" becomes "at"
                            // in double quotes.
                            sb.Append(t.Text.Length == 1 ? @"\" + t.Text : "\"" + t.Text + "\"");
                        }

                        break;
                }
            }

            return sb.ToString();
        }
    }
}
