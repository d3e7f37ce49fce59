// Stands in for DevExpress: the pivot grid (DevExpress.XtraPivotGrid) and its OLAP query layer
// (DevExpress.PivotGrid.OLAP / QueryMode / DataCalculation / CollapseState).
// The grid shows its fields (filter, column, row and data areas) and the cells it computes: from a local
// DataSource (rows grouped by the row and column fields, data fields summed) or, in OLAP mode, from an MDX
// query sent through the metadata's IOLAPConnection and read back as an XMLA multidimensional cell set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DevExpress.PivotGrid.CollapseState;
using DevExpress.PivotGrid.DataCalculation;
using DevExpress.PivotGrid.OLAP;
using DevExpress.PivotGrid.QueryMode;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.XtraPivotGrid.ViewInfo;

namespace DevExpress.PivotGrid
{
    public enum PivotUpdateResult { None, Updated, Failed }
}

namespace DevExpress.PivotGrid.DataCalculation
{
    public interface ICustomFilterProvider { }
    public interface ICustomFunctionsProvider { }

    /// <summary>What the grid asks for: the fields of each area, in order.</summary>
    public class PivotState
    {
        public PivotState(IEnumerable<PivotGridFieldBase> fields) { Fields = fields.ToList(); }
        public IReadOnlyList<PivotGridFieldBase> Fields { get; }
        public IEnumerable<PivotGridFieldBase> InArea(PivotArea area) => Fields.Where(f => f.Visible && f.Area == area).OrderBy(f => f.AreaIndex);
    }
}

namespace DevExpress.PivotGrid.CollapseState
{
    public class CollapsedState { public HashSet<string> CollapsedValues { get; } = new HashSet<string>(); }
    public class UniversalCollapseState
    {
        public CollapsedState Row { get; } = new CollapsedState();
        public CollapsedState Column { get; } = new CollapsedState();
    }
}

namespace DevExpress.PivotGrid.QueryMode
{
    public interface IQueryMetadataOwner { }
    public interface IQueryMetadata { }
    public interface IDataSourceHelpersOwner<TColumn> { }
    public interface IQueryExecutor<TColumn>
    {
        CellSet<TColumn> QueryData(IQueryContext<TColumn> context);
    }

    /// <summary>Axis fields and measures a query is built from.</summary>
    public interface IQueryContext<TColumn>
    {
        IList<TColumn> RowColumns { get; }
        IList<TColumn> ColumnColumns { get; }
        IList<TColumn> DataColumns { get; }
        string QueryText { get; }
    }

    public class QueryContext<TColumn> : IQueryContext<TColumn>
    {
        public QueryContext(IList<TColumn> rows, IList<TColumn> columns, IList<TColumn> data, string text) { RowColumns = rows; ColumnColumns = columns; DataColumns = data; QueryText = text; }
        public IList<TColumn> RowColumns { get; }
        public IList<TColumn> ColumnColumns { get; }
        public IList<TColumn> DataColumns { get; }
        public string QueryText { get; }
    }

    /// <summary>Result of a query: header tuples of both axes and the cell values.</summary>
    public class CellSet<TColumn>
    {
        public CellSet(List<string[]> rowTuples, List<string[]> columnTuples, object[,] cells) { RowTuples = rowTuples; ColumnTuples = columnTuples; Cells = cells; }
        public List<string[]> RowTuples { get; }
        public List<string[]> ColumnTuples { get; }
        public object[,] Cells { get; }
    }

    public class GroupInfo
    {
        public GroupInfo(object[] values) { Values = values; }
        public object[] Values { get; }
    }

    public class PartialUpdaterBase<TColumn>
    {
        public bool Forced { get; private set; }
        public void ForceUpdate() => Forced = true;
    }

    public abstract class MetadataColumnBase
    {
        public string UniqueName { get; protected set; }
        public string Caption { get; protected set; }
    }

    /// <summary>Metadata columns keyed by unique name.</summary>
    public class QueryMetadataColumns : IEnumerable<MetadataColumnBase>
    {
        private readonly Dictionary<string, MetadataColumnBase> columns = new Dictionary<string, MetadataColumnBase>(StringComparer.OrdinalIgnoreCase);
        private readonly List<MetadataColumnBase> order = new List<MetadataColumnBase>();
        public QueryMetadataColumns(IQueryMetadata owner) { Owner = owner; }
        public IQueryMetadata Owner { get; }
        public int Count => order.Count;
        public bool ContainsKey(string uniqueName) => uniqueName != null && columns.ContainsKey(uniqueName);
        public MetadataColumnBase this[string uniqueName] => uniqueName != null && columns.TryGetValue(uniqueName, out var c) ? c : null;
        protected void Add(MetadataColumnBase column)
        {
            if (columns.ContainsKey(column.UniqueName)) order.Remove(columns[column.UniqueName]);
            columns[column.UniqueName] = column;
            order.Add(column);
        }
        public void Clear() { columns.Clear(); order.Clear(); }
        public IEnumerator<MetadataColumnBase> GetEnumerator() => order.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class QueryColumns<TColumn> : Collection<TColumn> { }

    public abstract class QueryMetadata<TColumn> : IQueryMetadata
    {
        protected QueryMetadata(IQueryMetadataOwner owner) { Owner = owner; }
        public IQueryMetadataOwner Owner { get; }
        private QueryMetadataColumns columns;
        public QueryMetadataColumns Columns => columns ??= CreateMetadataColumns();
        protected virtual QueryMetadataColumns CreateMetadataColumns() => new QueryMetadataColumns(this);
        private IQueryExecutor<TColumn> executor;
        public IQueryExecutor<TColumn> QueryExecutor => executor ??= CreateQueryExecutor();
        protected abstract IQueryExecutor<TColumn> CreateQueryExecutor();
        protected virtual bool PopulateColumnsCore(IDataSourceHelpersOwner<TColumn> owner) => true;
        public bool PopulateColumns(IDataSourceHelpersOwner<TColumn> owner) => PopulateColumnsCore(owner);
    }
}

namespace DevExpress.PivotGrid.OLAP
{
    public enum OLAPDataType { Empty, SmallInt, Integer, Single, Double, Currency, Date, BSTR, IDispatch, Error, Boolean, Variant, IUnknown, Decimal, TinyInt, UnsignedTinyInt, UnsignedSmallInt, UnsignedInt, BigInt, UnsignedBigInt, FileTime, Guid, Binary, Char, WChar, Numeric, DBDate, DBTime, DBTimeStamp }
    public enum HierarchyType { Regular, Time, Measure }
    public enum HierarchyOrigin { None, UserHierarchy, AttributeHierarchy, ParentChildHierarchy }
    public enum OrderBy { None, Key, Name, Attribute, AttributeKey, AttributeName }

    public interface IOLAPConnectionSettings { string ConnectionString { get; } }
    public interface IOLAPMetadata { IOLAPCommand CreateCommand(string mdx); }
    public interface IPivotOLAPDataSource { void DoRefresh(PivotState state); }
    public interface IOLAPConnection : IDisposable
    {
        string Database { get; }
        string ServerVersion { get; }
        void Open();
        void Close(bool endSession);
        IOLAPCommand CreateCommand(string mdx);
    }
    public interface IOLAPCommand : IDisposable
    {
        IOLAPConnection Connection { get; }
    }
    public interface IOLAPRowSet
    {
        int ColumnCount { get; }
        bool NextRow();
        string GetColumnName(int index);
        Type GetColumnType(int index);
        object GetCellValue(int columnIndex);
        string GetCellStringValue(int columnIndex);
    }
    /// <summary>An executed MDX cell set: member captions per axis tuple and cell values by ordinal.</summary>
    public interface IOLAPCellSet
    {
        List<string[]> GetAxis(int axis);
        object GetCell(int ordinal);
    }

    public class OLAPConnectionSettings : IOLAPConnectionSettings
    {
        public OLAPConnectionSettings(string connectionString) { ConnectionString = connectionString; }
        public string ConnectionString { get; }
        public string Get(string key) => ConnectionString?.Split(';').Select(p => p.Split(new[] { '=' }, 2)).Where(p => p.Length == 2 && p[0].Trim().Equals(key, StringComparison.OrdinalIgnoreCase)).Select(p => p[1].Trim()).FirstOrDefault();
    }

    public class OLAPHierarchy
    {
        public OLAPHierarchy(string uniqueName, string name, string caption, string displayFolder = null, HierarchyType sourceHierarchyType = HierarchyType.Regular, HierarchyOrigin hierarchyOrigin = HierarchyOrigin.None, string defaultMember = null)
        { UniqueName = uniqueName; Name = name; Caption = caption; DisplayFolder = displayFolder; SourceHierarchyType = sourceHierarchyType; HierarchyOrigin = hierarchyOrigin; DefaultMember = defaultMember; }
        public string UniqueName { get; }
        public string Name { get; }
        public string Caption { get; }
        public string DisplayFolder { get; }
        public HierarchyType SourceHierarchyType { get; }
        public HierarchyOrigin HierarchyOrigin { get; }
        public string DefaultMember { get; }
    }

    public class OLAPHierarchies : KeyedCollection<string, OLAPHierarchy>
    {
        public OLAPHierarchies() : base(StringComparer.OrdinalIgnoreCase) { }
        protected override string GetKeyForItem(OLAPHierarchy item) => item.UniqueName;
        public bool ContainsKey(string uniqueName) => Contains(uniqueName);
        /// <summary>Populating the metadata again replaces a hierarchy of the same name.</summary>
        protected override void InsertItem(int index, OLAPHierarchy item)
        {
            if (Contains(item.UniqueName)) { var at = IndexOf(this[item.UniqueName]); RemoveAt(at); index = Math.Min(index, Count); }
            base.InsertItem(index, item);
        }
    }

    public class OLAPMemberPropertiesMetadata : Dictionary<string, OLAPDataType> { }

    public class OLAPMember
    {
        public OLAPMember(OLAPMetadataColumn column, string uniqueName, object value) { Column = column; UniqueName = uniqueName; Value = value; }
        public OLAPMetadataColumn Column { get; }
        public string UniqueName { get; }
        public object Value { get; }
        public string Caption => Value?.ToString() ?? UniqueName;
    }

    public class OLAPChildMember : OLAPMember
    {
        public OLAPChildMember(OLAPMetadataColumn column, string uniqueName, object value) : base(column, uniqueName, value) { }
    }

    public class OLAPMetadataColumn : MetadataColumnBase
    {
        public OLAPMetadataColumn(int type, int baseLevel, Type clrType = null, object columnMetadata = null, OLAPHierarchy hierarchy = null, string drillDownName = null,
            string defaultMemberUniqueName = null, OLAPHierarchy parentHierarchy = null, string columnName = null, int levelOrdinal = 0,
            OLAPMemberPropertiesMetadata olapPropertiesMetadata = null, OLAPDataType dataType = OLAPDataType.WChar, string formatString = null, string expression = null)
        {
            IsMeasure = type == 0;
            ClrType = clrType ?? typeof(object);
            Hierarchy = hierarchy;
            UniqueName = hierarchy?.UniqueName ?? columnName;
            Caption = hierarchy?.Caption ?? columnName;
            DrillDownName = drillDownName;
            DefaultMemberUniqueName = defaultMemberUniqueName;
            ParentHierarchy = parentHierarchy;
            ColumnName = columnName;
            LevelOrdinal = levelOrdinal;
            PropertiesMetadata = olapPropertiesMetadata ?? new OLAPMemberPropertiesMetadata();
            DataType = dataType;
            FormatString = formatString;
            Expression = expression;
        }
        public bool IsMeasure { get; }
        public Type ClrType { get; }
        public OLAPHierarchy Hierarchy { get; }
        public OLAPHierarchy ParentHierarchy { get; }
        public string DrillDownName { get; }
        public string DefaultMemberUniqueName { get; }
        public string ColumnName { get; }
        public int LevelOrdinal { get; }
        public OLAPMemberPropertiesMetadata PropertiesMetadata { get; }
        public OLAPDataType DataType { get; }
        public string FormatString { get; }
        public string Expression { get; }
        public string DisplayFolder => Hierarchy?.DisplayFolder ?? ParentHierarchy?.DisplayFolder;
        public OrderBy OrderBy { get; set; }
        public OLAPMember AllMember { get; set; }
    }

    public class OLAPMetadataColumns : QueryMetadataColumns
    {
        public OLAPMetadataColumns(IQueryMetadata owner) : base(owner) { }
    }

    public class OLAPCubeColumn
    {
        public OLAPCubeColumn(OLAPMetadataColumn metadata) { Metadata = metadata; }
        public OLAPMetadataColumn Metadata { get; }
        public string UniqueName => Metadata.UniqueName;
        public bool IsMeasure => Metadata.IsMeasure;
        public PivotSortMode SortMode { get; set; } = PivotSortMode.Default;
    }

    public class OLAPCubeColumns : QueryColumns<OLAPCubeColumn>
    {
        public OLAPCubeColumn this[string uniqueName] => this.FirstOrDefault(c => string.Equals(c.UniqueName, uniqueName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>Runs an MDX command and turns its reply into a cell set.</summary>
    public abstract class OLAPCellSetParserBase
    {
        protected OLAPCellSetParserBase(IOLAPMetadata owner) { Owner = owner; }
        public IOLAPMetadata Owner { get; }
        protected abstract IOLAPCellSet ExecuteCellSet(IOLAPCommand command, IQueryContext<OLAPCubeColumn> context);
        public IOLAPCellSet Execute(IOLAPCommand command, IQueryContext<OLAPCubeColumn> context) => ExecuteCellSet(command, context);
        public virtual IOLAPRowSet QueryDrillDown(IOLAPCommand command) => null;
        public virtual List<OLAPMember> QueryMembers(IOLAPCommand command, OLAPMetadataColumn meta, OLAPCubeColumn childColumn, OLAPChildMember olapMember) => new List<OLAPMember>();
    }

    public class OLAPCellSetParser : OLAPCellSetParserBase
    {
        public OLAPCellSetParser(IOLAPMetadata owner) : base(owner) { }
        protected override IOLAPCellSet ExecuteCellSet(IOLAPCommand command, IQueryContext<OLAPCubeColumn> context) => null;
    }

    /// <summary>Reads an XMLA multidimensional reply (Axes/Axis/Tuples/Tuple/Member and CellData/Cell); the reader may sit on the root or above it.</summary>
    internal class XMLReaderCellSet : IOLAPCellSet
    {
        private readonly Dictionary<string, List<string[]>> axes = new Dictionary<string, List<string[]>>();
        private readonly Dictionary<int, object> cells = new Dictionary<int, object>();

        public XMLReaderCellSet(XmlReader reader)
        {
            var doc = new XmlDocument();
            doc.Load(reader);
            foreach (XmlElement axis in doc.GetElementsByTagName("Axis"))
            {
                var name = axis.GetAttribute("name");
                var tuples = new List<string[]>();
                foreach (XmlElement tuple in axis.GetElementsByTagName("Tuple"))
                    tuples.Add(tuple.ChildNodes.OfType<XmlElement>().Where(m => m.LocalName == "Member")
                        .Select(m => m.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "Caption")?.InnerText ?? "").ToArray());
                axes[name] = tuples;
            }
            foreach (XmlElement cell in doc.GetElementsByTagName("Cell"))
            {
                if (!int.TryParse(cell.GetAttribute("CellOrdinal"), out var ordinal)) continue;
                var value = cell.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "FmtValue") ?? cell.ChildNodes.OfType<XmlElement>().FirstOrDefault(c => c.LocalName == "Value");
                cells[ordinal] = value?.InnerText;
            }
        }

        public List<string[]> GetAxis(int axis) => axes.TryGetValue("Axis" + axis, out var t) ? t : new List<string[]> { new string[0] };
        public object GetCell(int ordinal) => cells.TryGetValue(ordinal, out var v) ? v : null;
    }

    public class OLAPDataSourceQueryExecutor : IQueryExecutor<OLAPCubeColumn>
    {
        private readonly OLAPCellSetParserBase parser;
        private readonly QueryMetadata<OLAPCubeColumn> metadata;
        public OLAPDataSourceQueryExecutor(OLAPCellSetParserBase cellSetParser, QueryMetadata<OLAPCubeColumn> metadata) { parser = cellSetParser; this.metadata = metadata; }

        protected virtual CellSet<OLAPCubeColumn> QueryData(IQueryContext<OLAPCubeColumn> context)
        {
            using var command = ((IOLAPMetadata)metadata).CreateCommand(context.QueryText);
            var set = parser.Execute(command, context);
            if (set == null) return new CellSet<OLAPCubeColumn>(new List<string[]>(), new List<string[]>(), new object[0, 0]);
            var columns = set.GetAxis(0);
            var rows = context.RowColumns.Count == 0 ? new List<string[]> { new string[0] } : set.GetAxis(1);
            var cells = new object[rows.Count, columns.Count];
            for (int r = 0; r < rows.Count; r++)
                for (int c = 0; c < columns.Count; c++)
                    cells[r, c] = set.GetCell(r * columns.Count + c);
            return new CellSet<OLAPCubeColumn>(rows, columns, cells);
        }
        CellSet<OLAPCubeColumn> IQueryExecutor<OLAPCubeColumn>.QueryData(IQueryContext<OLAPCubeColumn> context) => QueryData(context);

        protected virtual object[] QueryAvailableValues(OLAPCubeColumn column, ICustomFilterProvider customFilter, bool sort)
            => QueryAvailableValuesWithCounts(column, customFilter, sort).Select(t => t.Item1).ToArray();

        protected virtual Tuple<object, int>[] QueryAvailableValuesWithCounts(OLAPCubeColumn column, ICustomFilterProvider customFilter, bool sort)
        {
            var context = new QueryContext<OLAPCubeColumn>(new OLAPCubeColumn[0], new[] { column }, new OLAPCubeColumn[0],
                $"SELECT {{{column.UniqueName}.Members}} ON COLUMNS FROM {((OLAPMetadata)metadata).CubeReference}");
            var values = QueryData(context).ColumnTuples.Select(t => (object)t.LastOrDefault()).Where(v => v != null);
            if (sort) values = values.OrderBy(v => v.ToString(), StringComparer.CurrentCulture);
            return values.Select(v => Tuple.Create(v, 1)).ToArray();
        }
        public object[] GetAvailableValues(OLAPCubeColumn column, bool sort) => QueryAvailableValues(column, null, sort);
    }

    /// <summary>OLAP metadata: hierarchies and level/measure columns, the connection and the query executor.</summary>
    public abstract class OLAPMetadata : QueryMetadata<OLAPCubeColumn>, IOLAPMetadata
    {
        private IOLAPConnection connection;
        protected OLAPMetadata(ICustomFunctionsProvider provider, IQueryMetadataOwner owner) : base(owner) { FunctionsProvider = provider; }
        public ICustomFunctionsProvider FunctionsProvider { get; }
        public OLAPHierarchies Hierarchies { get; } = new OLAPHierarchies();
        public IOLAPConnectionSettings ConnectionSettings { get; set; }
        public virtual bool Connected => connection != null;
        public virtual bool DimensionPropertiesSupported => false;
        public string ServerVersion => GetServerVersion();
        internal string CubeReference
        {
            get
            {
                var cube = (ConnectionSettings as OLAPConnectionSettings)?.Get("cube name") ?? "Model";
                return "[" + cube.Replace("]", "]]") + "]";
            }
        }

        protected abstract IOLAPConnection CreateConnection(IOLAPConnectionSettings connectionSettings);
        protected virtual void OpenConnection(IOLAPConnection connection) { connection.Open(); this.connection = connection; }
        protected virtual string GetServerVersion() => connection?.ServerVersion;
        public IOLAPConnection Connection
        {
            get
            {
                if (connection == null) OpenConnection(CreateConnection(ConnectionSettings));
                return connection;
            }
        }
        public virtual IOLAPCommand CreateCommand(string mdx) => Connection.CreateCommand(mdx);
        public virtual void QueryMembers(OLAPCubeColumn column, OLAPMember[] members) { }
        public virtual void QueryMembers(OLAPCubeColumn column, string[] uniqueNames) { }
        public virtual IOLAPRowSet GetShemaRowSet(string name, Dictionary<string, object> restrictions) => null;
    }

    /// <summary>OLAP data source of the pivot grid: metadata, cube columns, and the refresh that queries the cube.</summary>
    public abstract class PivotOLAPDataSourceBase : IPivotOLAPDataSource, IQueryMetadataOwner, IDataSourceHelpersOwner<OLAPCubeColumn>
    {
        private OLAPMetadata metadata;
        private OLAPCubeColumns cubeColumns;
        public OLAPMetadata OLAPMetadata => metadata ??= CreateMetadata(null);
        protected OLAPCubeColumns CubeColumns => cubeColumns ??= (OLAPCubeColumns)CreateCubeColumns();
        protected OLAPHierarchies Hierarchies => OLAPMetadata.Hierarchies;
        public string ConnectionString { get => OLAPMetadata.ConnectionSettings?.ConnectionString; set => OLAPMetadata.ConnectionSettings = new OLAPConnectionSettings(value); }
        public CellSet<OLAPCubeColumn> LastResult { get; private set; }
        public Exception LastError { get; private set; }
        private PivotState currentState;

        protected abstract OLAPMetadata CreateMetadata(ICustomFunctionsProvider provider);
        protected virtual QueryColumns<OLAPCubeColumn> CreateCubeColumns() => new OLAPCubeColumns();

        public void DoRefresh(PivotState state)
        {
            currentState = state;
            try { DoRefreshCore(state, new UniversalCollapseState()); LastError = null; }
            catch (Exception ex) { LastError = ex; LastResult = null; }
        }

        protected virtual PivotUpdateResult DoRefreshCore(PivotState pivotState, UniversalCollapseState collapseState)
        {
            OLAPMetadata.PopulateColumns(this);
            UpdateCubeColumnsState(pivotState, false, collapseState.Row, collapseState.Column);
            return QueryData(new GroupInfo[0], new GroupInfo[0], true, true) ? PivotUpdateResult.Updated : PivotUpdateResult.None;
        }

        /// <summary>Makes sure every metadata column a visible field names has a cube column.</summary>
        protected virtual PartialUpdaterBase<OLAPCubeColumn> UpdateCubeColumnsState(PivotState state, bool needExpand, CollapsedState row, CollapsedState column)
        {
            foreach (var f in state.Fields.Where(f => f.Visible))
                if (CubeColumns[f.FieldName] == null && OLAPMetadata.Columns[f.FieldName] is OLAPMetadataColumn mc)
                    CubeColumns.Add(new OLAPCubeColumn(mc));
            return new PartialUpdaterBase<OLAPCubeColumn>();
        }

        protected virtual bool QueryData(GroupInfo[] columns, GroupInfo[] rows, bool columnExpand, bool rowExpand)
        {
            var context = CreateQueryContext(columns, rows, columnExpand, rowExpand);
            if (context.DataColumns.Count == 0 && context.RowColumns.Count == 0 && context.ColumnColumns.Count == 0) { LastResult = null; return false; }
            LastResult = OLAPMetadata.QueryExecutor.QueryData(context);
            return true;
        }

        protected virtual IQueryContext<OLAPCubeColumn> CreateQueryContext(GroupInfo[] columns, GroupInfo[] rows, bool columnExpand, bool rowExpand)
        {
            var state = currentState ?? new PivotState(new PivotGridFieldBase[0]);
            List<OLAPCubeColumn> In(PivotArea a) => state.InArea(a).Select(f => CubeColumns[f.FieldName]).Where(c => c != null).ToList();
            var rowCols = In(PivotArea.RowArea); var colCols = In(PivotArea.ColumnArea); var data = In(PivotArea.DataArea);
            string Set(IEnumerable<OLAPCubeColumn> cols) => string.Join(" * ", cols.Select(c => "{" + c.UniqueName + ".Members}"));
            var measures = data.Count == 0 ? "" : "{" + string.Join(", ", data.Select(d => d.UniqueName)) + "}";
            var columnSet = string.Join(" * ", new[] { Set(colCols), measures }.Where(s => s.Length > 0));
            var mdx = new StringBuilder("SELECT NON EMPTY ").Append(columnSet.Length == 0 ? "{}" : columnSet).Append(" ON COLUMNS");
            if (rowCols.Count > 0) mdx.Append(", NON EMPTY ").Append(Set(rowCols)).Append(" ON ROWS");
            mdx.Append(" FROM ").Append(OLAPMetadata.CubeReference);
            return new QueryContext<OLAPCubeColumn>(rowCols, colCols, data, mdx.ToString());
        }
    }

    public class PivotGridAdomdDataSource : PivotOLAPDataSourceBase
    {
        /// <summary>
        /// Because this throws, an OLAP refresh stores the exception in LastError, and the grid
        /// then draws its message instead of cells; DevExpress's ADOMD data source instead builds
        /// its metadata by connecting to the server through ADOMD.NET.
        /// </summary>
        protected override OLAPMetadata CreateMetadata(ICustomFunctionsProvider provider) => throw new NotSupportedException("An ADOMD client is not part of this build; supply metadata by overriding CreateMetadata.");
    }
}

namespace DevExpress.XtraPivotGrid
{
    public enum PivotArea { RowArea, ColumnArea, FilterArea, DataArea }
    public enum PivotSortMode { Default, Value, DisplayText, Key, None, Custom }
    public enum PivotDataProcessingEngine { Default, Legacy, LegacyOptimized, Optimized }
    public enum OLAPDataProvider { Default, Adomd, OleDb, Xmla }
    /// <summary>
    /// Only five summary types exist here, and LocalData.Aggregate sums any type other than Count,
    /// Average, Min and Max; DevExpress's PivotSummaryType also offers StdDev, StdDevp, Var, Varp,
    /// Custom and others.
    /// </summary>
    public enum PivotSummaryType { Sum, Count, Average, Min, Max }

    public class PivotGridFieldBase
    {
        public string Name { get; set; }
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string DisplayFolder { get; set; }
        public PivotArea Area { get; set; }
        public int AreaIndex { get; set; }
        public bool Visible { get; set; } = true;
        public PivotSortMode SortMode { get; set; }
        public PivotSummaryType SummaryType { get; set; }
        public string HeaderDisplayText => string.IsNullOrEmpty(Caption) ? FieldName : Caption;
    }

    public class PivotGridField : PivotGridFieldBase
    {
        public PivotGridField() { }
        public PivotGridField(string fieldName, PivotArea area) { FieldName = fieldName; Area = area; }
    }

    /// <summary>Settings gathered before a field is created.</summary>
    public class PivotGridFieldModel
    {
        public string FieldName { get; set; }
        public string Caption { get; set; }
        public string DisplayFolder { get; set; }
        public PivotArea Area { get; set; }
        public bool Visible { get; set; } = true;
    }

    public class PivotGridFieldCollection : Collection<PivotGridField>
    {
        private readonly Action changed;
        internal PivotGridFieldCollection(Action changed) { this.changed = changed; }
        public PivotGridField this[string name] => this.FirstOrDefault(f => f.Name == name) ?? this.FirstOrDefault(f => f.FieldName == name);
        public PivotGridField Add(string fieldName, PivotArea area)
        {
            var f = new PivotGridField(fieldName, area) { AreaIndex = this.Count(x => x.Area == area), Name = GenerateName(fieldName) };
            Add(f);
            return f;
        }
        public PivotGridField AddDataSourceColumn(string columnName, PivotArea area) => Add(columnName, area);
        public string GenerateName(string fieldName)
        {
            var baseName = "field" + new string((fieldName ?? "").Where(char.IsLetterOrDigit).ToArray());
            var name = baseName;
            for (int i = 1; this.Any(f => f.Name == name); i++) name = baseName + i;
            return name;
        }
        protected override void InsertItem(int index, PivotGridField item) { base.InsertItem(index, item); changed(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); changed(); }
        protected override void ClearItems() { base.ClearItems(); changed(); }
    }

    public class PivotGridOptionsData
    {
        /// <summary>
        /// This stub stores the engine choice but never reads it, so local cells are always
        /// computed by LocalData.Compute; in DevExpress this setting selects the engine that
        /// calculates the summaries.
        /// </summary>
        public PivotDataProcessingEngine DataProcessingEngine { get; set; }
    }

    /// <summary>
    /// Pivot table control: field headers per area and the computed cells, drawn as a grid.
    /// </summary>
    public class PivotGridControl : Control, IViewInfoControl
    {
        private PivotGridViewInfoData data;
        private object dataSource;
        private string olapConnectionString;
        internal List<string[]> rowHeaders = new List<string[]>(), columnHeaders = new List<string[]>();
        internal object[,] cells = new object[0, 0];
        internal string message;

        public PivotGridControl()
        {
            Fields = new PivotGridFieldCollection(() => Invalidate());
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
            BackColor = SystemColors.Window;
        }

        public PivotGridFieldCollection Fields { get; }
        public PivotGridViewInfoData Data => data ??= CreateData();
        public PivotGridViewInfo ViewInfo { get; } = new PivotGridViewInfo();
        public PivotGridOptionsData OptionsData { get; } = new PivotGridOptionsData();
        public OLAPDataProvider OLAPDataProvider { get; set; }
        /// <summary>
        /// Setting a non-empty string here creates the ADOMD source at once, and that source's
        /// CreateMetadata throws, so the setter itself throws NotSupportedException in this stub;
        /// the DevExpress grid accepts the string and connects to the OLAP server through the
        /// chosen provider.
        /// </summary>
        public string OLAPConnectionString { get => olapConnectionString; set { olapConnectionString = value; Data.ResetOLAP(); } }
        public object DataSource { get => dataSource; set { dataSource = value; RefreshData(); } }
        public bool IsAsyncInProgress => Data.IsRefreshing;

        protected virtual PivotGridViewInfoData CreateData() => new PivotGridViewInfoData(this);

        /// <summary>Adds a field for every column of the data source (local mode) or metadata column (OLAP).</summary>
        public void RetrieveFields(PivotArea area, bool visible)
        {
            IEnumerable<(string Name, string Caption)> names;
            if (Data.IsOLAP && Data.OLAPDataSource is PivotOLAPDataSourceBase olap)
            {
                olap.OLAPMetadata.PopulateColumns(olap);
                names = olap.OLAPMetadata.Columns.Select(c => (c.UniqueName, c.Caption));
            }
            else names = LocalData.ColumnNames(dataSource).Select(n => (n, (string)null));
            foreach (var (n, caption) in names.ToList())
                if (Fields[n] == null) { var f = Fields.Add(n, area); f.Visible = visible; f.Caption = caption; }
        }

        public void RefreshData() => Data.DoRefresh();

        void IViewInfoControl.Invalidate() => Invalidate();

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            var font = Font;
            int rowH = font.Height + 6, x0 = 0, y = 0;
            using var border = new Pen(SystemColors.ControlDark);
            using var headBack = new SolidBrush(SystemColors.Control);
            using var text = new SolidBrush(ForeColor);
            // Filter area, then column-field and data-field headers on one band.
            void Headers(PivotArea area, ref int yy)
            {
                int x = 2;
                foreach (var f in Fields.Where(f => f.Visible && f.Area == area).OrderBy(f => f.AreaIndex))
                {
                    var w = (int)g.MeasureString(f.HeaderDisplayText, font).Width + 12;
                    g.FillRectangle(headBack, x, yy + 2, w, rowH - 4);
                    g.DrawRectangle(border, x, yy + 2, w, rowH - 4);
                    g.DrawString(f.HeaderDisplayText, font, text, x + 6, yy + 4);
                    x += w + 4;
                }
                yy += rowH;
            }
            var top = y;
            Headers(PivotArea.FilterArea, ref y);
            ViewInfo.FilterHeaders = new Rectangle(0, top, Width, y - top);
            top = y;
            Headers(PivotArea.ColumnArea, ref y);
            Headers(PivotArea.DataArea, ref y);
            var rowFieldCount = Math.Max(1, rowHeaders.FirstOrDefault()?.Length ?? Fields.Count(f => f.Visible && f.Area == PivotArea.RowArea));
            int rowHeadW = 140 * rowFieldCount, cellW = 110;
            ViewInfo.RowHeaders = new Rectangle(x0, y, rowHeadW, rowH * (rowHeaders.Count + 1));
            ViewInfo.ColumnHeaders = new Rectangle(rowHeadW, top, cellW * columnHeaders.Count, y - top + rowH);
            if (message != null) { g.DrawString(message, font, text, 4, y + 4); return; }
            // Column header band: one line per column tuple.
            for (int c = 0; c < columnHeaders.Count; c++)
            {
                var r = new Rectangle(rowHeadW + c * cellW, y, cellW, rowH);
                g.FillRectangle(headBack, r); g.DrawRectangle(border, r);
                g.DrawString(string.Join(" | ", columnHeaders[c]), font, text, r.X + 3, r.Y + 3);
            }
            y += rowH;
            for (int r = 0; r < rowHeaders.Count && y < Height; r++, y += rowH)
            {
                var hr = new Rectangle(x0, y, rowHeadW, rowH);
                g.FillRectangle(headBack, hr); g.DrawRectangle(border, hr);
                g.DrawString(string.Join(" | ", rowHeaders[r]), font, text, hr.X + 3, hr.Y + 3);
                for (int c = 0; c < columnHeaders.Count; c++)
                {
                    var cr = new Rectangle(rowHeadW + c * cellW, y, cellW, rowH);
                    g.DrawRectangle(border, cr);
                    var v = r < cells.GetLength(0) && c < cells.GetLength(1) ? cells[r, c] : null;
                    var s = v is IFormattable fv ? fv.ToString(null, CultureInfo.CurrentCulture) : v?.ToString();
                    if (s != null)
                    {
                        var size = g.MeasureString(s, font);
                        g.DrawString(s, font, text, cr.Right - size.Width - 3, cr.Y + 3);
                    }
                }
            }
        }
    }

    /// <summary>Groups a local data source (DataTable, DataView or list of objects) by row and column fields and sums the data fields.</summary>
    internal static class LocalData
    {
        public static IEnumerable<string> ColumnNames(object source)
        {
            switch (source)
            {
                case System.Data.DataTable t: return t.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName);
                case System.Data.DataView v: return v.Table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName);
                case IEnumerable e:
                    var first = e.Cast<object>().FirstOrDefault();
                    return first == null ? Enumerable.Empty<string>() : TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>().Select(p => p.Name);
                default: return Enumerable.Empty<string>();
            }
        }

        private static IEnumerable<Func<string, object>> Rows(object source)
        {
            switch (source)
            {
                case System.Data.DataTable t: return t.Rows.Cast<System.Data.DataRow>().Select(r => (Func<string, object>)(n => r.Table.Columns.Contains(n) ? r[n] : null));
                case System.Data.DataView v: return v.Cast<System.Data.DataRowView>().Select(r => (Func<string, object>)(n => r.Row.Table.Columns.Contains(n) ? r[n] : null));
                case IEnumerable e: return e.Cast<object>().Select(o => (Func<string, object>)(n => TypeDescriptor.GetProperties(o)[n]?.GetValue(o)));
                default: return Enumerable.Empty<Func<string, object>>();
            }
        }

        public static void Compute(PivotGridControl grid, PivotState state)
        {
            var rowF = state.InArea(PivotArea.RowArea).ToList(); var colF = state.InArea(PivotArea.ColumnArea).ToList(); var dataF = state.InArea(PivotArea.DataArea).ToList();
            var rows = Rows(grid.DataSource).ToList();
            string[] Key(Func<string, object> row, List<PivotGridFieldBase> fs) => fs.Select(f => Convert.ToString(row(f.FieldName), CultureInfo.CurrentCulture)).ToArray();
            var cmp = new KeyComparer();
            // Keys are ordered by their joined text in the current culture, and each field's
            // SortMode is ignored, so the values 9, 10 and 100 come out as "10", "100", "9"; the
            // DevExpress grid sorts field values by value by default and honours SortMode.
            var rowKeys = rows.Select(r => Key(r, rowF)).Distinct(cmp).OrderBy(k => string.Join("\u0001", k), StringComparer.CurrentCulture).ToList();
            var colKeys = rows.Select(r => Key(r, colF)).Distinct(cmp).OrderBy(k => string.Join("\u0001", k), StringComparer.CurrentCulture).ToList();
            if (rowKeys.Count == 0) rowKeys.Add(new string[0]);
            if (colKeys.Count == 0) colKeys.Add(new string[0]);
            var measures = dataF.Count == 0 ? new List<PivotGridFieldBase> { null } : dataF;
            // No total or grand total rows or columns are built: the headers are only the column
            // keys crossed with the data fields. The DevExpress grid shows grand totals by
            // default.
            var headers = colKeys.SelectMany(k => measures.Select(m => m == null ? k : k.Concat(new[] { m.HeaderDisplayText }).ToArray())).ToList();
            var cells = new object[rowKeys.Count, headers.Count];
            for (int r = 0; r < rowKeys.Count; r++)
                for (int c = 0; c < colKeys.Count; c++)
                {
                    var matching = rows.Where(x => cmp.Equals(Key(x, rowF), rowKeys[r]) && cmp.Equals(Key(x, colF), colKeys[c])).ToList();
                    for (int m = 0; m < measures.Count; m++)
                        cells[r, c * measures.Count + m] = measures[m] == null ? (object)matching.Count : Aggregate(matching.Select(x => x(measures[m].FieldName)), measures[m].SummaryType);
                }
            grid.rowHeaders = rowKeys; grid.columnHeaders = headers; grid.cells = cells;
        }

        private static object Aggregate(IEnumerable<object> values, PivotSummaryType type)
        {
            var list = values.Where(v => v != null && !(v is DBNull)).ToList();
            if (type == PivotSummaryType.Count) return list.Count;
            var nums = list.Select(v => { try { return (decimal?)Convert.ToDecimal(v, CultureInfo.InvariantCulture); } catch { return null; } }).Where(v => v.HasValue).Select(v => v.Value).ToList();
            if (nums.Count == 0) return null;
            return type switch { PivotSummaryType.Average => nums.Average(), PivotSummaryType.Min => nums.Min(), PivotSummaryType.Max => nums.Max(), _ => nums.Sum() };
        }

        private sealed class KeyComparer : IEqualityComparer<string[]>
        {
            public bool Equals(string[] a, string[] b) => a.SequenceEqual(b);
            public int GetHashCode(string[] k) => k.Aggregate(17, (h, s) => h * 31 + (s?.GetHashCode() ?? 0));
        }
    }
}

namespace DevExpress.XtraPivotGrid.ViewInfo
{
    public interface IViewInfoControl
    {
        void Invalidate();
    }

    public class PivotGridViewInfo
    {
        public Rectangle FilterHeaders { get; internal set; }
        public Rectangle ColumnHeaders { get; internal set; }
        public Rectangle RowHeaders { get; internal set; }
    }
}

namespace DevExpress.XtraPivotGrid.Data
{
    /// <summary>The grid's data layer: runs refreshes against the OLAP data source or the local data source.</summary>
    public class PivotGridViewInfoData
    {
        private IPivotOLAPDataSource olapDataSource;
        private System.Threading.CancellationTokenSource cancel;

        public PivotGridViewInfoData(IViewInfoControl control) { Control = control; }
        public IViewInfoControl Control { get; }
        private PivotGridControl Grid => Control as PivotGridControl;
        public PivotGridFieldCollection Fields => Grid?.Fields;
        public PivotGridOptionsData OptionsData => Grid?.OptionsData ?? new PivotGridOptionsData();
        public virtual bool IsOLAP => !string.IsNullOrEmpty(Grid?.OLAPConnectionString);
        public bool IsRefreshing { get; private set; }

        public IPivotOLAPDataSource OLAPDataSource
        {
            get
            {
                if (olapDataSource == null && !string.IsNullOrEmpty(Grid?.OLAPConnectionString))
                {
                    olapDataSource = CreateOLAPDataSource();
                    if (olapDataSource is PivotOLAPDataSourceBase b) b.ConnectionString = Grid.OLAPConnectionString;
                }
                return olapDataSource;
            }
        }

        internal void ResetOLAP() { olapDataSource = null; _ = OLAPDataSource; }

        /// <summary>
        /// The OLAPDataProvider property is never read in this stub, so the ADOMD source is always
        /// created; DevExpress picks the ADOMD, OLE DB or XMLA provider from that property.
        /// </summary>
        protected virtual IPivotOLAPDataSource CreateOLAPDataSource() => new PivotGridAdomdDataSource();

        public virtual void ReloadData() => DoRefresh();

        public void DoRefresh()
        {
            var grid = Grid;
            if (grid == null) return;
            IsRefreshing = true;
            try
            {
                var state = new PivotState(grid.Fields);
                if (IsOLAP && OLAPDataSource is PivotOLAPDataSourceBase olap)
                {
                    olap.DoRefresh(state);
                    grid.message = olap.LastError?.Message;
                    var result = olap.LastResult;
                    grid.rowHeaders = result?.RowTuples ?? new List<string[]>();
                    grid.columnHeaders = result?.ColumnTuples ?? new List<string[]>();
                    grid.cells = result?.Cells ?? new object[0, 0];
                }
                else
                {
                    grid.message = null;
                    LocalData.Compute(grid, state);
                }
            }
            finally { IsRefreshing = false; }
            Control.Invalidate();
        }

        /// <summary>Refreshes on a worker thread and repaints on the UI thread; CancelUpdate drops a pending result.</summary>
        public void DoRefreshAsync(bool force)
        {
            var grid = Grid;
            if (grid == null) return;
            cancel?.Cancel();
            var cts = cancel = new System.Threading.CancellationTokenSource();
            Task.Run(() =>
            {
                if (cts.IsCancellationRequested) return;
                if (grid.IsHandleCreated) grid.BeginInvoke(new Action(() => { if (!cts.IsCancellationRequested) DoRefresh(); }));
                else DoRefresh();
            });
        }

        public void CancelUpdate() => cancel?.Cancel();
    }
}
