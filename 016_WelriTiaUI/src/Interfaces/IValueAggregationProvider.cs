using System;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Interfaces
{
    /// <summary>
    /// A view that sums up the cells selected in its grid (count, sum, min, max); the aggregation is null
    /// when fewer than two cells are selected.
    /// </summary>
    internal interface IValueAggregationProvider
    {
        ValueAggregation ValueAggregation { get; }

        event EventHandler ValueAggregationChanged;
    }
}
