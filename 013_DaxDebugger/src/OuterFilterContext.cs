/*
 * Base for filter contexts that keep a bindable list of toggleable column and table filters and
 * report changes through FiltersChanged. Filters added through the Add methods are subscribed to,
 * so a change to any of them runs one handler. That handler copies an Enabled toggle to the rest
 * of the filter's group, then raises notifications. SuspendNotifications and ResumeNotifications
 * form a nesting counter: above zero, changes are only counted, and the outermost resume fires a
 * single FiltersChanged. ToString joins column filter descriptions, then table filter
 * descriptions, with " AND ".
 */
using Dax.Analyzer;
using SydeLor;
using SydeLor.Configuration;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace Dax.Debugger
{
    internal abstract class OuterFilterContext: DebugContext, IToggleableFilterContext
    {
        public event EventHandler? FiltersChanged;

        public BindingList<IToggleableFilter> Filters { get; } = new BindingList<IToggleableFilter>();

        public override ContextType Type => ContextType.Filter;

        public IEnumerable<ColumnValueFilter> ColumnFilters => Filters.OfType<ColumnValueFilter>();

        public IEnumerable<TableValueFilter> TableFilters => Filters.OfType<TableValueFilter>();

        /// <summary>
        /// Nesting depth of SuspendNotifications calls; notifications are deferred while it is
        /// above zero.
        /// </summary>
        int suspendCounter;
        /// <summary>
        /// Set while a filter change is handled, so the Enabled changes made by group mirroring do
        /// not re-enter the handler.
        /// </summary>
        bool suspendPropertyChanged;
        /// <summary>
        /// Changes seen while suspended; only whether it is above zero matters.
        /// </summary>
        int filtersChangedCount;

        public void SuspendNotifications()
        {
            suspendCounter++;
        }

        public void ResumeNotifications()
        {
            suspendCounter--;
            // Only the outermost resume fires, and only if something changed. For example, suspend
            // twice, toggle one filter, then resume twice: the first resume leaves the counter at
            // 1, and the second fires one FiltersChanged. No Filters property change is raised on
            // this path.
            if (suspendCounter == 0 && filtersChangedCount > 0)
            {
                FiltersChanged?.Invoke(this, new EventArgs());
                filtersChangedCount = 0;
            }
        }

        public void SortFilters()
        {
            // The same filter instances are re-added in GetOrderedFilters order, so their change
            // subscriptions stay in place, and bound views see one reset.
            Filters.RaiseListChangedEvents = false;
            var sortedFilters = this.GetOrderedFilters();
            Filters.Clear();
            foreach (var filter in sortedFilters)
                Filters.Add(filter);
            Filters.RaiseListChangedEvents = true;
            Filters.ResetBindings();
        }

        public override bool IsEmpty => Filters.Count == 0;

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();

            if (Filters.Count == 0)
                sb.Append("(No filter)");

            bool first = true;
            foreach (var desc in ColumnFilters.Select(GetDescription).Concat(TableFilters.Select(tf => tf.Description)))
            {
                // The length check runs before each append, so the text can pass 220 characters by
                // one whole description before "..." is added.
                if (sb.Length > 220)
                {
                    sb.Append("...");
                    break; // Make sure no-one posts a 200-page DAX filter as a context name...
                }

                if (!first)
                    sb.Append(" AND ");

                sb.Append(desc);
                first = false;
            }

            return sb.ToString();
        }

        private static string GetDescription(ColumnValueFilter cf)
        {
            // A single value is shown bare; several values are joined with commas inside braces.
            string values = cf.FilterValues.Count == 1 ? CallStackItem.GetDax(cf.FilterValues[0]) : "{" + string.Join(",", cf.FilterValues.Select(v => CallStackItem.GetDax(v))) + "}";
            return $"{cf.Column.GetDisplayRef(DaxFormattingOptions.Default)} {cf.FilterType.GetName()} {values}";
        }

        public void Add(ColumnValueFilter columnFilter)
        {
            columnFilter.PropertyChanged += Filter_PropertyChanged;
            Filters.Add(columnFilter);
        }

        public void Add(TableValueFilter tableFilter)
        {
            tableFilter.PropertyChanged += Filter_PropertyChanged;
            Filters.Add(tableFilter);
        }

        public void AddRange(IEnumerable<TableValueFilter> tableFilters)
        {
            foreach (var filter in tableFilters)
            {
                filter.PropertyChanged += Filter_PropertyChanged;
                Filters.Add(filter);
            }
        }

        /// <summary>
        /// An existing filter for the column is returned as is, so isInScope and allowToggle only
        /// take effect when a new filter is created, added and subscribed.
        /// </summary>
        public ColumnValueFilter GetOrCreate(Column column, bool isInScope, bool allowToggle)
        {
            var cvf = ColumnFilters.FirstOrDefault(c => c.Column == column);
            if (cvf != null)
                return cvf;

            cvf = new ColumnValueFilter(column, isInScope, allowToggle);
            Add(cvf);
            return cvf;
        }

        private void Filter_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (suspendPropertyChanged)
            {
                // Should only happen in case one of the toggleable filters are programmatically toggled!
                // Make sure to use SuspendNotifications/ResumeNotifications while making changes to filters
                return;
            }

            // Stays set through the group mirroring and the notification, and is cleared only
            // after both.
            suspendPropertyChanged = true;

            if (e.PropertyName == nameof(ColumnValueFilter.Enabled))
            {
                // Make sure to toggle all other column filters that are in the same group as this one
                if (sender is ColumnValueFilter cvf && cvf.GroupIndex >= 0)
                {
                    // A negative GroupIndex means no group. Otherwise every other column filter
                    // with the same index takes this filter's Enabled value, and the guard above
                    // stops each of those assignments from running this handler again.
                    var others = ColumnFilters.Where(c => c != cvf && c.GroupIndex == cvf.GroupIndex);
                    foreach (var other in others)
                    {
                        other.Enabled = cvf.Enabled;
                    }
                }
            }

            // One notification covers the toggled filter and its whole group.
            OnFiltersChanged();
            suspendPropertyChanged = false;
        }

        private void OnFiltersChanged()
        {
            // While suspended, changes are only counted, for ResumeNotifications to report later.
            if (suspendCounter > 0)
            {
                filtersChangedCount++;
                return;
            }
            OnPropertyChanged(nameof(Filters));
            FiltersChanged?.Invoke(this, new EventArgs());
        }
    }
}
