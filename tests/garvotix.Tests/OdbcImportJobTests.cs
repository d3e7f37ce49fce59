using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using Xunit;

namespace garvotix.Tests;

/// <summary>Runs where WELRITIA_TEST_ODBC names a PostgreSQL database the test may write to (.ci/run sets it).</summary>
public sealed class PostgresFactAttribute : FactAttribute
{
    public PostgresFactAttribute()
    {
        if (string.IsNullOrEmpty(OdbcImportJobTests.ConnectionString)) Skip = "WELRITIA_TEST_ODBC is not set: no ODBC database to import from.";
    }
}

/// <summary>
/// The import job against a real database over ODBC, through the program's import services: two
/// tables come into the model; a column added in the database afterwards shows as drift and is
/// imported by the schema compare.
/// </summary>
public class OdbcImportJobTests
{
    public static string ConnectionString => Environment.GetEnvironmentVariable("WELRITIA_TEST_ODBC");

    private static void Execute(string sql)
    {
        using var connection = new OdbcConnection(ConnectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    private sealed class Host(ITabularModelHandler handler) : ISchemaHostContext
    {
        public ITabularModelHandler ModelHandler => handler;
        public IDictionary<string, TableImportSettings> TableImportSettings { get; } = new Dictionary<string, TableImportSettings>();
    }

    private sealed class Prefs : IPreferencesProvider { public Preferences Current { get; } = new(); }

    [PostgresFact]
    public async Task Two_tables_are_imported_and_a_column_added_in_the_database_is_found_as_drift()
    {
        Execute("DROP TABLE IF EXISTS dlg_customer; DROP TABLE IF EXISTS dlg_order; " +
            "CREATE TABLE dlg_customer (id integer PRIMARY KEY, name varchar(40)); " +
            "CREATE TABLE dlg_order (id integer PRIMARY KEY, customer_id integer, amount numeric(10,2))");
        // No message loop runs here: the dialog must not route the continuations of its reads to one.
        // The switch is process-wide: the tests after this one (the start's among them) need it back.
        System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = false;
        try { await ImportAndDetectDrift(); }
        finally { System.Windows.Forms.WindowsFormsSynchronizationContext.AutoInstall = true; }
    }

    private static async Task ImportAndDetectDrift()
    {
        var handler = new TabularModelHandlerFactory().FromNewModel(1600, pbiDatasetModel: true, name: "Shop");
        var telemetry = new Telemetry(Path.GetTempPath(), true);
        var tableImport = new TableImportService(new Prefs(), telemetry, null);
        var sources = new VirtualDataSourceService(new Host(handler), tableImport);
        var provider = new ImportAndSchemaCompareTests.Provider(handler);
        var wizard = new TableImportWizardService(tableImport, sources, provider);

        using (var dialog = new ImportTablesDialog(wizard, handler))
        {
            // A wrong password is refused by the server and leaves nothing to import.
            dialog.Connection = ConnectionString.Replace("PWD=welritia", "PWD=wrong");
            Assert.False(await dialog.ConnectAsync());
            Assert.Empty(dialog.Objects);
            Assert.Contains("password", dialog.Status);

            dialog.Connection = ConnectionString;
            Assert.True(await dialog.ConnectAsync(), dialog.Status);
            foreach (var o in dialog.Objects.Where(o => o.ImportTableName is "dlg_customer" or "dlg_order")) o.Select = true;
            Assert.Equal(2, await dialog.ImportAsync());
        }

        var customer = handler.Model.Tables["dlg_customer"];
        Assert.Equal(["id", "name"], customer.Columns.Select(c => c.Name));
        Assert.Equal(["id", "customer_id", "amount"], handler.Model.Tables["dlg_order"].Columns.Select(c => c.Name));
        Assert.IsType<MPartition>(customer.Partitions[0]);
        Assert.Equal(Microsoft.AnalysisServices.Tabular.DataType.Decimal, handler.Model.Tables["dlg_order"].Columns["amount"].DataType);

        Execute("ALTER TABLE dlg_customer ADD COLUMN city varchar(30)");
        var dialogs = new ImportAndSchemaCompareTests.Dialogs();
        var detection = new SchemaDetectionService([new OfflineSchemaDetector(tableImport, sources, dialogs, telemetry)], new Prefs(), telemetry);
        IList<CompareItem> shown = null;
        var compare = new SchemaCompareService(detection, provider, dialogs) { ConfirmItems = items => { shown = items; return true; } };
        Assert.Equal(0, await compare.CompareSchemaAsync([customer, handler.Model.Tables["dlg_order"]], new SchemaCompareOptions()));
        Assert.Empty(dialogs.Shown);
        var change = Assert.Single(shown, i => i.ItemType == ItemType.Column);
        Assert.Equal((Operation.Import, "city"), (change.Operation, change.SourceColumn));
        Assert.Equal(["city", "id", "name"], customer.Columns.Select(c => c.Name).OrderBy(n => n));
    }
}
