/*
 * Tests schema detection that works without a connection. OfflineSchemaDetector reads the M
 * expressions of partitions through a VirtualDataSourceService, and Host supplies that service
 * with the loaded handler and the stored import settings. TableSchemaDrift then compares the
 * detected columns with the model's columns. The last test checks that VirtualDataSourceService
 * lists the data sources that M expressions reach and pairs each with the settings stored for its
 * server.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class SchemaDriftTests
    {
        /// <summary>
        /// The Sales partition yields Amount and Country, while the table defines Amount and
        /// Region. Ids reads the shared expression Base, which types Id as a number, while the
        /// model column is a string.
        /// </summary>
        private const string Bim = @"{ ""name"": ""Drift"", ""compatibilityLevel"": 1600, ""model"": {
  ""expressions"": [ { ""name"": ""Base"", ""kind"": ""m"", ""expression"": ""Table.TransformColumnTypes(#table({\""Id\""}, {}), {{\""Id\"", type number}})"" } ],
  ""tables"": [
    { ""name"": ""Sales"", ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""double"", ""sourceColumn"": ""Amount"" }, { ""name"": ""Region"", ""dataType"": ""string"", ""sourceColumn"": ""Region"" } ],
      ""partitions"": [ { ""name"": ""Sales"", ""source"": { ""type"": ""m"", ""expression"": ""let Source = #table({\""Amount\"", \""Country\""}, {}), Typed = Table.TransformColumnTypes(Source, {{\""Amount\"", type number}, {\""Country\"", type text}}) in Typed"" } } ] },
    { ""name"": ""Ids"", ""columns"": [ { ""name"": ""Id"", ""dataType"": ""string"", ""sourceColumn"": ""Id"" } ],
      ""partitions"": [ { ""name"": ""Ids"", ""source"": { ""type"": ""m"", ""expression"": ""let Source = Base in Source"" } } ] } ] } }";

        /// <summary>
        /// Gives the service the handler and a settings dictionary that starts empty and is keyed
        /// by source name.
        /// </summary>
        private sealed class Host(ITabularModelHandler handler) : ISchemaHostContext
        {
            public ITabularModelHandler ModelHandler => handler;
            public IDictionary<string, TableImportSettings> TableImportSettings { get; } = new Dictionary<string, TableImportSettings>();
        }

        /// <summary>
        /// The same Sql.Database call appears twice, once in the shared expression Src and once in
        /// the Sales partition. That gives the two references asserted below.
        /// </summary>
        private const string PbiBim = @"{ ""name"": ""Pbi"", ""compatibilityLevel"": 1600, ""compatibilityMode"": ""powerBI"", ""model"": {
  ""expressions"": [ { ""name"": ""Src"", ""kind"": ""m"", ""expression"": ""Sql.Database(\""srv\"", \""db\"")"" } ],
  ""tables"": [ { ""name"": ""Sales"", ""partitions"": [ { ""name"": ""Sales"", ""source"": { ""type"": ""m"",
    ""expression"": ""let S = Sql.Database(\""srv\"", \""db\""), T = S{[Schema=\""dbo\"",Item=\""Sales\""]}[Data] in T"" } } ] } ] } }";

        private static ITabularModelHandler Load(string bim = Bim)
        {
            var path = Path.Combine(Path.GetTempPath(), "drift-" + Guid.NewGuid().ToString("N") + ".bim");
            File.WriteAllText(path, bim);
            return new TabularModelHandlerFactory().FromPath(path);
        }

        [Fact]
        public async Task OfflineDetectionFindsTheColumnsTheMExpressionsAddAndDrop()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            var ids = handler.Model.Tables["Ids"];
            var detector = new OfflineSchemaDetector(null, new VirtualDataSourceService(new Host(handler), null), null, null);
            // The error text is discarded here because the answer must be true.
            Assert.True(detector.CanGetSchema(sales, out _));

            // Schemas for both tables are read in one call, and each result is matched back to its
            // table by reference.
            var infos = await detector.GetSchemaAsync(new[] { sales, ids }, CancellationToken.None);

            // Exact matching compares the detected columns with the model's columns by name.
            var salesDrift = new TableSchemaDrift(infos.Single(i => i.Table == sales), SchemaMatchMode.Exact);
            // ErrorMessage is passed as the assert message, so a failure shows why detection
            // failed.
            Assert.False(salesDrift.HasError, salesDrift.ErrorMessage);
            // Added columns are known only by their source name, while deleted columns are model
            // columns and are known by Name.
            Assert.Equal(new[] { "Country" }, salesDrift.AddedColumns.Select(c => c.SourceName));
            Assert.Equal(new[] { "Region" }, salesDrift.DeletedColumns.Select(c => c.Name));
            // Amount is a number in M and a double in the model, so it counts as unchanged.
            Assert.Empty(salesDrift.ModifiedColumns);

            // Ids reads the shared expression Base, whose Id column is a number, not text.
            var idsDrift = new TableSchemaDrift(infos.Single(i => i.Table == ids), SchemaMatchMode.Exact);
            Assert.Equal(Microsoft.AnalysisServices.Tabular.DataType.Double, Assert.Single(idsDrift.ModifiedColumns).SourceDataType);
        }

        [Fact]
        public void ExpressionTheAnalysisCannotFollowGivesNoSchema()
        {
            var handler = Load();
            var sales = handler.Model.Tables["Sales"];
            // The partition now builds its table with Table.FromRows, which the offline detection
            // cannot follow.
            sales.Partitions[0].Expression = "Table.FromRows({}, {\"A\"})";
            var detector = new OfflineSchemaDetector(null, new VirtualDataSourceService(new Host(handler), null), null, null);

            Assert.False(detector.CanGetSchema(sales, out var error));
            // The error names the function it could not follow.
            Assert.Contains("Table.FromRows", error);
        }

        [Fact]
        public void SourcesTheMExpressionsReachAreListedAndFindTheSettingsKeptForTheirServer()
        {
            var host = new Host(Load(PbiBim));
            var stored = new TableImportSettings { ServerType = M.Analyzer.ServerType.Sql, Server = "srv" };
            // The key holds only the server, so one stored setting can serve every database on
            // srv.
            host.TableImportSettings["SQL/srv"] = stored;
            var service = new VirtualDataSourceService(host, null);

            var source = Assert.Single(service.GetExistingDataSources());
            // The source name combines server and database, and both Sql.Database calls count
            // toward its references.
            Assert.Equal("SQL/srv;db", source.Name);
            Assert.Equal(2, source.References);

            var settings = service.GetTableImportSettings(source);
            // The stored object itself is returned, not a copy. Its Database is filled in from the
            // source and it is linked back to the source.
            Assert.Same(stored, settings);
            Assert.Equal("db", settings.Database);
            Assert.Same(source, settings.VirtualDataSource);
        }
    }
}
