/*
 * Builds, on first use, one Currency for each specific culture from its display name and number
 * format, and looks them up by label. AvailableFormats and FromName both go through Currencies,
 * which fills the list and the label dictionary together.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WelriTia.PropertyGridUI.Converters
{
    public static class CurrencyFormats
    {
        static List<Currency> currencies;

        static Dictionary<string, Currency> nameToCurrency;

        static List<Currency> Currencies()
        {
            if (currencies == null)
            {
                currencies = new List<Currency>();
                var cultures = CultureInfo.GetCultures(CultureTypes.SpecificCultures);

                foreach (var culture in cultures)
                {
                    var info = culture.NumberFormat;
                    var symbolPosition = Currency.PositionFromPositivePattern(info.CurrencyPositivePattern);
                    var currency = new Currency(culture.DisplayName, info.CurrencySymbol, symbolPosition);

                    currencies.Add(currency);
                }

                // DistinctBy keeps the first currency for each label, so cultures sharing a
                // display name don't make ToDictionary throw on a duplicate key.
                nameToCurrency = currencies.DistinctBy(c => c.Label).ToDictionary(c => c.Label, c => c);
            }

            return currencies;
        }

        public static string[] AvailableFormats() =>
            Currencies().Select(c => c.Label).ToArray();

        /// <summary>
        /// Calling Currencies first also fills nameToCurrency; an unknown label falls back to the
        /// first culture in the list.
        /// </summary>
        public static Currency FromName(string label)
        {
            var defaultValue = Currencies().First();
            return nameToCurrency.GetValueOrDefault(label, defaultValue);
        }
    }
}
