/*
 * Drives the table import dialog and the schema compare service against in-memory sources.
 * ShopSource answers the import wizard's calls with one catalog, two tables and fixed columns, and
 * can be made to fail on connect. ListDetector reports a table's source columns from a dictionary
 * the test fills. Import runs in order: ConnectAsync lists the source's objects, the test ticks
 * some of them, and ImportAsync creates the tables. Schema compare reads each table through the
 * detection service, passes the differences to ConfirmItems, applies the rows left ticked, and
 * reports source errors through Dialogs, which records every message it receives.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using M.Analyzer;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using Xunit;
using DataType = Microsoft.AnalysisServices.Tabular.DataType;
using DataObject = WelriTia.Shared.Services.DataObject;

namespace garvotix.Tests;

/// <summary>
/// Table import (the wizard creates tables with their columns and an M partition from a source's
/// objects) and schema compare (the drift between a table and its source, applied and undone).
/// </summary>
public class ImportAndSchemaCompareTests
{
    /// <summary>
    /// Each test gets a new handler, with an empty model and its own undo manager, so undo asserts
    /// see only that test's changes.
    /// </summary>
    private static ITabularModelHandler NewModel() => new TabularModelHandlerFactory().FromNewModel(1600, name: "Import");

    /// <summary>A source of two tables in schema "public" of catalog "shop", read as the ODBC provider lists them.</summary>
    private sealed class ShopSource : ITableImportWizardService
    {
        /// <summary>
        /// When set, connecting throws with this text, which exercises the failed-connection path.
        /// </summary>
        public string FailWith;
        /// <summary>
        /// One entry per UpdateSource call. The import test expects exactly one.
        /// </summary>
        public readonly List<(VirtualDataSource, TableImportSettings)> Updated = new();
        private static readonly DataCatalog Shop = new("shop");
        /// <summary>
        /// The throw runs inside this non-async method, so it escapes the call itself rather than
        /// coming back as a faulted task.
        /// </summary>
        public Task<IList<CatalogNode>> GetCatalogNodesAsync(TableImportSettings settings, CancellationToken cancellationToken) =>
            FailWith != null ? throw new InvalidOperationException(FailWith) : Task.FromResult<IList<CatalogNode>>([new CatalogNode(Shop)]);
        public Task<IList<SourceObjectNode>> GetSourceObjectsAsync(TableImportSettings settings, CatalogNode catalogNode, CancellationToken cancellationToken) =>
            Task.FromResult<IList<SourceObjectNode>>([new(new DataObject(Shop, "public", "customers", "Table")), new(new DataObject(Shop, "public", "orders", "Table"))]);
        /// <summary>
        /// Any node other than "customers" gets the orders columns: Int64 id and Decimal amount
        /// with scale 2.
        /// </summary>
        public Task<IList<SourceColumnInfo>> GetColumnsAsync(TableImportSettings settings, SourceObjectNode node, CancellationToken cancellationToken) =>
            Task.FromResult<IList<SourceColumnInfo>>(node.Name == "customers"
                ? [new() { Name = "id", DataType = "Int32" }, new() { Name = "name", DataType = "String" }]
                : [new() { Name = "id", DataType = "Int64" }, new() { Name = "amount", DataType = "Decimal", NumericScale = 2 }]);
        public IList<VirtualDataSource> GetExistingDataSources() => [];
        public IEnumerable<DetailedServerType> GetSupportedDataSources(VirtualDataSourceType sourceType) => [DetailedServerType.Odbc];
        /// <summary>
        /// The name argument is ignored. Only the mode ends up in the implicit data source.
        /// </summary>
        public VirtualDataSource CreateNewSource(VirtualDataSourceType type, DetailedServerType mode, ImpersonationType impersonation, string name = null) =>
            new() { ImplicitDataSource = new ImplicitDataSource(mode, null, null) };
        public void UpdateSource(VirtualDataSource source, TableImportSettings settings) => Updated.Add((source, settings));
        public TableImportSettings GetTableImportSettings(VirtualDataSource dataSource) => null;
        public bool CanShow(WelriTia.TOMWrapper.DataSource dataSource) => true;
        public Task GetSampleDataAsync(TableImportSettings settings, SourceObjectNode node, SampleData sampleData, CancellationToken cancellationToken) => Task.CompletedTask;
        public Task ShowAsync(WelriTia.TOMWrapper.DataSource dataSource = null) => Task.CompletedTask;
        public bool SourceUsesSchema(DataSourceNode dataSource) => true;
        public VirtualDataSourceType GetSupportedDataSourceTypes() => VirtualDataSourceType.Implicit;
        public string GetUniqueDataSourceName() => "New Data Source";
        public bool CheckDataSourceSupport(ServerType serverType) => true;
        public bool IsDirectQuerySupported => true;
        public DirectLakeSupport GetDirectLakeSupport() => DirectLakeSupport.None;
    }

    [Fact]
    public async Task Import_creates_the_ticked_tables_with_columns_and_an_odbc_navigation_partition()
    {
        var handler = NewModel();
        var source = new ShopSource();
        using var dialog = new ImportTablesDialog(source, handler);
        // ShopSource offers only Odbc among supported sources, and the dialog's settings start on
        // it.
        Assert.Equal(ServerType.Odbc, dialog.Settings.ServerType);

        // ConnectAsync returns true on success and fills Objects with the catalog's tables, in
        // source order.
        Assert.True(await dialog.ConnectAsync());
        Assert.Equal(["customers", "orders"], dialog.Objects.Select(o => o.ImportTableName));
        foreach (var o in dialog.Objects) o.Select = true;
        // ImportAsync returns the number of tables it created: both ticked objects here.
        Assert.Equal(2, await dialog.ImportAsync());

        var customers = handler.Model.Tables["customers"];
        Assert.Equal(["id", "name"], customers.Columns.Select(c => c.Name));
        // The source reports Int32 for customers.id, yet the model column is Int64, so the import
        // maps it to Int64.
        Assert.Equal(DataType.Int64, customers.Columns["id"].DataType);
        // Each column's SourceColumn is the name the source gave it.
        Assert.Equal("amount", ((DataColumn)handler.Model.Tables["orders"].Columns["amount"]).SourceColumn);
        var partition = Assert.IsType<MPartition>(Assert.Single(customers.Partitions));
        Assert.Contains("Odbc.DataSource(", partition.Expression);
        // The partition steps from the ODBC source into the table through a navigation row matched
        // by name and kind.
        Assert.Contains("Schema{[Name=\"customers\",Kind=\"Table\"]}[Data]", partition.Expression);
        // Both tables came from one source, which was updated once.
        Assert.Single(source.Updated);

        // One undo removes the whole import.
        handler.UndoManager.Undo();
        Assert.Empty(handler.Model.Tables);
    }

    [Fact]
    public async Task A_failing_connection_is_shown_and_nothing_is_imported()
    {
        var handler = NewModel();
        using var dialog = new ImportTablesDialog(new ShopSource { FailWith = "password authentication failed" }, handler);
        // A failed connect returns false and leaves Objects empty, so the following import creates
        // nothing and returns 0.
        Assert.False(await dialog.ConnectAsync());
        Assert.Empty(dialog.Objects);
        Assert.Equal(0, await dialog.ImportAsync());
        Assert.Empty(handler.Model.Tables);
    }

    [Fact]
    public async Task Sql_partitions_query_the_ticked_columns_natively()
    {
        var handler = NewModel();
        // With Sql partitions and double-quote quoting, the partition becomes a native query
        // instead of navigation steps.
        using var dialog = new ImportTablesDialog(new ShopSource(), handler) { PartitionType = WelriTia.UI.Services.PartitionType.Sql };
        dialog.Settings.IdentifierQuoting = IdentifierQuoting.DoubleQuote;
        await dialog.ConnectAsync();
        var orders = dialog.Objects.Single(o => o.ImportTableName == "orders");
        orders.Select = true;
        await dialog.ImportAsync();
        // Each quote around an identifier is doubled because the SQL text sits inside an M string
        // literal. The query lists the columns and names the table as catalog.schema.table.
        Assert.Contains("Odbc.Query(\"\", \"SELECT \"\"id\"\", \"\"amount\"\" FROM \"\"shop\"\".\"\"public\"\".\"\"orders\"\"\")", handler.Model.Tables["orders"].Partitions[0].Expression);
    }

    /// <summary>Reads a table's source columns from a list the test changes, as a database would.</summary>
    private sealed class ListDetector(Dictionary<string, List<ColumnInfo>> source) : ISchemaDetector
    {
        public int Priority => 1;
        public bool Enabled => true;
        public bool CanGetSchema(Table table, out string errorMessage) { errorMessage = null; return true; }
        /// <summary>
        /// A table missing from the dictionary gets a TableInfo carrying the error text "no such
        /// table", which the second schema test expects among the shown messages.
        /// </summary>
        public Task<IList<TableInfo>> GetSchemaAsync(IEnumerable<Table> tables, CancellationToken cancellationToken) =>
            Task.FromResult<IList<TableInfo>>(tables.Select(t => source.TryGetValue(t.Name, out var columns) ? new TableInfo(t, columns) : new TableInfo(t, "no such table")).ToList());
    }

    /// <summary>
    /// Records the message of every information, warning and error call in Shown. Prompts throw, so
    /// a test fails if the code asks the user anything, and wait actions run at once on the calling
    /// thread.
    /// </summary>
    internal sealed class Dialogs : IMessageDialogService
    {
        public readonly List<string> Shown = new();
        public WelriTia.Shared.Services.IScriptOutputForm OutputForm => null;
        public bool WaitFormVisible { get; set; }
        public void ShowInformation(string title, string message, Action<string> handler = null) => Shown.Add(message);
        public void ShowWarning(string title, string message) => Shown.Add(message);
        public void ShowError(string title, string message, Exception exception = null, string userAction = null, bool sensitiveMessage = false) => Shown.Add(message);
        public PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon) => throw new NotSupportedException();
        public void SuspendWaitForm(Action action) => action();
        public T SuspendWaitForm<T>(Func<T> action) => action();
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, string[] captions, Icon icon) => throw new NotSupportedException();
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, CustomButton[] buttons, Icon icon) => throw new NotSupportedException();
        public DialogResult ShowPrompt(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon) => throw new NotSupportedException();
        public void WaitAction(Action action, string userAction, string caption) => action();
    }

    /// <summary>
    /// Reports the given handler as always loaded. The load and unload events have empty accessors,
    /// so their handlers are never kept or called.
    /// </summary>
    internal sealed class Provider(ITabularModelHandler handler) : IModelHandlerProvider
    {
        public ITabularModelHandler ModelHandler => handler;
        public bool IsModelLoaded => true;
        public event EventHandler<ModelLoadedEventArgs> ModelLoaded { add { } remove { } }
        public event EventHandler<EventArgs> ModelUnloaded { add { } remove { } }
    }

    /// <summary>
    /// Default preferences for the detection service.
    /// </summary>
    private sealed class Prefs : IPreferencesProvider { public Preferences Current { get; } = new(); }

    [Fact]
    public async Task Schema_compare_applies_a_column_added_at_the_source_removes_a_dropped_one_and_undoes_both()
    {
        var handler = NewModel();
        var table = Table.CreateNew(handler.Model, "customers");
        foreach (var name in new[] { "id", "fax" })
        {
            var c = DataColumn.CreateNew(table, name);
            c.SourceColumn = name;
            c.DataType = DataType.Int64;
        }
        table.Partitions[0].Expression = "let Source = 1 in Source";
        // Against the model, id is unchanged, fax has been dropped, and city is new and carries a
        // description.
        var source = new Dictionary<string, List<ColumnInfo>>
        {
            ["customers"] = [new ColumnInfo("id", null, DataType.Int64), new ColumnInfo("city", "Where they live", DataType.String)]
        };
        var dialogs = new Dialogs();
        IList<CompareItem> shown = null;
        // ConfirmItems keeps the list it was shown and confirms every row as ticked.
        var service = new SchemaCompareService(
            new SchemaDetectionService([new ListDetector(source)], new Prefs(), new Telemetry(Path.GetTempPath(), true)),
            new Provider(handler), dialogs)
        { ConfirmItems = items => { shown = items; return true; } };

        Assert.True(service.CanCompareSchema([table]));
        // No source error here, so the result is 0. The second test gets 1 when one table is
        // missing at the source.
        Assert.Equal(0, await service.CompareSchemaAsync([table], new SchemaCompareOptions()));
        // City brings an Import row and fax a Remove row, while id matches and brings no column
        // row. Sorting puts Import before Remove.
        Assert.Equal([Operation.Import, Operation.Remove], shown.Where(i => i.ItemType == ItemType.Column).Select(i => i.Operation).OrderBy(o => o));
        Assert.Equal(["city", "id"], table.Columns.Select(c => c.Name).OrderBy(n => n));
        // The imported column takes its description from the source's column info.
        Assert.Equal("Where they live", table.Columns["city"].Description);

        // No drift left: nothing to show.
        shown = null;
        // A second compare finds no drift, so ConfirmItems is not called and shown stays null.
        Assert.Equal(0, await service.CompareSchemaAsync([table], new SchemaCompareOptions()));
        Assert.Null(shown);
        // Across both compares, exactly one message was recorded.
        Assert.Single(dialogs.Shown);

        // One undo reverts both the import of city and the removal of fax.
        handler.UndoManager.Undo();
        Assert.Equal(["fax", "id"], table.Columns.Select(c => c.Name).OrderBy(n => n));
    }

    [Fact]
    public async Task Schema_compare_skips_unticked_rows_and_reports_a_source_error()
    {
        var handler = NewModel();
        var table = Table.CreateNew(handler.Model, "orders");
        var id = DataColumn.CreateNew(table, "id");
        id.SourceColumn = "id";
        id.DataType = DataType.Int64;
        table.Partitions[0].Expression = "let Source = 1 in Source";
        var other = Table.CreateNew(handler.Model, "missing");
        other.Partitions[0].Expression = "let Source = 1 in Source";
        var dialogs = new Dialogs();
        // For orders the source has id as String where the model has Int64, plus a new total
        // column.
        var service = new SchemaCompareService(
            new SchemaDetectionService([new ListDetector(new() { ["orders"] = [new ColumnInfo("id", null, DataType.String), new ColumnInfo("total", null, DataType.Double)] })], new Prefs(), new Telemetry(Path.GetTempPath(), true)),
            new Provider(handler), dialogs)
        {
            // The user unticks the import of "total" and keeps the data type update of "id".
            ConfirmItems = items => { items.Single(i => i.Operation == Operation.Import && i.ItemType == ItemType.Column).PerformOperation = false; return true; }
        };

        // Returns 1 because "missing" has no entry in the detector's dictionary. The orders table
        // is still compared and applied.
        Assert.Equal(1, await service.CompareSchemaAsync([table, other], new SchemaCompareOptions()));
        Assert.Contains(dialogs.Shown, m => m.Contains("no such table"));
        // Total was unticked, so it is not imported, while the data type change of id is applied.
        Assert.Equal(["id"], table.Columns.Select(c => c.Name));
        Assert.Equal(DataType.String, table.Columns["id"].DataType);
    }
}
