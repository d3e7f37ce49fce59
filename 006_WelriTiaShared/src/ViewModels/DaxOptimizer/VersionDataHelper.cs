#nullable enable
using System;

namespace WelriTia.Shared.ViewModels.DaxOptimizer;

/// <summary>
/// A static class containing various methods useful for working with the <see cref="VersionData"/> type.
/// </summary>
internal static class VersionDataHelper
{
    /// <summary>
    /// Formats the specified weight value.
    /// </summary>
    /// <param name="value">The weight value to be formatted.</param>
    /// <param name="maxValue">The maximum weight value. Used to ensure that all values are normalized based on this value.</param>
    /// <returns>The formatted weight value.</returns>
    public static string FormatWeight(double value, double maxValue)
    {
        if (double.IsNaN(value))
            return "0";
        if (maxValue == 0.0 && value == 0.0)
            return "0";

        // Scaled so maxValue has six integer digits: maxValue 0.5 gives a factor of 10^6, so value
        // 0.25 shows 250,000.
        var normalizedValue = Math.Floor(Normalize(value, maxValue));

        // A positive value too small to reach 1 after scaling is shown as "≈" rather than 0.
        if (normalizedValue == 0.0 && value > 0.0)
            return "≈";
        if (normalizedValue == 0.0 && maxValue == 0.0)
            return ">0";

        // The scaled maximum always has six digits, so anything larger is shown as ">999,999".
        var maxFormattedValue = MaxNumberWithSameDigits(Normalize(maxValue, maxValue));
        return normalizedValue > maxFormattedValue ? $">{maxFormattedValue:N0}" : $"{normalizedValue:N0}";
    }

    /// <summary>
    /// Formats the specified integer value.
    /// </summary>
    /// <param name="value">The integer value to be formatted.</param>
    /// <returns>The formatted integer value.</returns>
    public static string FormatInteger(double value)
    {
        // Negative values take the first arm unscaled; N0 rounds, so 999,600 shows "1,000 K".
        return value switch
        {
            < 1000 => value.ToString("N0"),
            < 1000000 => (value / 1000).ToString("N0") + " K",
            < 1000000000 => (value / 1000000).ToString("N0") + " M",
            _ => (value / 1000000000).ToString("N0") + " B"
        };
    }

    /// <summary>
    /// Formats the specified percentage value.
    /// </summary>
    /// <param name="value">The percentage value to be formatted.</param>
    /// <param name="decimals">Not used; percentages are formatted without decimals.</param>
    /// <param name="avoidNaN">Determines whether to convert NaN values to zero when <c>true</c>, or simply return NaN (when <c>false</c>).</param>
    /// <returns>The formatted percentage value.</returns>
    public static string FormatPct(double value, int decimals = 2, bool avoidNaN = true)
    {
        if (avoidNaN && double.IsNaN(value))
            value = 0.0;

        const double nearZero = 0.01;
        const double nearOne = 0.99;
        // Values strictly between 0 and 1% show "<1%", and those between 99% and 100% show ">99%",
        // so neither rounds to 0% or 100%.
        return value switch
        {
            > 0 and < nearZero => "<" + nearZero.ToString("P0"),
            > nearOne and < 1 => ">" + nearOne.ToString("P0"),
            _ => value.ToString("P0"),
        };
    }

    /// <summary>
    /// maxValue must be positive for Log10; zero returns the value unscaled.
    /// </summary>
    public static double Normalize(double value, double maxValue, int digits = 6)
    {
        if (maxValue != 0)
        {
            var shift = digits - 1 - Math.Floor(Math.Log10(maxValue));
            return value * Math.Pow(10, shift);
        }

        return value;
    }

    public static double MaxNumberWithSameDigits(double value)
    {
        if (value == 0)
            return 0;

        var digits = Math.Floor(Math.Log10(value)) + 1;
        return Math.Pow(10, digits) - 1;
    }
}
