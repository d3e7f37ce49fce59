using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using DevExpress.Data;
using DevExpress.XtraGrid.Views.Grid;
using WelriTia.TOMWrapper;
using WelriTia.UI.Utils;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The server-mode list behind the data preview grid: the table's columns come from the server's
    /// column DMV (or the model's metadata when the server can't answer it), its rows are paged in by
    /// DAX queries on the preview session, one batch at a time, under the grid's filter and sort. The
    /// row count (the totals) is read once and kept until the filter changes. A failed batch is
    /// reported through PrefetchComplete, a failed count through ExceptionThrown; neither is thrown at
    /// the grid.
    /// </summary>
    public class DaxListServer : IList, ITypedList
    {
        private readonly string tableName;
        private readonly PreviewTableMetadata metadata;
        private readonly Dictionary<int, object[]> rows = new();
        private IServerSession previewSession, queryInfoSession;
        private GridView gridView;
        private List<DmvColumn> columns = new();
        private int? count;

        public DaxListServer(string tableName, PreviewTableMetadata metadata)
        {
            this.tableName = tableName;
            this.metadata = metadata;
        }

        /// <summary>Rows read by one query.</summary>
        public int BatchSize { get; set; } = 100;

        public event EventHandler<PrefetchCompleteEventArgs> PrefetchComplete;
        public event ServerModeExceptionThrownEventHandler ExceptionThrown;

        /// <summary>
        /// A DirectQuery table is read only up to the preview's row limit (each page would query the
        /// source); so is a table whose rows no key identifies (pages of it would not be stable).
        /// </summary>
        public ScrollDisabledReason ScrollDisabled => metadata.UsesDirectQuery ? ScrollDisabledReason.DirectQuery
            : !metadata.IsUnique ? ScrollDisabledReason.NoPagination : ScrollDisabledReason.None;

        public bool ScrollAllowed => ScrollDisabled == ScrollDisabledReason.None;

        private static int RowLimit => PreferencesHelper.Current.DataBrowsing.DirectQueryMaxRows;

        public void Reconnect(IServerSession previewSession, IServerSession queryInfoSession)
        {
            if (this.queryInfoSession != this.previewSession) this.queryInfoSession?.Dispose();
            this.previewSession?.Dispose();
            this.previewSession = previewSession;
            this.queryInfoSession = queryInfoSession;
            ClearCache();
        }

        public void ClearCache()
        {
            rows.Clear();
            count = null;
        }

        public void ClearTotalsCache() => ClearCache();

        /// <summary>Makes one grid column per column of the table, each tagged with its DmvColumn.</summary>
        public void PopulateColumns(GridView view, TOM.Table table)
        {
            gridView = view;
            columns = ReadDmvColumns() ?? table.Columns.Where(c => c.Type != TOM.ColumnType.RowNumber)
                .Select(c => new DmvColumn(c.Name, c.Type, c.State, c.FormatString)).ToList();
            view.Columns.Clear();
            foreach (var column in columns) view.Columns.AddVisible(column.Name, column.Name).Tag = column;
        }

        /// <summary>The table's columns as the server holds them; null when the server can't be asked.</summary>
        private List<DmvColumn> ReadDmvColumns()
        {
            if (metadata.ObjectId < 0 || queryInfoSession == null) return null;
            try
            {
                var result = new List<DmvColumn>();
                // The session takes no parameters: the table's columns are picked from the whole list.
                using var reader = queryInfoSession.ExecuteReader("SELECT [TableID], [ExplicitName], [Type], [State], [FormatString] FROM $SYSTEM.TMSCHEMA_COLUMNS");
                while (reader.Read())
                {
                    if (Convert.ToInt64(reader[0]) != metadata.ObjectId) continue;
                    var type = (TOM.ColumnType)Convert.ToInt32(reader[2]);
                    if (type != TOM.ColumnType.RowNumber) result.Add(new DmvColumn(Convert.ToString(reader[1]), type, (TOM.ObjectState)Convert.ToInt32(reader[3]), reader[4] as string));
                }
                return result;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private string TableRef => "'" + tableName.Replace("'", "''") + "'";

        private string FilteredTable => new DaxFilterConverter(tableName).ApplyColumnFilter(DaxFilterConverter.FilterFunction.CalculateTable, TableRef, gridView?.ActiveFilterCriteria);

        private IEnumerable<(string Column, bool Descending)> Sort => gridView?.SortedColumns.OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex).Select(c => (new DaxFilterConverter(tableName).QuoteColumnRef(c.FieldName), c.SortOrder == ColumnSortOrder.Descending)) ?? [];

        private string OrderBy => Sort.Any() ? "\nORDER BY " + string.Join(", ", Sort.Select(s => s.Column + (s.Descending ? " DESC" : " ASC"))) : "";

        private string OrderArguments => string.Concat(Sort.Select(s => ", " + s.Column + (s.Descending ? ", DESC" : ", ASC")));

        /// <summary>The query for the grid's rows as they are filtered and sorted now.</summary>
        public string FilteredSortedDax => "EVALUATE " + FilteredTable + OrderBy;

        /// <summary>The rows in the grid (up to the row limit when scrolling is disabled).</summary>
        public int Count
        {
            get
            {
                if (count == null)
                {
                    count = 0;
                    if (ScrollAllowed) ReadCount();
                    else Prefetch(0);
                }
                return count.Value;
            }
        }

        private void ReadCount()
        {
            try
            {
                using var reader = previewSession.ExecuteReader($"EVALUATE ROW(\"Rows\", COUNTROWS({FilteredTable}))");
                count = reader.Read() && !reader.IsDBNull(0) ? Convert.ToInt32(reader[0]) : 0;
            }
            catch (Exception ex)
            {
                ExceptionThrown?.Invoke(this, new ServerModeExceptionThrownEventArgs(ex));
            }
        }

        /// <summary>Reads the batch of rows that starts at the given index.</summary>
        private void Prefetch(int start)
        {
            string error = null;
            try
            {
                var dax = ScrollAllowed
                    ? $"EVALUATE TOPNSKIP({BatchSize}, {start}, {FilteredTable}{OrderArguments})"
                    : $"EVALUATE TOPN({RowLimit}, {FilteredTable}{OrderArguments})";
                using var reader = previewSession.ExecuteReader(dax + OrderBy);
                var ordinals = Enumerable.Range(0, reader.FieldCount).Select(i => columns.FindIndex(c => c.Name == ColumnName(reader.GetName(i)))).ToArray();
                var index = start;
                while (reader.Read())
                {
                    var values = new object[columns.Count];
                    for (var i = 0; i < ordinals.Length; i++)
                        if (ordinals[i] >= 0) values[ordinals[i]] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    rows[index++] = values;
                }
                if (!ScrollAllowed) count = index;
            }
            catch (Exception ex)
            {
                error = ex.Message;
            }
            PrefetchComplete?.Invoke(this, new PrefetchCompleteEventArgs(error));
        }

        /// <summary>"Table[Column]" (as a query's result names its columns) gives "Column".</summary>
        private static string ColumnName(string resultName)
        {
            var start = resultName.IndexOf('[');
            return start < 0 ? resultName : resultName.Substring(start + 1, resultName.Length - start - 2);
        }

        public object this[int index]
        {
            get
            {
                if (index < 0 || index >= Count) return null;
                if (!rows.ContainsKey(index) && ScrollAllowed) Prefetch(index - index % Math.Max(1, BatchSize));
                return rows.TryGetValue(index, out var row) ? row : null;
            }
            set => throw new NotSupportedException();
        }

        public IEnumerator GetEnumerator()
        {
            for (var i = 0; i < Count; i++) yield return this[i];
        }

        public int IndexOf(object value) => rows.FirstOrDefault(r => ReferenceEquals(r.Value, value)) is { Value: not null } found ? found.Key : -1;
        public bool Contains(object value) => IndexOf(value) >= 0;
        public void CopyTo(Array array, int index)
        {
            foreach (var row in this) array.SetValue(row, index++);
        }

        public bool IsReadOnly => true;
        public bool IsFixedSize => true;
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public int Add(object value) => throw new NotSupportedException();
        public void Clear() => throw new NotSupportedException();
        public void Insert(int index, object value) => throw new NotSupportedException();
        public void Remove(object value) => throw new NotSupportedException();
        public void RemoveAt(int index) => throw new NotSupportedException();

        public string GetListName(PropertyDescriptor[] listAccessors) => tableName;

        public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
            => new(columns.Select((c, i) => (PropertyDescriptor)new RowValueDescriptor(c.Name, i)).ToArray());

        /// <summary>A column's value in a row (the row is the array of its values).</summary>
        private sealed class RowValueDescriptor(string name, int index) : PropertyDescriptor(name, null)
        {
            public override Type ComponentType => typeof(object[]);
            public override bool IsReadOnly => true;
            public override Type PropertyType => typeof(object);
            public override object GetValue(object component) => component is object[] values && index < values.Length ? values[index] : null;
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override void SetValue(object component, object value) => throw new NotSupportedException();
            public override bool ShouldSerializeValue(object component) => false;
        }
    }
}
