/*
 * Extends the DevExpress pivot grid so it queries a Tabular Object Model database directly.
 * ConnectToAmo stores the Database, sets an MSOLAP connection string and marks the metadata
 * connected. The grid's data object, PivotGridViewInfoDataEx, then creates a TabularDataSource
 * whose AMOTabularMetadata builds OLAP hierarchies and metadata columns from TOM tables, columns
 * and measures, and opens an AMOTabularConnection for queries. Fields are added one at a time
 * through AddMeasure and AddColumn, or all at once through RetrieveFields, which turns on
 * AutoPopulate. ConnectToAmo and the Add methods assume the grid's OLAP data source is a
 * TabularDataSource.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Text;
using DevExpress.PivotGrid;
using DevExpress.PivotGrid.OLAP;
using DevExpress.PivotGrid.OLAP.Adomd;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;
using DevExpress.XtraPivotGrid.ViewInfo;
using WelriTia.TOMWrapper;
// The grid reads the TOM database itself, not its wrapper.
using Column = Microsoft.AnalysisServices.Tabular.Column;
using Database = Microsoft.AnalysisServices.Tabular.Database;
using Measure = Microsoft.AnalysisServices.Tabular.Measure;
using Table = Microsoft.AnalysisServices.Tabular.Table;

namespace WelriTia.UI.Views
{
    class PivotGridControlEx : PivotGridControl
    {
        /// <summary>
        /// PivotGridViewInfoDataEx reads this when it creates the data source, and only
        /// ConnectToAmo sets it.
        /// </summary>
        public Database AmoDatabase { get; private set; }

        public PivotGridControlEx()
        {
        }

        public int FilterAreaHeight
        {
            get
            {
                // Each of these size properties reads the matching header area of ViewInfo at the
                // time of the call.
                return ViewInfo.FilterHeaders.Height;
            }
        }

        public int ColumnAreaWidth
        {
            get
            {
                return ViewInfo.ColumnHeaders.Width;
            }
        }

        public int ColumnAreaHeight
        {
            get
            {
                return ViewInfo.ColumnHeaders.Height;
            }
        }

        public int RowAreaWidth
        {
            get
            {
                return ViewInfo.RowHeaders.Width;
            }
        }

        public int RowAreaHeight
        {
            get
            {
                return ViewInfo.RowHeaders.Height;
            }
        }

        public void ConnectToAmo(Database database)
        {
            // The database is stored first because CreateOLAPDataSource reads AmoDatabase when the
            // data source is built.
            AmoDatabase = database;
            OLAPDataProvider = OLAPDataProvider.Adomd;
            // Example: server "srv", database "Sales" and model "Model" give "provider=msolap;data
            // source=srv;initial catalog=Sales;cube name=Model". The names are concatenated
            // without quoting. The following EnsureConnected call uses an as-cast, so it throws
            // NullReferenceException if the data source is not a TabularDataSource.
            OLAPConnectionString = "provider=msolap;data source=" + database.Server.ConnectionInfo.Server
                + ";initial catalog=" + database.Name
                + ";cube name=" + database.Model.Name;
            ((Data.OLAPDataSource as TabularDataSource)).EnsureConnected();
        }

        protected override PivotGridViewInfoData CreateData()
        {
            // Replacing the data object is what routes OLAP data source creation to
            // TabularDataSource.
            return new PivotGridViewInfoDataEx(this);
        }

        public void AddMeasure(Measure measure)
        {
            // The returned metadata key, of the form "[Measures].[Name]", is also used as the grid
            // field name. Measures are always placed in the data area.
            string d = (Data.OLAPDataSource as TabularDataSource).Metadata.AddMeasure(measure);
            AddOrShowField(d, PivotArea.DataArea);
        }

        public void AddColumn(Column column, PivotArea pivotArea)
        {
            // The returned level name, such as "[Sales].[Amount].[Amount]", becomes the field
            // name, so adding the same column twice finds the existing field.
            string d = (Data.OLAPDataSource as TabularDataSource).Metadata.AddColumn(column);
            AddOrShowField(d, pivotArea);
        }

        public void AddHierarchy(Microsoft.AnalysisServices.Tabular.Hierarchy hierarchy, PivotArea pivotArea)
        {
            string d = (Data.OLAPDataSource as TabularDataSource).Metadata.AddHierarchy(hierarchy);
            AddOrShowField(d, pivotArea);
        }

        public void CancelRefresh()
        {
            // Cancels an update that is in progress, such as one started by RefreshDataAsync.
            this.Data.CancelUpdate();
        }

        public void RefreshData()
        {
            this.Data.DoRefresh();
        }

        public void RefreshDataAsync()
        {
            this.Data.DoRefreshAsync(true);
        }

        private void AddOrShowField(string fieldName, PivotArea pivotArea)
        {
            // An existing field is only made visible again and keeps its current area, even if
            // pivotArea differs. New fields get SortMode None, so the grid applies no sorting of
            // its own.
            var f = Fields[fieldName];

            if (f == null)
            {
                f = Fields.Add(fieldName, pivotArea);
                f.SortMode = DevExpress.XtraPivotGrid.PivotSortMode.None;
            }
            else
            {
                f.Visible = true;
            }
        }

        /// <summary>
        /// This hides the base method, so AutoPopulate is switched on only when the method is
        /// called through a PivotGridControlEx reference. AutoPopulate stays on afterwards, so
        /// later AddColumn and AddMeasure calls register metadata without adding cube columns.
        /// </summary>
        public new void RetrieveFields(PivotArea pivotArea, bool visible)
        {
            (Data.OLAPDataSource as TabularDataSource).Metadata.AutoPopulate = true;
            base.RetrieveFields(pivotArea, visible);
        }
    }

    class PivotGridViewInfoDataEx : PivotGridViewInfoData
    {
        /// <summary>
        /// IsOLAP reports false until CreateOLAPDataSource has run once, and true from then on for
        /// the life of this object.
        /// </summary>
        bool olapCreated;
        public PivotGridViewInfoDataEx(IViewInfoControl control) : base(control)
        {
        }

        protected override IPivotOLAPDataSource CreateOLAPDataSource()
        {
            olapCreated = true;
            // The database comes from the grid's AmoDatabase, which is null unless ConnectToAmo
            // has run.
            return new TabularDataSource((Control as PivotGridControlEx).AmoDatabase);
        }

        public override bool IsOLAP
        {
            get { return olapCreated; }
        }

        public override void ReloadData()
        {
            // Every reload request is handled as a full DoRefresh.
            DoRefresh();
        }
    }

    class TabularDataSource : PivotGridAdomdDataSource
    {
        public TabularDataSource(Database database)
        {
            // The database is stored on the AMOTabularMetadata, not on the data source, so this
            // property reads and writes through OLAPMetadata.
            Database = database;
        }

        public Database Database
        {
            get { return (OLAPMetadata as AMOTabularMetadata).Database; }
            set { (OLAPMetadata as AMOTabularMetadata).Database = value; }
        }

        public void EnsureConnected()
        {
            ((AMOTabularMetadata)OLAPMetadata).EnsureConnected();
        }

        /// <summary>
        /// This flag is true only while DoRefreshCore runs. During that time UpdateCubeColumnsState
        /// forces an update; when it is called outside a refresh, it does not.
        /// </summary>
        bool needFullRefresh = false;
        protected override PivotUpdateResult DoRefreshCore(DevExpress.PivotGrid.DataCalculation.PivotState pivotState, DevExpress.PivotGrid.CollapseState.UniversalCollapseState collapseState)
        {
            needFullRefresh = true;
            var result = base.DoRefreshCore(pivotState, collapseState);
            needFullRefresh = false;
            return result;
        }

        public AMOTabularMetadata Metadata
        {
            get { return OLAPMetadata as AMOTabularMetadata; }
        }

        public OLAPCubeColumns CubeColumns
        {
            // CubeColumns and Hierarchies re-expose protected base members so that
            // AMOTabularMetadata can add cube columns directly.
            get { return base.CubeColumns; }
        }

        public OLAPHierarchies Hierarchies
        {
            get { return base.Hierarchies; }
        }

        protected override DevExpress.PivotGrid.QueryMode.PartialUpdaterBase<OLAPCubeColumn>
            UpdateCubeColumnsState(DevExpress.PivotGrid.DataCalculation.PivotState state,
            bool needExpand, DevExpress.PivotGrid.CollapseState.CollapsedState row,
            DevExpress.PivotGrid.CollapseState.CollapsedState column)
        {
            // Forces fully refreshing the cube whenever data is refreshed.
            var ret = base.UpdateCubeColumnsState(state, needExpand, row, column);
            if (needFullRefresh)
            {
                ret.ForceUpdate();
            }
            return ret;
        }

        protected override DevExpress.PivotGrid.QueryMode.QueryColumns<OLAPCubeColumn> CreateCubeColumns()
        {
            return base.CreateCubeColumns();
        }


        protected override OLAPMetadata CreateMetadata(DevExpress.PivotGrid.DataCalculation.ICustomFunctionsProvider provider)
        {
            // The data source passes itself both as the metadata's data source and as its
            // query-metadata owner.
            return new AMOTabularMetadata(this, provider, this);
        }

        protected override bool QueryData(DevExpress.PivotGrid.QueryMode.GroupInfo[] columns,
            DevExpress.PivotGrid.QueryMode.GroupInfo[] rows, bool columnExpand, bool rowExpand)
        {
            return base.QueryData(columns, rows, columnExpand, rowExpand);
        }


        protected override DevExpress.PivotGrid.QueryMode.IQueryContext<OLAPCubeColumn> CreateQueryContext
            (DevExpress.PivotGrid.QueryMode.GroupInfo[] columns,
            DevExpress.PivotGrid.QueryMode.GroupInfo[] rows, bool columnExpand, bool rowExpand)
        {
            return base.CreateQueryContext(columns, rows, columnExpand, rowExpand);
        }
    }

    class AMOTabularMetadata : OLAPMetadata
    {
        /// <summary>
        /// Back-reference used to add cube columns when AutoPopulate is off.
        /// </summary>
        TabularDataSource dataSource;

        /// <summary>
        /// Set by EnsureConnected and after OpenConnection returns. Connected also requires
        /// Database to be non-null.
        /// </summary>
        bool connected = false;

        internal Database Database { get; set; }

        public void EnsureConnected()
        {
            connected = true;
        }

        public override bool Connected
        {
            get { return connected && Database != null; }
        }

        public override bool DimensionPropertiesSupported
        {
            get { return true; }
        }

        public AMOTabularMetadata(TabularDataSource dataSource, DevExpress.PivotGrid.DataCalculation.ICustomFunctionsProvider provider, DevExpress.PivotGrid.QueryMode.IQueryMetadataOwner owner) : base(provider, owner)
        {
            this.dataSource = dataSource;
        }


        protected override DevExpress.PivotGrid.QueryMode.IQueryExecutor<OLAPCubeColumn> CreateQueryExecutor()
        {
            // Pairs the executor with TabularCellSetParser, which parses the XMLA responses
            // produced by AMOTabularCommand.
            return new TabularQueryExecutor(new TabularCellSetParser(this), this);
        }

        public override IOLAPCommand CreateCommand(string mdx)
        {
            return base.CreateCommand(mdx);
        }

        protected override IOLAPConnection CreateConnection(IOLAPConnectionSettings connectionSettings)
        {
            // The connection settings are not read; every connection wraps the current Database.
            return new AMOTabularConnection(Database);
        }

        /// <summary>
        /// measureHierarchy also serves as the already-initialized marker checked by
        /// EnsureMeasureTreeInitialized.
        /// </summary>
        OLAPHierarchy measureHierarchy;
        OLAPHierarchy kpiHierarchy;

        public override void QueryMembers(OLAPCubeColumn column, OLAPMember[] members)
        {
            base.QueryMembers(column, members);
        }

        public override void QueryMembers(OLAPCubeColumn column, string[] uniqueNames)
        {
            base.QueryMembers(column, uniqueNames);
        }

        void PopulateDimensionTable(Table table)
        {
            // Each table becomes a dimension named like "[Sales]", with one attribute hierarchy
            // for every column in the table.
            OLAPHierarchy dimension = new OLAPHierarchy(GetUniqueName(table), table.Name, table.Name);
            Hierarchies.Add(dimension);
            foreach (Column c in table.Columns) PopulateAttributeHierarchy(c, dimension);
        }

        void PopulateUserHierarchy(Microsoft.AnalysisServices.Tabular.Hierarchy userHierarchy, OLAPHierarchy parentDimension)
        {
        }

        void PopulateAttributeHierarchy(Column column, OLAPHierarchy parentDimension)
        {
            // The default member is the column's All member, for example "[Sales].[Amount].[All]".
            OLAPHierarchy attributeHierarchy = new OLAPHierarchy(GetUniqueName(column), column.Name, column.Name, column.DisplayFolder,
                sourceHierarchyType: HierarchyType.Regular,
                hierarchyOrigin: HierarchyOrigin.AttributeHierarchy,
                defaultMember: GetAllMemberName(column));
            Hierarchies.Add(attributeHierarchy);
            PopulateHierarchyLevel(column, attributeHierarchy, parentDimension);
        }

        void PopulateHierarchyLevel(Column column, OLAPHierarchy parentHierarchy, OLAPHierarchy parentDimension)
        {
            var olapPropertiesMetadata = new OLAPMemberPropertiesMetadata();
            // The KEY0 and MEMBER_VALUE member properties both carry the column's data type,
            // mapped through ConvertToOLAP.
            olapPropertiesMetadata.Add("KEY0", AMODataTypeConverter.ConvertToOLAP(column.DataType));
            olapPropertiesMetadata.Add("MEMBER_VALUE", AMODataTypeConverter.ConvertToOLAP(column.DataType));

            // The level hierarchy's unique name, such as "[Sales].[Amount].[Amount]", is the key
            // that AddColumn later checks. The drill-down name uses the "[$Sales].[Amount]" form.
            var newColumn = new OLAPMetadataColumn(
                1,
                0,
                columnMetadata: null,
                hierarchy: new OLAPHierarchy(GetLevelName(column), column.Name, column.Name),
                drillDownName: GetDrillDownName(column),
                defaultMemberUniqueName: GetAllMemberName(column),
                parentHierarchy: parentHierarchy,
                columnName: column.Name,
                levelOrdinal: 1,
                olapPropertiesMetadata: olapPropertiesMetadata);

            newColumn.OrderBy = OrderBy.None;
            // The All member uses the same "[All]" unique name as the attribute hierarchy's
            // default member.
            newColumn.AllMember = new OLAPMember(newColumn, GetAllMemberName(column), null);

            (Columns as OLAPMetadataColumnsEx).Add(newColumn);

            // With AutoPopulate off, fields arrive one at a time, so the cube column is registered
            // here. With it on, no cube column is added here.
            if (!AutoPopulate)
                dataSource.CubeColumns.Add(new OLAPCubeColumn(newColumn) { SortMode = PivotSortMode.None });
        }

        string GetUniqueName(Table table)
        {
            // Names are wrapped in brackets without escaping. A table "Sales" gives "[Sales]", and
            // its column "Amount" gives "[Sales].[Amount]".
            return "[" + table.Name + "]";
        }

        string GetUniqueName(Column column)
        {
            return GetUniqueName(column.Table) + ".[" + column.Name + "]";
        }

        string GetDrillDownName(Column column)
        {
            return "[$" + column.Table.Name + "].[" + column.Name + "]";
        }

        string GetLevelName(Column column)
        {
            return GetUniqueName(column) + ".[" + column.Name + "]";
        }

        string GetLevelName(Microsoft.AnalysisServices.Tabular.Hierarchy hierarchy)
        {
            // The level with the lowest Ordinal is used. A hierarchy with no levels makes First
            // throw.
            return GetUniqueName(hierarchy.Table) + ".[" + hierarchy.Name + "].[" + hierarchy.Levels.OrderBy(l => l.Ordinal).First().Name + "]";
        }

        string GetAllMemberName(Column column)
        {
            return GetUniqueName(column) + ".[All]";
        }

        string GetMeasureName(Measure measure)
        {
            return "[Measures].[" + measure.Name + "]";
        }

        string GetMeasureFolder(Measure measure)
        {
            // The folder path joins the table name with the measure's display folder, so measures
            // are grouped under their home table.
            return FolderHelper.ConcatPath(measure.Table.Name, measure.DisplayFolder);
        }

        string GetDrillDownName(Measure measure)
        {
            return "[$Measures].[" + measure.Name + "]";
        }

        public string AddColumn(Column column)
        {
            string levelName = GetLevelName(column);
            // The level name is the key, so a column is added at most once. The table's dimension
            // is created on first use and reused after that.
            if (!Columns.ContainsKey(levelName))
            {
                string tableName = GetUniqueName(column.Table);
                OLAPHierarchy dimension;
                if (!Hierarchies.ContainsKey(tableName))
                {
                    dimension = new OLAPHierarchy(tableName, column.Table.Name, column.Table.Name);
                    Hierarchies.Add(dimension);
                }
                else
                    dimension = Hierarchies[tableName];
                PopulateAttributeHierarchy(column, dimension);
            }
            return levelName;
        }

        public string AddHierarchy(Microsoft.AnalysisServices.Tabular.Hierarchy hierarchy)
        {
            throw new NotImplementedException();
        }


        public string AddMeasure(Measure measure)
        {
            string measureName = GetMeasureName(measure);
            // Measures are keyed only by "[Measures].[Name]". A name that is already present
            // returns the existing column, whatever table the new measure belongs to.
            if (!Columns.ContainsKey(measureName))
                PopulateMeasure(measure);
            return measureName;
        }

        void PopulateMeasure(Measure measure)
        {
            // The Measures hierarchy must exist before it is used as the parent hierarchy below.
            EnsureMeasureTreeInitialized();
            // The measure carries its CLR type, OLAP type, format string and DAX expression, and
            // it has no default member.
            OLAPMetadataColumn newColumn = new OLAPMetadataColumn(
                0,
                0,
                clrType: WelriTia.UI.Views.AMODataTypeConverter.Convert(measure.DataType),
                columnMetadata: null,
                hierarchy: new OLAPHierarchy(GetMeasureName(measure), measure.Name, measure.Name, GetMeasureFolder(measure)),
                drillDownName: GetDrillDownName(measure),
                defaultMemberUniqueName: null,
                parentHierarchy: measureHierarchy,
                dataType: AMODataTypeConverter.ConvertToOLAP(measure.DataType),
                formatString: measure.FormatString,
                expression: measure.Expression);
            (Columns as OLAPMetadataColumnsEx).Add(newColumn);

            if (!AutoPopulate)
                dataSource.CubeColumns.Add(new OLAPCubeColumn(newColumn));
        }

        void EnsureMeasureTreeInitialized()
        {
            // Runs only once; the KPIs hierarchy is added alongside the Measures hierarchy.
            if (measureHierarchy != null) return;
            // "Measures" hierarchy
            measureHierarchy = new OLAPHierarchy("[Measures]", "Measures", "Measures");
            Hierarchies.Add(measureHierarchy);

            // "KPI" hierarchy
            kpiHierarchy = new OLAPHierarchy("[KPIs]", "KPIs", "KPIs");
            Hierarchies.Add(kpiHierarchy);
        }

        public bool AutoPopulate { get; set; }

        protected override bool PopulateColumnsCore(DevExpress.PivotGrid.QueryMode.IDataSourceHelpersOwner<OLAPCubeColumn> owner)
        {
            // Without AutoPopulate nothing is loaded here and true is returned, leaving the
            // metadata to the Add methods.
            if (!AutoPopulate)
            {
                return true;
            }
            // For each table, its measures are added before the table's dimension and column
            // hierarchies.
            foreach (Table table in Database.Model.Tables)
            {
                foreach (Measure measure in table.Measures) PopulateMeasure(measure);
                PopulateDimensionTable(table);
            }
            return true;
        }

        protected override DevExpress.PivotGrid.QueryMode.QueryMetadataColumns CreateMetadataColumns()
        {
            return new OLAPMetadataColumnsEx(this);
        }

        protected override void OpenConnection(IOLAPConnection connection)
        {
            base.OpenConnection(connection);
            // The flag is set only after base.OpenConnection returns, so an open that throws
            // leaves it unchanged.
            connected = true;
        }

        protected override string GetServerVersion()
        {
            // The version is read through Database.Server directly, so unlike
            // AMOTabularConnection.ServerVersion it does not reconnect first.
            return Database.Server.Version;
        }

        public override IOLAPRowSet GetShemaRowSet(string name, Dictionary<string, object> restrictions)
        {
            // Every schema rowset request returns the shared empty rowset, whatever the name or
            // restrictions.
            return EmptyRowSet.Default;
        }
    }

    class OLAPMetadataColumnsEx : OLAPMetadataColumns
    {
        public OLAPMetadataColumnsEx(DevExpress.PivotGrid.QueryMode.IQueryMetadata owner) : base(owner)
        {
        }

        public void Add(DevExpress.PivotGrid.QueryMode.MetadataColumnBase column)
        {
            base.Add(column);
        }
    }

    class EmptyRowSet : IOLAPRowSet
    {
        /// <summary>
        /// A single shared instance. It has no columns and NextRow returns false at once, so
        /// callers that stop at the first NextRow never reach the cell or column getters.
        /// </summary>
        public static EmptyRowSet Default { get; } = new EmptyRowSet();

        public int ColumnCount => 0;

        public string GetCellStringValue(int columnIndex)
        {
            throw new NotImplementedException();
        }

        public object GetCellValue(int columnIndex)
        {
            throw new NotImplementedException();
        }

        public string GetColumnName(int index)
        {
            throw new NotImplementedException();
        }

        public Type GetColumnType(int index)
        {
            throw new NotImplementedException();
        }

        public bool NextRow()
        {
            return false;
        }
    }

    static class AMODataTypeConverter
    {
        /// <summary>
        /// Maps TOM data types to CLR types. Automatic, Unknown and any unlisted value give object.
        /// </summary>
        public static Type Convert(Microsoft.AnalysisServices.Tabular.DataType dataType) {
            switch (dataType) {
                case Microsoft.AnalysisServices.Tabular.DataType.Automatic:
                case Microsoft.AnalysisServices.Tabular.DataType.Unknown:
                    return typeof(object);
                case Microsoft.AnalysisServices.Tabular.DataType.Binary:
                    return typeof(byte);
                case Microsoft.AnalysisServices.Tabular.DataType.Boolean:
                    return typeof(bool);
                case Microsoft.AnalysisServices.Tabular.DataType.Decimal:
                    return typeof(decimal);
                case Microsoft.AnalysisServices.Tabular.DataType.Double:
                    return typeof(double);
                case Microsoft.AnalysisServices.Tabular.DataType.Int64:
                    return typeof(long);
                case Microsoft.AnalysisServices.Tabular.DataType.String:
                    return typeof(string);
                case Microsoft.AnalysisServices.Tabular.DataType.DateTime:
                    return typeof(DateTime);
                default:
                    return typeof(object);
            }
        }

        /// <summary>
        /// Decimal maps to the OLAP Currency type, while Convert gives the CLR decimal. Automatic,
        /// Unknown and unlisted values give IUnknown.
        /// </summary>
        public static OLAPDataType ConvertToOLAP(Microsoft.AnalysisServices.Tabular.DataType dataType)
        {
            switch (dataType)
            {
                case Microsoft.AnalysisServices.Tabular.DataType.Automatic:
                case Microsoft.AnalysisServices.Tabular.DataType.Unknown:
                    return OLAPDataType.IUnknown;
                case Microsoft.AnalysisServices.Tabular.DataType.Boolean:
                    return OLAPDataType.Boolean;
                case Microsoft.AnalysisServices.Tabular.DataType.Decimal:
                    return OLAPDataType.Currency;
                case Microsoft.AnalysisServices.Tabular.DataType.Double:
                    return OLAPDataType.Double;
                case Microsoft.AnalysisServices.Tabular.DataType.Int64:
                    return OLAPDataType.BigInt;
                case Microsoft.AnalysisServices.Tabular.DataType.String:
                    return OLAPDataType.WChar;
                case Microsoft.AnalysisServices.Tabular.DataType.DateTime:
                    return OLAPDataType.Date;
                case Microsoft.AnalysisServices.Tabular.DataType.Binary:
                    return OLAPDataType.Binary;
                default:
                    return OLAPDataType.IUnknown;
            }
        }
    }
}
