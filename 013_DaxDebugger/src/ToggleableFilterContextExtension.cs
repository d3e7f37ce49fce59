/*
 * Extension helpers that query a context's toggleable filters and switch call-stack filters on or
 * off together. The query methods split column filters by their Enabled flag, put all filters in a
 * fixed order, and return the syntax of enabled table filters. The bulk setters change only
 * filters that can be disabled, and they suspend notifications while they do so.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using Dax.Analyzer.Syntax;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    internal static class ToggleableFilterContextExtension
    {
        internal static ImmutableHashSet<Column> GetEnabledColumns(this IToggleableFilterContext filterContext)
        {
            return filterContext.Filters.OfType<ColumnValueFilter>()
                .Where(cvf => cvf.Enabled == true)
                .Select(cvf => cvf.Column)
                .ToImmutableHashSet();
        }

        internal static IList<IToggleableFilter> GetOrderedFilters(this IToggleableFilterContext filterContext)
        {
            // Non-column filters come first, because false sorts before true, and they get group
            // index -1. Column filters then sort by GroupIndex, and ties are broken by FilterId.
            return filterContext.Filters
                .OrderBy(f => f is ColumnValueFilter)
                .ThenBy(f => (f is ColumnValueFilter cvf) ? cvf.GroupIndex : -1)
                .ThenBy(f => f.FilterId)
                .ToImmutableArray();
        }

        internal static ImmutableHashSet<Column> GetDisabledColumns(this IToggleableFilterContext filterContext)
        {
            return filterContext.Filters.OfType<ColumnValueFilter>()
                .Where(cvf => cvf.Enabled == false)
                .Select(cvf => cvf.Column)
                .ToImmutableHashSet();
        }

        internal static IEnumerable<DaxExpression> GetEnabledTableFilters(this IToggleableFilterContext filterContext)
        {
            return filterContext.Filters.OfType<TableValueFilter>()
                .Where(tvf => tvf.Enabled == true)
                .Select(tvf => tvf.Syntax);
        }
        public static void EnableAll(this CallStackItem value)
            => SetAll(value, true);
        public static void DisableAll(this CallStackItem value)
            => SetAll(value, false);

        public static bool CanEnableAll(this CallStackItem value)
            => value.HasFilters ? value.Filters.Any(v => !v.Enabled && v.CanDisable) : false;
        public static bool CanDisableAll(this CallStackItem value)
            => value.HasFilters ? value.Filters.Any(v => v.Enabled && v.CanDisable) : false;

        private static void SetAll(this CallStackItem value, bool enabled)
        {
            if (!value.HasFilters)
                return;

            // Notifications are suspended for the whole loop and resumed after it.
            value.SuspendNotifications();
            // Filters that cannot be disabled keep their state, which matches the checks in
            // CanEnableAll and CanDisableAll.
            foreach (var filter in value.Filters.Where(f => f.CanDisable))
                filter.Enabled = enabled;
            value.ResumeNotifications();
        }
    }
}
