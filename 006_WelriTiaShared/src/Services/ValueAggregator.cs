/*
 * Summarizes values as a count plus either a numeric sum, min and max or a date min and max, and
 * keeps only the count when the values cannot be aggregated as one kind.
 */
using System;
using System.Collections.Generic;

namespace WelriTia.Shared.Services;

internal static class ValueAggregator
{
    public static ValueAggregation Aggregate(IEnumerable<object?> values)
    {
        var count = 0;
        double? min = null, max = null, sum = null;
        DateTime? minDt = null, maxDt = null;
        var hasStrings = false;

        foreach (var value in values)
        {
            // Null and DBNull are skipped and not counted.
            if (value is null or DBNull) continue;
            count++;
            if (hasStrings) continue;
            switch (value)
            {
                // Numbers are accepted only while no date has been seen, and dates only while no
                // number has. Anything else, including int, sets hasStrings. For example, 3L
                // followed by a DateTime gives count 2 and no statistics.
                case long or decimal or double when minDt is null:
                {
                    var number = Convert.ToDouble(value);
                    if (min is null || number < min) min = number;
                    if (max is null || number > max) max = number;
                    sum = (sum ?? 0) + number;
                    break;
                }
                case DateTime dateTime when min is null:
                {
                    if (minDt is null || dateTime < minDt) minDt = dateTime;
                    if (maxDt is null || dateTime > maxDt) maxDt = dateTime;
                    break;
                }
                default:
                {
                    hasStrings = true;
                    break;
                }
            }
        }

        if (hasStrings) return new ValueAggregation(count, null, null, null, null, null);
        return minDt is null
            ? new ValueAggregation(count, sum, min, max, null, null)
            : new ValueAggregation(count, null, null, null, minDt, maxDt);
    }
}
