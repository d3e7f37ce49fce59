/*
 * Wraps one evaluation context of a debug session as a bindable call-stack entry with a display
 * name, an id and, for filter contexts, a list of toggleable filters. The constructor derives the
 * name and filters from the context and the analyzer info. A filter expression becomes a
 * column-value filter when it yields one lineage column, and a table filter otherwise. For row
 * contexts, RowIndex and TotalRowCount hold the selected row, and changing the row asks the
 * session to refresh locals and watches. GetNext walks the session's context stack to find the
 * item after this one.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using System;
using System.Linq;
using SydeLor;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.AnalysisServices.Tabular;
using System.Collections.Immutable;
using Dax.Debugger;
using System.Globalization;

namespace Dax.Debugger
{
    internal class CallStackItem : INotifyPropertyChanged
    {
		public event PropertyChangedEventHandler PropertyChanged;

		protected void OnPropertyChanged([CallerMemberName] string name = null)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

        public CallStackItem(IDebugSession session, AbstractContext context, bool persisted, DaxInfo infoCache = null, DaxBaseNode generatingNode = null)
        {
            this.session = session;

            // Ids come from a static counter shared by all items, so they keep increasing across
            // items until ResetPool sets it back to zero.
            Id = IdPool++;
            IsRowContext = context is RowContext;
            RowIndex = IsRowContext ? 0 : -1;

            Persisted = persisted;
            Context = context;
            SourceTag = context;
            GeneratingNode = generatingNode;

            Name = GetNameForItem(infoCache);
            // Toggleable contexts expose their own filter list. A FilterContext replaces it below,
            // and any other context leaves Filters null.
            Filters = (context as IToggleableFilterContext)?.Filters;            

            if(context is FilterContext fc)
            {
                // Collects every column filter and modified filter that lies under the context's
                // source node, drops duplicates and sorts them by start position in the text, so
                // filters are listed in the order they appear in the DAX.
                var allFilters = fc.ColumnFilters.Values.SelectMany(v => v)
                                .Concat(fc.ModifiedFilters)
                                .Where(n => n.HasAncestor(fc.SourceNode))
                                .Distinct()
                                .OrderBy(f => f.FromChar).ToImmutableList();

                Filters = new BindingList<IToggleableFilter>(allFilters.Select(fx => ConvertFilter(fc, fx, infoCache)).ToList());

                // Automatic filters on date table key column
                var dateKeyFilter = Filters.OfType<ColumnValueFilter>().FirstOrDefault(f => IsDateTableKey(f.Column));

                // When one of the column filters is on a date key column (see IsDateTableKey), a
                // table filter over that column's whole table is appended, with its text built
                // from ImplicitAllFunction and the table reference. Only the first such column
                // counts.
                if (dateKeyFilter != null)
                    Filters.Add(new TableValueFilter(string.Format(LocalizableStrings.ImplicitAllFunction, dateKeyFilter.Column.Table.GetRef(false)),
                        DaxResult.TableFactory.Table(dateKeyFilter.Column.Table), isImplicit: false, string.Format(LocalizableStrings.ImplicitFilterRemovalDateTable, dateKeyFilter.Column.Table.Name)));
            }
        }

        private static IToggleableFilter ConvertFilter(FilterContext fc, DaxBaseNode filterExpression, DaxInfo infoCache)
        {
            // An expression qualifies as a column filter only when its result is a table of
            // exactly one column with lineage to a model column. A two-column table, or a
            // one-column table without lineage, takes the table branch.
            if(filterExpression.Result.IsTable && filterExpression.Result.Columns.Count == 1 && filterExpression.Result.Columns[0].HasLineage)
            {
                return ColumnValueFilter.From(fc, filterExpression.Result.Columns[0].TomColumn, filterExpression, infoCache);
            }
            else
            {
                // infoCache is dereferenced here, so it must be passed whenever a filter cannot
                // map to a column.
                return new TableValueFilter(infoCache.Script.GetDax(filterExpression), filterExpression, isImplicit: false);
            }            
        }

        private static bool IsDateTableKey(Column column)
        {
            if (column.DataType != DataType.DateTime)
                return false;

            if (column.IsKey)
                return true;

            // Otherwise the column counts as a date key when it sits on the one side of any
            // single-column relationship, at either end.
            return column.Model.Relationships.OfType<SingleColumnRelationship>().Any(r => r.ToColumn == column && r.ToCardinality == RelationshipEndCardinality.One
                || r.FromColumn == column && r.FromCardinality == RelationshipEndCardinality.One);
        }

        string GetNameForItem(DaxInfo infoCache)
        {
            // Type checks run in order and the first match wins, so a context matching several of
            // these types gets the earliest name.
            if (Context is EmptyContext) return LocalizableStrings.EmptyFilterContext;          

            if (Context is OuterFilterContext ofc)
            {
                return ofc.ToString();
            }
            else if(Context is FilterRowContext fr)
            {
                 return String.Format(LocalizableStrings.RowContextFromScalarPredicate, string.Join(", ", fr.Columns.Select(c => FormattingUtil.GetDisplayRef(c))));           
            }
            else if(Context is AggregateRowContext ar)
            {                
                return String.Format(LocalizableStrings.RowContextFromAggregateFunction, ar.Table.Name);
            }
            else if(Context is ContextTransition ct)
            {                            
                // Columns are summed over all transitioned row contexts, and a context without an
                // iterator counts as zero. For example, contexts with 2 and 3 columns give 5 and
                // the plural text, while exactly 1 gives the singular.
                var columnCount = ct.TransitionedRowContexts.Sum(r => r.Iterator?.Columns.Count ?? 0);                                
                return String.Format(columnCount == 1 ? LocalizableStrings.ContextTransitionSingular : LocalizableStrings.ContextTransitionPlural, columnCount);
            }
            else if (Context is RowContext rc)
            {
                var tableExpr = infoCache.Script.GetDax(rc.TableExpression);
                // Long table expressions are shortened only when they are function calls. A FILTER
                // call over 50 characters shows as FILTER(...), while a long expression that is
                // not a function call stays whole.
                if(tableExpr.Length > 50 && rc.TableExpression is FunctionNode fn)
                {
                    tableExpr = fn.FunctionName + "(...)";
                }
                return String.Format(LocalizableStrings.RowContext, tableExpr);
            }           
            else if(Context is FilterContext fc)
            {
                var fid = new DaxGenerator(infoCache);
                var expr = ((fc.SourceNode as FunctionNode));
                return String.Format(LocalizableStrings.FilterContext, expr.FunctionName);
            }

            // Contexts of none of these types get an empty name.
            return string.Empty;
        }


		public string Name { get; }
		public int Id { get; }
		public AbstractContext Context { get; }
		public bool IsRowContext { get; }
        public int Line { get; }
        public bool Persisted { get; }
        public DaxBaseNode GeneratingNode { get; }

        public object SourceTag { get; set; }

        /// <summary>
        /// Formats a constant as DAX literal text. Strings are quoted with inner quotes doubled, so
        /// a"b becomes "a""b". A DateTime becomes DATE(year,month,day), plus
        /// +TIME(hour,minute,second) only when the time part is not midnight, and fractions of a
        /// second are dropped. Everything else uses invariant culture, so 1.5 stays 1.5 whatever
        /// the UI culture.
        /// </summary>
        public static string GetDax(object value)
        {
            if (value is string)
            {
                return "\"" + ((string)value).Replace("\"", "\"\"") + "\"";
            }
            else if (value is DateTime)
            {
                var date = (DateTime)value;
                return $"DATE({date.Year},{date.Month},{date.Day})"
                    + (date != date.Date ? $"+TIME({date.Hour},{date.Minute},{date.Second})" : "");
            }
            else
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
        }

        long rowIndex = -1;
        public long RowIndex
        {
            get { return rowIndex; }
            set
            {
                if (rowIndex == value)
                {
                    return;
                }

                // Only indexes from 1 to TotalRowCount are accepted, and others are ignored
                // without notice. While TotalRowCount is still 0, every value is rejected. For
                // example, with 10 rows, 11 is dropped and 5 is stored.
                if (value < 1 || value > TotalRowCount)
                {
                    return;
                }

                rowIndex = value;
                // The session refreshes locals and watches before listeners hear of the change, so
                // they read values for the new row.
                session.RefreshLocalsAndWatchExpressions(true);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Sets the field directly, skipping the range check, the session refresh and the change
        /// notification.
        /// </summary>
        public void ResetRowIndex(int rowIndex)
        {
            this.rowIndex = rowIndex;
        }

        private long totalRowCount;
        public long TotalRowCount
        {
            get { return totalRowCount; }
            set
            {
                if (value == totalRowCount)
                {
                    return;
                }

                totalRowCount = value;
                // Shrinking the row count clamps the selected row without a refresh or a RowIndex
                // notification. For example, row 8 with a new count of 5 becomes row 5.
                if (this.rowIndex > totalRowCount)
                {
                    this.rowIndex = totalRowCount;
                }
                OnPropertyChanged();
            }
        }

        public CallStackItem GetNext()
        {
            var list = session.EvaluationContextStack.Items;
            // On an empty stack IndexOf gives -1 and null is returned, and the last item also
            // returns null. An item absent from a non-empty stack gets the first item.
            var i = list.IndexOf(this);
            if (i >= list.Count - 1)
            {
                return null;
            }

            return list[i + 1];
        }

        private static int IdPool;
        public static void ResetPool()
        {
            IdPool = 0;
        }

        public bool HasFilters
        {
            // False both when the context has no filter list and when the list is empty.
            get { return Filters != null && Filters.Count > 0; }
        }
        public BindingList<IToggleableFilter> Filters { get; }


        private readonly IDebugSession session;

        /// <summary>
        /// Forwards to the context only when it supports toggleable filters, and otherwise does
        /// nothing. Pair each call with ResumeNotifications.
        /// </summary>
        public void SuspendNotifications()
        {
            if(Context is IToggleableFilterContext toggleableContext)
            {
                toggleableContext.SuspendNotifications();
            }
        }

        public void ResumeNotifications()
        {
            if (Context is IToggleableFilterContext toggleableContext)
            {
                toggleableContext.ResumeNotifications();
            }
        }
    }

}
