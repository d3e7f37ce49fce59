/*
 * Copies a built abstract model into a tabular model in three passes: tables with their columns,
 * then relationships, then measures. The first pass records each abstract table's tabular table by
 * reference, and its tabular name by abstract name. Relationships find their columns through the
 * first map, and DAX generation uses the second, so the passes must run in this order. Unsupported
 * parts throw nothing: derived fields, non-simple measures, unresolved relationship columns and
 * failed DAX become diagnostics, and everything else is still written.
 */
using WelriTia.SemanticBridge.AbstractModel;
using WelriTia.SemanticBridge.AbstractModel.Model;
using WelriTia.SemanticBridge.AbstractModel.SourceSystems;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.SemanticBridge.Platforms.Tabular.Extensions;
using WelriTia.TOMWrapper;
using TOM = Microsoft.AnalysisServices.Tabular;
using Measure = WelriTia.TOMWrapper.Measure;
using DataType = WelriTia.SemanticBridge.AbstractModel.DataType;

namespace WelriTia.SemanticBridge.Platforms.Tabular;

/// <summary>
/// Writes an abstract model into a tabular model: one table per fact and dimension (its partition
/// reads the table's source), a data column per field, a relationship per join and a measure per
/// simple measure, with the DAX that <see cref="SimpleMeasureExtensions.TryGenerateDax"/> makes.
/// Fields and measures given only as platform expressions have no DAX form; they are reported and
/// left out.
/// </summary>
internal static class TabularModelWriter
{
    public static IReadOnlyList<DiagnosticMessage> Write(Root root, Model model)
    {
        var diagnostics = new List<DiagnosticMessage>();
        // Abstract table name to the name the tabular model gave it (a taken name gets a suffix).
        var tableNameMap = new Dictionary<string, string>();
        // Keyed by reference, so two abstract tables that compare equal still get separate
        // entries; FindColumn reaches it through field.Table.
        var tables = new Dictionary<object, Table>(ReferenceEqualityComparer.Instance);

        // Facts are created before dimensions, so on a name clash the dimension is the one
        // renamed.
        foreach (var table in root.Facts.Cast<IModelTable>().Concat(root.Dimensions))
        {
            var tabularTable = Table.CreateNew(model, table.Name);
            tabularTable.Description = table.Description;
            // If two abstract tables share a name, the later one overwrites this entry.
            tableNameMap[table.Name] = tabularTable.Name;
            tables[table] = tabularTable;
            // A table with no source keeps the partition that CreateNew gave it.
            if (table.Source is { } source) SetPartitionSource(tabularTable.Partitions[0], source);

            foreach (var field in table.Fields.Values)
            {
                var attribute = field as DimensionAttribute;
                // An attribute over a derived field is skipped too, since it has no column to
                // read.
                if (field is DerivedField || attribute?.UnderlyingField is DerivedField)
                {
                    diagnostics.Add(new DiagnosticMessage(DiagnosticSeverity.Warning,
                        $"Field '{field.Name}' is computed by an expression and was not imported.",
                        "DERIVED_FIELD_NOT_IMPORTED", $"Table: {tabularTable.Name}", $"{tabularTable.Name}.{field.Name}"));
                    continue;
                }
                var column = DataColumn.CreateNew(tabularTable, field.Name);
                // An attribute's SourceField takes precedence; other fields read TechnicalName.
                column.SourceColumn = attribute?.SourceField ?? field.TechnicalName;
                column.DataType = ToTabular(field.DataType);
                column.Description = field.Description;
                if (attribute?.IsKey == true) column.IsKey = true;
            }
        }

        foreach (var relationship in root.Relationships)
        {
            // The many side is the tabular "from" side.
            var (from, to) = relationship.Left.Cardinality == Cardinality.One && relationship.Right.Cardinality == Cardinality.Many
                ? (relationship.Right, relationship.Left)
                : (relationship.Left, relationship.Right);
            var fromColumn = FindColumn(tables, from.Field);
            var toColumn = FindColumn(tables, to.Field);
            // A column is missing when its field was skipped as derived, has no table, belongs to
            // a table not written here, or has no column of its name.
            if (fromColumn == null || toColumn == null)
            {
                diagnostics.Add(new DiagnosticMessage(DiagnosticSeverity.Error,
                    $"A column of the relationship '{from.Field.Name}' to '{to.Field.Name}' is not in the model.", "RELATIONSHIP_COLUMN_NOT_FOUND", null, null));
                continue;
            }
            var tabularRelationship = SingleColumnRelationship.CreateNew(model, fromColumn, toColumn);
            tabularRelationship.FromCardinality = ToTabular(from.Cardinality);
            tabularRelationship.ToCardinality = ToTabular(to.Cardinality);
            // Any direction other than Both becomes single-direction filtering.
            tabularRelationship.CrossFilteringBehavior = relationship.FilterDirection == FilterDirection.Both
                ? TOM.CrossFilteringBehavior.BothDirections
                : TOM.CrossFilteringBehavior.OneDirection;
        }

        foreach (var fact in root.Facts)
        {
            // Every fact got a table in the first pass.
            var factTable = tables[fact];
            foreach (var measure in fact.Measures)
            {
                if (measure is not SimpleMeasure simple)
                {
                    diagnostics.Add(new DiagnosticMessage(DiagnosticSeverity.Warning,
                        $"Measure '{measure.Name}' is a {root.Platform} expression with no DAX form and was not imported.",
                        "CALCULATED_MEASURE_NOT_IMPORTED", $"Measure: {measure.Name}", $"{factTable.Name}.{measure.Name}"));
                    continue;
                }
                // On failure this returns a diagnostic and no measure is made; on success it
                // returns null and dax holds the expression, using the tabular table names from
                // the map.
                var error = simple.TryGenerateDax(model, tableNameMap, out var dax);
                if (error != null)
                {
                    diagnostics.Add(error);
                    continue;
                }
                var tabularMeasure = Measure.CreateNew(factTable, measure.Name, dax);
                tabularMeasure.Description = measure.Description;
                // A null or empty Format leaves the measure's default format string.
                if (!string.IsNullOrEmpty(measure.Format)) tabularMeasure.FormatString = measure.Format;
            }
        }

        return diagnostics;
    }

    private static Column? FindColumn(Dictionary<object, Table> tables, IField field) =>
        field.Table is { } table && tables.TryGetValue(table, out var tabularTable) && tabularTable.Columns.Contains(field.Name)
            ? tabularTable.Columns[field.Name]
            : null;

    /// <summary>
    /// A Power Query partition reads the source through the Databricks connector; a query partition
    /// gets the SQL that reads it.
    /// </summary>
    private static void SetPartitionSource(Partition partition, ISource source)
    {
        // A source from another system leaves the host and path null, which MText writes as empty
        // M strings.
        var system = source.SourceSystem as DatabricksSourceSystem;
        if (partition.SourceType == TOM.PartitionSourceType.M)
        {
            var connector = $"Databricks.Catalogs({MText(system?.ServerHostname)}, {MText(system?.HttpPath)}, [Catalog=null, Database=null, EnableAutomaticProxyDiscovery=null])";
            // A query with no catalog named runs on the connection itself.
            var database = string.IsNullOrEmpty(source.Database) ? "Source" : $"Source{{[Name={MText(source.Database)},Kind=\"Database\"]}}[Data]";
            // Table sources navigate from Database to Schema to Table. Query sources hand their
            // SQL to Value.NativeQuery on the database step. Any other source kind keeps the
            // existing expression.
            partition.Expression = source switch
            {
                QueryableSource s => $"let\n    Source = {connector},\n    Database = {database},\n    Schema = Database{{[Name={MText(s.Schema)},Kind=\"Schema\"]}}[Data],\n    Data = Schema{{[Name={MText(s.ObjectName)},Kind=\"Table\"]}}[Data]\nin\n    Data",
                QuerySource s => $"let\n    Source = {connector},\n    Data = Value.NativeQuery({database}, {MText(s.Query)}, null, [EnableFolding=true])\nin\n    Data",
                _ => partition.Expression,
            };
        }
        else
        {
            // Other partitions get SQL: a three-part backquoted name, or the query text unchanged.
            partition.Expression = source switch
            {
                QueryableSource s => $"SELECT * FROM {SqlName(s.Database)}.{SqlName(s.Schema)}.{SqlName(s.ObjectName)}",
                QuerySource s => s.Query,
                _ => partition.Expression,
            };
        }
    }

    /// <summary>
    /// M string literal with embedded quotes doubled: a"b becomes "a""b", and null becomes "".
    /// </summary>
    private static string MText(string? text) => "\"" + (text ?? "").Replace("\"", "\"\"") + "\"";

    /// <summary>
    /// Backquoted SQL identifier with embedded backquotes doubled: my`t becomes `my``t`. A null
    /// part becomes ``, so the name keeps three parts.
    /// </summary>
    private static string SqlName(string? name) => "`" + (name ?? "").Replace("`", "``") + "`";

    /// <summary>
    /// Any DataType other than Integer and Decimal is written as String.
    /// </summary>
    private static TOM.DataType ToTabular(DataType dataType) => dataType switch
    {
        DataType.Integer => TOM.DataType.Int64,
        DataType.Decimal => TOM.DataType.Decimal,
        _ => TOM.DataType.String,
    };

    /// <summary>
    /// Anything other than One maps to Many.
    /// </summary>
    private static TOM.RelationshipEndCardinality ToTabular(Cardinality cardinality) =>
        cardinality == Cardinality.One ? TOM.RelationshipEndCardinality.One : TOM.RelationshipEndCardinality.Many;
}
