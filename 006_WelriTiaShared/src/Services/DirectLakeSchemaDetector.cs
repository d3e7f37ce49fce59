/*
 * Reads table schemas for Direct Lake tables by pairing each table's entity partition with a known
 * virtual data source and passing the resulting lookups to an external object populator. Enabled
 * gates the detector on the open database, and CanGetSchema accepts only Direct Lake tables.
 * GetSchemaAsync records a failed TableInfo with a reason for each table it cannot resolve, queues
 * the rest on one resolver, and populates them in a single awaited pass.
 */
using Microsoft.AnalysisServices.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal class DirectLakeSchemaDetector : ISchemaDetector
    {
        private readonly ISimpleMessageDialogService messageDialogService;
        private readonly ISchemaHostContext hostContext;
        private readonly ITableImportService tableImportService;
        private readonly ITelemetry telemetry;
        private readonly IVirtualDataSourceService virtualDataSourceService;

        public DirectLakeSchemaDetector(ISchemaHostContext hostContext, ITableImportService tableImportService, IVirtualDataSourceService virtualDataSourceService,
            ISimpleMessageDialogService messageDialogService, ITelemetry telemetry)
        {
            this.hostContext = hostContext;
            this.tableImportService = tableImportService;
            this.virtualDataSourceService = virtualDataSourceService;
            this.messageDialogService = messageDialogService;
            this.telemetry = telemetry;
        }

        public int Priority { get; } = 25;

        public bool Enabled
        {
            get
            {
                // A missing model handler or database leaves db null, and the detector reports
                // itself disabled.
                var db = hostContext.ModelHandler?.Database;

                return db != null && db.CompatibilityLevel >= 1604 && db.CompatibilityMode == Microsoft.AnalysisServices.CompatibilityMode.PowerBI;
            }
        }

        public bool CanGetSchema(Table table, out string errorMessage)
        {
            errorMessage = null;
            return table.IsDirectLakeTable();
        }

        public async Task<IList<TableInfo>> GetSchemaAsync(IEnumerable<Table> tables, CancellationToken cancellationToken)
        {
            // The data sources and the resolver are fetched once and shared by every table in the
            // batch.
            var virtualDataSources = virtualDataSourceService.GetExistingDataSources();
            var resolver = virtualDataSourceService.GetExternalObjectResolver();
            var result = new List<TableInfo>();

            foreach (var table in tables)
            {
                if (!table.IsDirectLakeTable())
                {
                    result.Add(new TableInfo(table, "This table is not a Direct Lake table", false));
                    continue;
                }

                var dlp = table.Partitions.OfType<EntityPartition>().FirstOrDefault();

                var exprSource = dlp?.ExpressionSource;
                var entityName = dlp.EntityName;
                // Finds the virtual data source whose MObject equals the partition's shared
                // expression.
                var vds = virtualDataSources.FirstOrDefault(vds => vds.MObject == exprSource);

                // A missing expression source, one marked removed, or one with no matching virtual
                // data source each produce a failed entry naming the likely cause.
                if (exprSource == null || exprSource.IsRemoved || vds == null)
                {
                    result.Add(new TableInfo(table, exprSource == null ? $"Expression Source not specified for this Direct Lake table. Please review partition properties." : $"Could not infer the data source based on the M expression on Shared Expression: '{exprSource.Name}'. Please check that the M expression is valid.", false));
                    continue;
                }

                if (string.IsNullOrEmpty(entityName))
                {
                    result.Add(new TableInfo(table, $"Entity Name not specified for this Direct Lake table Please review partition properties.", false));
                    continue;
                }

                // Queues the schema and entity name for lookup; nothing is read until the
                // populator runs.
                resolver.AddExternalObject(vds, table, dlp.SchemaName, entityName);
            }

            var populator = new ExternalObjectPopulator(virtualDataSourceService, tableImportService, messageDialogService, telemetry);
            // Populates every queued object in one awaited call, passing the cancellation token
            // through.
            await populator.PopulateExternalObjectsAsync(resolver, cancellationToken);

            foreach (var eo in resolver.Objects)
            {
                // Resolved tables are appended after all failure entries, so failures come first
                // in the returned list.
                result.Add(eo.ToTableInfo(eo.DestinationTable));
            }

            return result;
        }
    }
}
