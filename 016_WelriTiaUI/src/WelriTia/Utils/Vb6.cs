using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTia.Shared.Services;

namespace WelriTia.Utils
{
    /// <summary>
    /// Formats a value by a VB format string (as the model's format strings are written), the way the
    /// engine shows it: dates through the VB-to-.NET date pattern conversion, numbers by VB's named
    /// formats or by the custom pattern (VB's digit, grouping, percent and section characters mean the
    /// same in .NET).
    /// </summary>
    public static class Vb6
    {
        private static readonly Dictionary<string, string> namedNumberFormats = new(StringComparer.OrdinalIgnoreCase)
        {
            ["General Number"] = "G",
            ["Currency"] = "C",
            ["Fixed"] = "F2",
            ["Standard"] = "N2",
            ["Percent"] = "P2",
            ["Scientific"] = "0.00E+00",
        };

        /// <summary>False (and no text) when the value is empty or the format does not fit it.</summary>
        public static bool Vb6Format(object value, string format, out string result)
        {
            result = null;
            try
            {
                switch (value)
                {
                    case DateTime date:
                        result = date.ToString(FormatStringConverter.ConvertDateTimeFormatStringFromVb(format), CultureInfo.CurrentCulture);
                        break;
                    case bool flag:
                        result = format.ToLowerInvariant() switch
                        {
                            "yes/no" => flag ? "Yes" : "No",
                            "true/false" => flag ? "True" : "False",
                            "on/off" => flag ? "On" : "Off",
                            _ => null,
                        };
                        break;
                    case IFormattable number when value is not null and not string:
                        result = number.ToString(namedNumberFormats.TryGetValue(format, out var named) ? named : format, CultureInfo.CurrentCulture);
                        break;
                }
            }
            catch (FormatException)
            {
                result = null;
            }
            return result != null;
        }
    }
}
