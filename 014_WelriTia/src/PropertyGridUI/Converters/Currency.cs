/*
 * Describes a currency symbol and where it sits beside a number, and edits number format strings
 * to match. A currency comes either from a culture's pattern through PositionFromPositivePattern
 * or from custom settings through the second constructor. FormatStringSnippet turns symbol and
 * position into a quoted literal. InFormatString looks for that literal at the start or end of a
 * format, AddToFormat adds it once, and StripFromFormat cuts it off again.
 */
using System;
using System.Windows.Forms;
using WelriTia.Extensions;
using WelriTia.UITypeEditors;

namespace WelriTia.PropertyGridUI.Converters
{
    public readonly struct Currency
    {
        public Currency(string label, string symbol, SymbolPosition position)
        {
            Label = label;
            Symbol = symbol;
            Position = position;
        }

        /// <summary>
        /// Trims the symbol and folds the before/after choice and the space flag into one of four
        /// positions; AfterNumber with space gives EndWithSpace.
        /// </summary>
        public Currency(string symbol, CurrencySymbolPosition symbolPosition, bool space)
        {
            Label = "Custom Currency";
            Symbol = symbol.Trim();
            Position = symbolPosition == CurrencySymbolPosition.AfterNumber ?
                (space ? SymbolPosition.EndWithSpace : SymbolPosition.EndNoSpace) :
                (space ? SymbolPosition.StartWithSpace : SymbolPosition.StartNoSpace);
        }

        public string Label { get; init; }
        public string Symbol { get; init; }
        public SymbolPosition Position { get; init; }

        private static string Quote(string s) => $"\"{s}\"";

        /// <summary>
        /// The symbol is wrapped in double quotes so a format string treats it as literal text; "€"
        /// with EndWithSpace gives the four-character snippet " €" including both quotes, and an
        /// unknown position gives an empty snippet.
        /// </summary>
        private string FormatStringSnippet()
        {
            return Position switch
            {
                SymbolPosition.EndNoSpace     => Quote(Symbol),
                SymbolPosition.EndWithSpace   => Quote(" " + Symbol),
                SymbolPosition.StartNoSpace   => Quote($"{Symbol}"),
                SymbolPosition.StartWithSpace => Quote($"{Symbol} "),
                _ => "",
            };
        }

        private bool Ending() => Position == SymbolPosition.EndNoSpace || Position == SymbolPosition.EndWithSpace;
        private bool Starting() => Position == SymbolPosition.StartNoSpace || Position == SymbolPosition.StartWithSpace;

        public bool InFormatString(string format)
        {
            var textToAdd = FormatStringSnippet();
            return Ending() ? format.EndsWith(textToAdd) : (Starting() ? format.StartsWith(textToAdd) : false);
        }

        /// <summary>
        /// Adding is skipped when the snippet is already at the matching end, so a second call does
        /// not double the symbol.
        /// </summary>
        public string AddToFormat(string numberFormat)
        {
            var textToAdd = FormatStringSnippet();
            if (Ending() && !InFormatString(numberFormat))
                return numberFormat + FormatStringSnippet();
            if (Starting() && !InFormatString(numberFormat))
                return FormatStringSnippet() + numberFormat;
            return numberFormat;
        }

        /// <summary>
        /// Cuts the snippet's length off the matching end: with the snippet above, #,0.00" €"
        /// becomes #,0.00 again, and a format without the snippet comes back unchanged.
        /// </summary>
        public string StripFromFormat(string currencyFormat)
        {
            var len = currencyFormat.Length;
            var snippetLen = FormatStringSnippet().Length;
            if (Ending()  && InFormatString(currencyFormat))
                return currencyFormat[..(len - snippetLen)];
            if (Starting() && InFormatString(currencyFormat))
                return currencyFormat[snippetLen..];
            return currencyFormat;
        }

        public enum SymbolPosition
        {
            EndNoSpace = 0,
            EndWithSpace = 1,
            StartNoSpace = 2,
            StartWithSpace = 3
        }

        /// <summary>
        /// Maps the culture's positive currency pattern (0 is $n, 1 is n$, 2 is $ n, 3 is n $) to a
        /// position; any other value gives StartNoSpace.
        /// </summary>
        public static SymbolPosition PositionFromPositivePattern(int numberFormatInfo)
        {
            return numberFormatInfo switch
            {
                0 => SymbolPosition.StartNoSpace,
                1 => SymbolPosition.EndNoSpace,
                2 => SymbolPosition.StartWithSpace,
                3 => SymbolPosition.EndWithSpace,
                _ => SymbolPosition.StartNoSpace,
            };
        }
    }
} 
