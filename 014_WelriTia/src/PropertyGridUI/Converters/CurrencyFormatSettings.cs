using System;
using System.Linq;

namespace WelriTia.PropertyGridUI.Converters
{
    public class CurrencyFormatSettings
    {
        private static CurrencyFormatSettings _global;
        /// <summary>
        /// Created lazily with defaults if Init is never called. Init replaces the instance.
        /// </summary>
        internal static CurrencyFormatSettings Global
        {
            get
            {
                if (_global == null) _global = new CurrencyFormatSettings();
                return _global;
            }
        }
        
        /// <summary>
        /// CurrencyFormat is the display name of the culture whose currency is used
        /// </summary>
        public string CurrencyFormat { get; set; } = "English (United States)";

        /// <summary>
        /// true if a custom currency symbol should be used
        /// </summary>
        public bool UseCustomCurrency { get; set; } = false;

        /// <summary>
        /// CustomCurrencySymbol is a character such as "$", "€", to prepend or append to a number
        /// </summary>
        public string CustomCurrencySymbol { get; set; } = "";

        /// <summary>
        /// CustomCurrencyPosition is a string value of two possibilities
        /// </summary>
        [Obsolete("Use CustomCurrencySymbolPosition instead")]
        public string CustomCurrencyPosition { get; set; } = "";

        /// <summary>
        /// CustomCurrencySymbolPosition is an enum value, representing where to Position CustomCurrencySymbol
        /// </summary>
        public CurrencySymbolPosition CustomCurrencySymbolPosition { get; set; } = CurrencySymbolPosition.BeforeNumber;

        /// <summary>
        /// CustomCurrencySpace is true if there should be a "space" between the currency symbol and the number
        /// </summary>
        public bool CustomCurrencySpace { get; set; } = false;

        /// <summary>
        /// The obsolete property defaults to empty, so it only sets CustomCurrencySymbolPosition
        /// when older saved settings supplied a value for it.
        /// </summary>
        internal static void Init(CurrencyFormatSettings settings)
        {
            // Moves the obsolete string setting onto the enum. Any text containing "after", in any
            // case, means AfterNumber. Anything else that is not empty means BeforeNumber.
            if (!string.IsNullOrEmpty(settings.CustomCurrencyPosition))
            {
                settings.CustomCurrencySymbolPosition = settings.CustomCurrencyPosition.Contains("after", StringComparison.OrdinalIgnoreCase) ? CurrencySymbolPosition.AfterNumber : CurrencySymbolPosition.BeforeNumber;
            }

            _global = settings;
        }

        /// <summary>
        /// Keeps the obsolete property out of serialized output, so saved settings carry only
        /// CustomCurrencySymbolPosition.
        /// </summary>
        public bool ShouldSerializeCustomCurrencyPosition() => false;
    }

    public static class CurrencySymbolPositionExtension
    {
        public static string GetDisplayName(this CurrencySymbolPosition position)
        {
            return position == CurrencySymbolPosition.BeforeNumber
                ? NonLocalizableStrings.BeforeNumber
                : NonLocalizableStrings.AfterNumber;
        }
    }
} 
