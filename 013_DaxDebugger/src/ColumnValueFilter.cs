/*
 * Holds one filter on a single model column for the debugger's filter context. It is either an
 * operator with a list of values or, when built by From, a fixed DAX text rewritten from an
 * analyzed filter expression. Each instance takes a sequential id from a static counter. Setters
 * raise PropertyChanged only when the value actually changes. Expression prefers the fixed text
 * and otherwise emits syntax built by FilterSyntax.ColumnFilter from the current type and values.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AnalysisServices.Tabular;
using Dax.Analyzer;
using Dax.Analyzer.Ast;

namespace Dax.Debugger
{
    internal class ColumnValueFilter : IToggleableLineageFilter, INotifyPropertyChanged
    {
        /// <summary>
        /// Next id to hand out; the constructor reads it and then increments it, so the first
        /// filter created gets id 0.
        /// </summary>
        internal static int MaxFilterId = 0;

        ColumnFilterType filterType;
        FilterStatus status;

        public string Tooltip { get; internal set; }

        /// <summary>
        /// Rewrites filterExpression against filterContext, emits each resulting syntax node as
        /// text and joins them with commas. The new filter is out of scope and cannot be disabled,
        /// and KeepFilters is set when the analyzed result is marked as a KeepFilters filter.
        /// </summary>
        public static ColumnValueFilter From(FilterContext filterContext, Column column, DaxBaseNode filterExpression, DaxInfo infoCache)
        {
            
            var generator = new DaxGenerator(infoCache);
            var expr = string.Join(",", 
                generator.RewriteFilterContext(filterContext, filterExpression).Select(s => DebugSyntax.Emit(s))
                );

            return new ColumnValueFilter(column, false, false)
            {
                KeepFilters = filterExpression.Result.FilterType == Analyzer.Parser.ResultFilterType.KeepFilters,
                explicitExpression = expr
            };
        }
        public ColumnValueFilter(Column column, bool isInScope, bool canDisable)
        {
            FilterId = MaxFilterId++;
            Column = column;
            IsInScope = isInScope;
            CanDisable = canDisable;

        }
        public int FilterId { get; }
        public int GroupIndex { get; set; } = -1;

        /// <summary>
        /// Starts empty; callers may append through the getter, which raises no PropertyChanged.
        /// </summary>
        private List<object> filterValues = new List<object>();
        /// <summary>
        /// Set only by From; when present it wins over the value-based syntax in Expression.
        /// </summary>
        private string explicitExpression;
        private bool enabled = true;
        public Column Column { get; }
        public bool IsInScope { get; }
        public bool KeepFilters { get; private set; }
        public string ColumnName => Column.Table?.Name + "[" + Column.Name + "]";

        public string Description => Expression;
        public ColumnFilterType FilterType
        {
            get => filterType;
            set
            {
                if (value == filterType)
                    return;

                filterType = value;
                OnPropertyChanged();
            }
        }

        public string FilterTypeName => FilterType.GetName();

        public List<object> FilterValues
        {
            get => filterValues;
            set
            {
                // Compares list references, so assigning a different list with equal contents
                // still raises the event.
                if (value == filterValues)
                    return;

                filterValues = value;
                OnPropertyChanged();
            }
        }
        public string FilterValuesText => string.Join(",", FilterValues.Select(v => CallStackItem.GetDax(v)));
        public FilterStatus Status
        {
            get => status;
            internal set
            {
                if (status == value) return;
                status = value;
                OnPropertyChanged();

            }
        }
        public bool CanDisable { get; }
        public bool Enabled
        {
            get => enabled;
            set
            {
                // A filter created with canDisable false stays enabled whatever is assigned.
                if (!CanDisable)
                    return;

                if (value == enabled)
                    return;

                enabled = value;
                OnPropertyChanged();
            }
        }
        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Null when there is neither fixed text nor a column.
        /// </summary>
        public string Expression => explicitExpression ?? (Column == null ? null : DebugSyntax.Emit(ToSyntax(false)));

        public Analyzer.Syntax.DaxExpression ToSyntax(bool allowTreatAs) => FilterSyntax.ColumnFilter(this, allowTreatAs, false);
        
        /// <summary>
        /// A column filter's lineage is exactly its own column.
        /// </summary>
        public IEnumerable<Column> LineageColumns => Enumerable.Repeat(Column, 1);
    }
}
