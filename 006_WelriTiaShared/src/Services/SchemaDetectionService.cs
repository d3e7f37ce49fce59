/*
 * Finds schema drift for tables whose partitions are M, policy-range, query or Direct Lake
 * sourced. Each table is handed to the first enabled detector, in priority order, that accepts it,
 * and each detector then reads the schemas of its whole group in one call. Tables that no detector
 * accepts end up as error entries. Every outcome, success or error, is wrapped in a
 * TableSchemaDrift.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WelriTia.Shared;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services;

internal class SchemaDetectionService : ISchemaDetectionService
{
    private readonly IPreferencesProvider preferences;
    private readonly ISchemaDetector[] schemaDetectors;
    private readonly ITelemetry telemetry;

    public bool AllowAutomaticPowerqueryDetection { get; set; } = true;

    public SchemaDetectionService(IEnumerable<ISchemaDetector> schemaDetectors, IPreferencesProvider preferences, ITelemetry telemetry)
    {
        this.schemaDetectors = schemaDetectors.ToArray();
        this.preferences = preferences;
        this.telemetry = telemetry;
    }

    public ISchemaDetector GetPrimarySchemaDetector(bool directLake)
    {
        // With Direct Lake, this returns null when no DirectLakeSchemaDetector was injected;
        // otherwise First throws if the detector list is empty.
        if (directLake) return schemaDetectors.OfType<DirectLakeSchemaDetector>().FirstOrDefault();

        // Note: Assumes that there is exactly one ISchemaDetector implementation associated with the active provider!
        return schemaDetectors.OrderBy(sd => sd.Priority).First();
    }

    public bool CanDetectSchema(IEnumerable<Table> tables)
        => tables.Any(t => t.SourceType is PartitionSourceType.M or PartitionSourceType.PolicyRange or PartitionSourceType.Query || TOMWrapper.TableExtension.IsDirectLakeTable(t));

    public async Task<IList<TableSchemaDrift>> DetectSchemaDriftAsync(IEnumerable<Table> tables, CancellationToken cancellationToken, SchemaMatchMode matchMode = SchemaMatchMode.Fuzzy, bool reportDuplicateSourceColumns = false)
    {
        // Let the AutomaticPowerQuerySchemaDetector's priority follow the user's setting
        var mcSchemaDetector = schemaDetectors.OfType<AutomaticPowerQuerySchemaDetector>().FirstOrDefault();
        // This must run before the ordering below, so that the user's setting decides whether this
        // detector (priority 0) comes ahead of others or behind them (priority 100).
        if (mcSchemaDetector is not null) mcSchemaDetector.Priority = preferences.Current.PrioritizeAnalysisServicesSchemaDetector ? 0 : 100;

        var results = new List<TableInfo>();
        // The key selector has a side effect: it adds an error TableInfo to results for each table
        // without a detector. GroupBy evaluates every key before yielding its first group, so
        // those error entries land in results ahead of any detected schema.
        foreach (var group in tables.Where(t => t.IsQueryTable() || t.IsDirectLakeTable()).GroupBy(t => SelectSchemaDetector(t, schemaDetectors.OrderBy(sd => sd.Priority), results)))
        {
            // Tables with no usable detector form the null group; their errors are already
            // recorded, so they are skipped.
            if (group.Key is null) continue;
            telemetry.TrackEvent("SchemaDetectionService:DetectSchemaDriftAsync", new Dictionary<string, string> { { "Detector", group.Key.GetType().Name } });
            results.AddRange(await group.Key.GetSchemaAsync(group, cancellationToken));
        }

        // Error entries come through here too, so each matched table gets exactly one drift
        // result.
        return results.Select(t => new TableSchemaDrift(t, matchMode, reportDuplicateSourceColumns)).ToList();
    }

    private ISchemaDetector SelectSchemaDetector(Table table, IEnumerable<ISchemaDetector> availableDetectors, List<TableInfo> errorOutput)
    {
        if (TrySelectSchemaDetector(table, availableDetectors, out var detector, out var firstError)) return detector;

        errorOutput.Add(new TableInfo(table, firstError));
        return null;
    }

    /// <summary>
    /// Among the candidate detectors (already ordered by priority), pick the
    /// first that is <see cref="ISchemaDetector.Enabled"/> and can read the table. Returns true when one was found;
    /// otherwise false, and <paramref name="firstError"/> carries the first error reason so
    /// the caller can record the table as unsupported.
    /// </summary>
    internal static bool TrySelectSchemaDetector(Table table, IEnumerable<ISchemaDetector> availableDetectors, out ISchemaDetector detector, out string firstError)
    {
        firstError = null;
        foreach (var detectorCandidate in availableDetectors)
        {
            // Disabled detectors are skipped silently and add no error text.
            if (!detectorCandidate.Enabled) continue;
            if (detectorCandidate.CanGetSchema(table, out var errorMsg))
            {
                detector = detectorCandidate;
                return true;
            }
            else if (!string.IsNullOrEmpty(errorMsg) && firstError is null) firstError = errorMsg;
        }

        detector = null;
        return false;
    }
}
