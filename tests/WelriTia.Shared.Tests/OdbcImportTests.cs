/*
 * Integration tests that import tables over ODBC through TableImportService. They run only when
 * WELRITIA_TEST_ODBC holds a connection string. The constructor recreates table import_customer
 * with two known rows before each test. Settings splits the connection string into the fields that
 * TableImportSettings keeps. One test walks from catalog to table, columns and sample rows. The
 * other checks that a login failure is recorded on the external object being read.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    /// <summary>
    /// Runs only where an ODBC connection string names a database the test may write to
    /// (WELRITIA_TEST_ODBC; .ci/run starts PostgreSQL and sets it).
    /// </summary>
    public sealed class OdbcFactAttribute : FactAttribute
    {
        public OdbcFactAttribute()
        {
            // Setting Skip in the constructor makes xUnit report these tests as skipped, not
            // failed, when the variable is unset or empty.
            if (string.IsNullOrEmpty(OdbcImportTests.ConnectionString)) Skip = "WELRITIA_TEST_ODBC is not set: no ODBC database to import from.";
        }
    }

    /// <summary>
    /// Table import over ODBC (Mono's System.Data.Odbc on unixODBC) through the program's import service.
    /// </summary>
    public class OdbcImportTests
    {
        /// <summary>
        /// Read again on every access, with no caching.
        /// </summary>
        public static string ConnectionString => Environment.GetEnvironmentVariable("WELRITIA_TEST_ODBC");

        private sealed class Prefs : IPreferencesProvider
        {
            public Preferences Current { get; } = new Preferences();
        }

        private static readonly ITelemetry Telemetry = new Telemetry(Path.Combine(Path.GetTempPath(), "odbc-telemetry"), true);

        /// <summary>
        /// The settings the import wizard keeps for a source without a DSN: the driver's keywords as
        /// options, the credentials and the database apart.
        /// </summary>
        private static TableImportSettings Settings(string password = null)
        {
            var builder = new OdbcConnectionStringBuilder(ConnectionString);
            // UID, PWD and Database are read by keyword. A password argument, when given, replaces
            // PWD.
            var settings = new TableImportSettings { ServerType = M.Analyzer.ServerType.Odbc, UserId = (string)builder["UID"], Password = password ?? (string)builder["PWD"], Database = (string)builder["Database"] };
            // These keys are removed so they are not copied into Options a second time.
            foreach (var key in new[] { "UID", "PWD", "Database" }) builder.Remove(key);
            // All remaining non-empty keywords, such as the driver and server, go into Options
            // unchanged.
            foreach (string key in builder.Keys) if (!string.IsNullOrEmpty((string)builder[key])) settings.Options[key] = (string)builder[key];
            return settings;
        }

        public OdbcImportTests()
        {
            // xUnit creates a new instance for each test, so this runs before every test. It
            // returns early without a connection string, so skipped tests never connect.
            if (string.IsNullOrEmpty(ConnectionString)) return;
            using var connection = new OdbcConnection(ConnectionString);
            connection.Open();
            using var command = connection.CreateCommand();
            // Dropping the table first resets it to the same two rows, Ada and Linus, on every
            // run.
            command.CommandText = "DROP TABLE IF EXISTS import_customer; CREATE TABLE import_customer (id integer PRIMARY KEY, name varchar(40), balance numeric(10,2)); " +
                "INSERT INTO import_customer VALUES (1, 'Ada', 12.50), (2, 'Linus', 7.25)";
            command.ExecuteNonQuery();
        }

        [OdbcFact]
        public async Task ListsTablesColumnsWithTypesAndSampleRows()
        {
            var service = new TableImportService(new Prefs(), Telemetry, null);
            var settings = Settings();

            // The catalog list must contain exactly one entry whose name equals the database from
            // the connection string.
            var catalog = Assert.Single(await service.GetCatalogsAsync(settings, CancellationToken.None), c => c.Name == settings.Database);
            var table = Assert.Single(await service.GetTablesAndViewsAsync(settings, catalog, CancellationToken.None), o => o.Name == "import_customer");
            var columns = await service.GetColumnsAsync(settings, table, CancellationToken.None);
            var sample = new SampleData(new DataTable());
            await service.GetSampleDataAsync(settings, table, sample, CancellationToken.None);

            // The dialect read from the driver: the sample query was quoted and limited for PostgreSQL.
            Assert.Equal((IdentifierQuoting.DoubleQuote, RowLimitClause.Limit), (settings.IdentifierQuoting, settings.RowLimitClause));
            Assert.Equal("public", table.Schema);
            // DataType holds the driver's native type name, for example int4 for an integer
            // column.
            Assert.Equal(new[] { "id:int4", "name:varchar", "balance:numeric" }, columns.Select(c => c.Name + ":" + c.DataType));
            // Row order from the sample query is not fixed, so the names are sorted before
            // comparing.
            Assert.Equal(new[] { "Ada", "Linus" }, sample.Data.Rows.OfType<DataRow>().Select(r => (string)r["name"]).OrderBy(n => n));
        }

        [OdbcFact]
        public async Task AWrongPasswordIsReportedOnTheObjectBeingRead()
        {
            var service = new TableImportService(new Prefs(), Telemetry, null);
            var settings = Settings(password: "wrong");
            var resolver = new ExternalObjectResolver(new[] { settings });
            // Describes import_customer in schema public of the settings' database, using the
            // settings with the wrong password.
            var customer = new ExternalObject(settings, null, settings.Database, "public", "import_customer");
            resolver.Objects.Add(customer);

            // The await completes and the asserts follow, so the login failure has to be stored on
            // the object rather than thrown.
            await new ExternalObjectPopulator(new VirtualDataSourceService(null, service), service, null, Telemetry)
                .PopulateExternalObjectsAsync(resolver, CancellationToken.None);

            // The expected text is the message that PostgreSQL returns for a failed password
            // login.
            Assert.Contains("password authentication failed", customer.ErrorMessage);
            Assert.Empty(customer.Columns);
        }
    }
}
