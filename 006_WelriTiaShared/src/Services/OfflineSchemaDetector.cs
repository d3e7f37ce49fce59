using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Threading.Tasks;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using M.Analyzer;
using System.Collections.Immutable;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Schema detector that works out table layouts by parsing each table's M expression or native
    /// query, without querying the live model.
    /// </summary>
    internal class OfflineSchemaDetector : ISchemaDetector
    {
        private readonly ISimpleMessageDialogService messageDialogService;
        private readonly ITableImportService tableImportService;
        private readonly ITelemetry telemetry;
        private readonly IVirtualDataSourceService virtualDataSourceService;

        public OfflineSchemaDetector(
            ITableImportService tableImportService,
            IVirtualDataSourceService virtualDataSourceService,
            ISimpleMessageDialogService messageDialogService,
            ITelemetry telemetry)
        {
            this.tableImportService = tableImportService;
            this.virtualDataSourceService = virtualDataSourceService;
            this.messageDialogService = messageDialogService;
            this.telemetry = telemetry;
        }

        public int Priority => 20;
        public bool Enabled => true; // Always enabled, since this is an offline analysis with no dependencies

        public bool CanGetSchema(Table table, out string errorMessage)
        {
            errorMessage = null;

            switch (table.SourceType)
            {
                case PartitionSourceType.None:
                case PartitionSourceType.M:
                case PartitionSourceType.PolicyRange:
                    // With a refresh policy the table-level SourceExpression is checked. Otherwise
                    // only the first partition is looked at, and any later partitions are ignored.
                    var sourceExpression = table.EnableRefreshPolicy ?
                        table.SourceExpression :
                        table.Partitions.FirstOrDefault()?.Expression;

                    if (string.IsNullOrEmpty(sourceExpression))
                    {
                        errorMessage = table.EnableRefreshPolicy ?
                            "M expression not specified in the SourceExpression property." :
                            "M expression not specified on the first partition of the table.";

                        return false;
                    }

                    var extResolver = new ExternalQueryResolver(table.Model, tableImportService);
                    // No database-object callback is passed here, so this call only tests whether
                    // the expression can be parsed and is supported. Source objects are not
                    // gathered.
                    var analysis = MAnalyzer.ParseExpression(sourceExpression, null, extResolver.Resolve);
                    if (analysis.Unsupported)
                    {
                        errorMessage = analysis.Errors.First().Message;
                        return false;
                    }

                    if (extResolver.HasUnsupportedExpressions)
                    {
                        errorMessage = extResolver.GetUnsupportedErrorMessage();
                        return false;
                    }

                    return true;
                case PartitionSourceType.Query:
                    if (string.IsNullOrWhiteSpace(table.Partitions.FirstOrDefault()?.Query))
                    {
                        errorMessage = "Query not specified on the first partition of the table.";
                        return false;
                    }

                    return true;

                default:
                    return false;
            }
        }

        public async Task<IList<TableInfo>> GetSchemaAsync(IEnumerable<Table> tables, System.Threading.CancellationToken cancellationToken)
        {
            tables = tables.ToList(); // Resolve IEnumerable<T> to List<T> (avoids multiple enumerations)
            List<TableInfo> result = new List<TableInfo>();

            // The input must hold at least one table, since First throws on an empty sequence.
            // This resolver is built from the first table's model and then used for every table.
            ExternalQueryResolver extResolver = new ExternalQueryResolver(tables.First().Model, tableImportService);

            // Capture all objects that must be resolved at once:
            ExternalObjectResolver resolver = virtualDataSourceService.GetExternalObjectResolver();

            // Query group:
            var tablesWithInlineQueries = tables.Where(t => t.Partitions.Count > 0 && t.Partitions[0].SourceType == PartitionSourceType.Query && t.Partitions[0].DataSource != null).ToImmutableList();

            // MPartition group:
            var tablesWithMQueries = tables.Where(t => t.Partitions.Count > 0 && t.Partitions[0] is MPartition || t.EnableRefreshPolicy).ToImmutableList();

            // Other group (the leftover)
            var tablesWithNoQuery = tables.Except(tablesWithInlineQueries).Except(tablesWithMQueries).ToImmutableList();

            // STAGE 1: Process tables with MPartition partitions, to compute all external objects that need to be resolved:
            // ------------------------------------------------------------------------------------------------------------
            foreach (var table in tablesWithMQueries)
            {
                // Use the expression of the first partition if it is an M partition, otherwise the table's source expression:
                var m = table.Partitions.FirstOrDefault() as MPartition;
                // The first partition's M expression wins over SourceExpression. The ?? only falls
                // back on null, so an empty partition expression is kept and the table is skipped
                // below.
                var sourceExpression = m?.Expression ?? table.SourceExpression;

                if (!string.IsNullOrEmpty(sourceExpression))
                {
                    // Set before each parse, since the request callback runs during
                    // ParseExpression for this table.
                    resolver.CurrentTable = table;
                    // Parse the expression, calling back to resolver.DatabaseObjectRequest as needed when encountering source references
                    // We call this only to gather all external objects we need to resolve. Analysis with full resolution will be carried out below
                    MAnalyzer.ParseExpression(sourceExpression, resolver.DatabaseObjectRequest, extResolver.Resolve);
                }
            }

            // STAGE 2: Process tables with inline queries, to compute all external objects that need to be resolved:
            // ------------------------------------------------------------------------------------------------------------
            foreach (var tblGrp in tablesWithInlineQueries.GroupBy(t => t.Partitions[0].DataSource))
            {
                // Import settings are fetched once per data source and shared by every inline
                // query on it.
                var mSettings = virtualDataSourceService.GetTableImportSettings(tblGrp.Key);
                foreach (var par in tblGrp.Select(t => t.Partitions[0]))
                    resolver.Objects.Add(new ExternalQuery(mSettings, par.Table, null, par.Query));
            }

            // Now resolve all the captured external objects:
            var populator = new ExternalObjectPopulator(
                virtualDataSourceService,
                 tableImportService,
                 messageDialogService,
                 telemetry);

            // This must finish before stage 3, which resolves against the objects populated here.
            await populator.PopulateExternalObjectsAsync(resolver, cancellationToken);

            // With no captured objects, every table goes on to the full analysis below.
            if (resolver.Objects.Count > 0)
            {
                // If resolver captured only blocking error messages, we won't continue, and simply populate with Columns = null, to prevent
                // trying to compare tables as this will conflict with the blocking error message.
                if (resolver.Objects.All(SchemaDetectionHelper.BlocksComparison))
                {
                    // The result holds one entry per captured object, not per table. Tables that
                    // requested nothing get no entry at all.
                    foreach (var obj in resolver.Objects)
                        result.Add(new TableInfo(obj.DestinationTable, obj.ErrorMessage, obj.ErrorHandled));

                    return result;
                }
            }

            // STAGE 3: Apply all discovered DatabaseOrSource to all remaining tables with MExpressions, and assemble the table schema:
            // ------------------------------------------------------------------------------------------------------------
            foreach (var table in tablesWithMQueries)
            {
                var m = table.Partitions.FirstOrDefault() as MPartition;
                var sourceExpression = m?.Expression ?? table.SourceExpression;

                if (!string.IsNullOrEmpty(sourceExpression))
                {
                    // Reset any cached unsupported expressions etc. in the M resolver:
                    extResolver.Reset();

                    // Analyze the source expression, this time with full resolution of external objects:
                    var analysis = MAnalyzer.ParseExpression(sourceExpression, resolver.DatabaseObjectResolve, extResolver.Resolve);

                    // The order decides which error is reported: an unsupported expression first,
                    // then unsupported external references, then the first analysis error. The
                    // first two are never marked as handled.
                    if (analysis.Unsupported)
                    {
                        result.Add(new TableInfo(table, $"WelriTia is unable to infer the table schema from the Power Query expression on " +
                            $"the table partition. The expression is too complex.", false));
                    }
                    else if (extResolver.HasUnsupportedExpressions)
                    {
                        result.Add(new TableInfo(table, extResolver.GetUnsupportedErrorMessage(), false));
                    }
                    else if (analysis.Errors.Count > 0)
                    {
                        result.Add(new TableInfo(table, analysis.Errors[0].Message, analysis.Errors[0].ErrorHandled));
                    }
                    else if (analysis.Result is MTableResult tbl)
                    {
                        // The second ColumnInfo argument is always null here. Only the name and
                        // the mapped type come from the analysis.
                        result.Add(new TableInfo(table, tbl.Columns.Select(c => new ColumnInfo(c.Name, null, SchemaDetectionHelper.TomTypeFromMType(c.Type))).ToList()));
                    }
                    else
                    {
                        // Even though an expression was specified, it didn't result in a table:
                        result.Add(new TableInfo(table, $"WelriTia could not determine the table schema from the Power Query expression.", true));
                    }
                }
                else
                {
                    // There is no expression on this table, so even though it actually refers to sources, we cannot determine the table schema:
                    result.Add(new TableInfo(table, table.EnableRefreshPolicy ?
                            $"This table does not have a valid M expression in its SourceExpression property." :
                            $"This table does not have a valid M expression in its first partition.", true));
                }
            }

            foreach (var table in tablesWithInlineQueries)
            {
                // Matching is by query text alone. Tables whose first partitions share identical
                // text all get the first captured ExternalQuery with that text.
                var eq = resolver.Objects.OfType<ExternalQuery>().FirstOrDefault(eq => eq.Query == table.Partitions[0].Query);
                // A table with no matching ExternalQuery is left out of the result.
                if (eq is not null)
                {
                    result.Add(SchemaDetectionHelper.ToTableInfo(eq, table));
                }
            }

            foreach (var table in tablesWithNoQuery)
            {
                // Calculated and calculation group tables are left out silently. Any other table
                // without a query gets a handled error.
                if (!(table is CalculationGroupTable || table is CalculatedTable))
                {
                    result.Add(new TableInfo(table, "Cannot update table schema for this type of table.", true));
                }
            }

            return result;
        }
    }
}
