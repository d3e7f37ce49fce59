using System.ComponentModel;
using System.Text.RegularExpressions;
using WelriTia.PropertyGridUI.Converters;

namespace WelriTia.TOMWrapper
{
    /// <summary>An object with a format string and the data type it formats (measures, columns).</summary>
    public interface IFormattableObject
    {
        string FormatString { get; set; }
        DataType DataType { get; }
    }
}

namespace WelriTia.TOMWrapper.Utils
{
    /// <summary>
    /// Builds the format string of an object from a kind of number format. The decimals and the
    /// thousands separator of the string it starts from are kept; the currency symbol is the one of
    /// the currency settings (<see cref="CurrencyFormatSettings.Global"/>).
    /// </summary>
    public sealed class Format
    {
        /// <summary>The kinds of number formats. None stands for an object that has no number format (text, dates).</summary>
        public enum NumberFormats { None, General, WholeNumber, DecimalNumber, Currency, Percentage, Scientific, Custom }

        private static readonly Regex numberPattern = new(@"^(?<sep>#,0|0)(\.(?<dec>0+))?$", RegexOptions.Compiled);

        private readonly IFormattableObject obj;

        public Format(IFormattableObject obj) { this.obj = obj ?? throw new ArgumentNullException(nameof(obj)); }

        /// <summary>The kind of the object's format string; setting it rewrites the string.</summary>
        [TypeConverter(typeof(NumberFormatConverter))]
        public NumberFormats NumberFormat
        {
            get => Detect(obj.FormatString, obj.DataType);
            set => obj.FormatString = Build(obj.FormatString ?? string.Empty, obj.DataType, value);
        }

        private static Currency CurrentCurrency()
        {
            var settings = CurrencyFormatSettings.Global;
            return settings.UseCustomCurrency
                ? new Currency(settings.CustomCurrencySymbol ?? string.Empty, settings.CustomCurrencySymbolPosition, settings.CustomCurrencySpace)
                : CurrencyFormats.FromName(settings.CurrencyFormat);
        }

        private static bool IsNumber(DataType dataType) =>
            dataType is DataType.Int64 or DataType.Double or DataType.Decimal or DataType.Unknown or DataType.Variant or DataType.Automatic;

        private static NumberFormats Detect(string format, DataType dataType)
        {
            if (!IsNumber(dataType)) return NumberFormats.None;
            if (string.IsNullOrEmpty(format)) return NumberFormats.General;
            var currency = CurrentCurrency();
            if (currency.InFormatString(format) && numberPattern.IsMatch(currency.StripFromFormat(format))) return NumberFormats.Currency;
            if (format.EndsWith("%") && numberPattern.IsMatch(format.TrimEnd('%').TrimEnd())) return NumberFormats.Percentage;
            var e = format.IndexOf("E+", StringComparison.Ordinal);
            if (e > 0 && numberPattern.IsMatch(format.Substring(0, e)) && format.Substring(e + 2).Trim('0').Length == 0) return NumberFormats.Scientific;
            var m = numberPattern.Match(format);
            if (m.Success) return m.Groups["dec"].Success ? NumberFormats.DecimalNumber : NumberFormats.WholeNumber;
            return NumberFormats.Custom;
        }

        /// <summary>The format string of a kind, keeping the decimals and separator of the current string where it has a number part.</summary>
        private static string Build(string current, DataType dataType, NumberFormats kind)
        {
            if (kind is NumberFormats.None or NumberFormats.Custom) return current;
            if (kind == NumberFormats.General) return string.Empty;

            // The number part of the current string, without its currency symbol, percent sign or exponent.
            var currency = CurrentCurrency();
            var core = currency.StripFromFormat(current).TrimEnd('%').TrimEnd();
            var e = core.IndexOf("E+", StringComparison.Ordinal);
            if (e > 0) core = core.Substring(0, e);
            var m = numberPattern.Match(core);
            bool separator = m.Success ? m.Groups["sep"].Value == "#,0" : kind is not (NumberFormats.Percentage or NumberFormats.Scientific);
            int decimals = m.Success ? m.Groups["dec"].Value.Length : dataType == DataType.Int64 ? 0 : 2;

            string Number(bool sep, int dec) => (sep ? "#,0" : "0") + (dec > 0 ? "." + new string('0', dec) : string.Empty);
            return kind switch
            {
                NumberFormats.WholeNumber => Number(separator, 0),
                NumberFormats.DecimalNumber => Number(separator, decimals > 0 ? decimals : 2),
                NumberFormats.Currency => currency.AddToFormat(Number(separator, decimals)),
                NumberFormats.Percentage => Number(separator, decimals) + "%",
                NumberFormats.Scientific => Number(false, decimals) + "E+000",
                _ => current,
            };
        }
    }
}
