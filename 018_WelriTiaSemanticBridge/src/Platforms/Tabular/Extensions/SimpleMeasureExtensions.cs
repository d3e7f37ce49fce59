/*
 * Turns a simple measure into a DAX aggregation over one column of a tabular model, or returns an
 * error diagnostic saying why it cannot. TryGenerateDax resolves the table through the name map,
 * then the column, then the aggregation function, and stops at the first failure. On success it
 * returns null and sets the out expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WelriTia.SemanticBridge.Orchestration;
using WelriTia.TOMWrapper;

namespace WelriTia.SemanticBridge.Platforms.Tabular.Extensions;

public static class SimpleMeasureExtensions
{
    public static DiagnosticMessage? TryGenerateDax(
        this AbstractModel.SimpleMeasure measure,
        Model model,
        Dictionary<string, string> tableNameMap,
        out string? daxExpression)
    {
        daxExpression = null;
        // A table name with no entry in the map is used unchanged as the model table name.
        var targetTableName = tableNameMap.GetValueOrDefault(measure.TableName) ?? measure.TableName;
        var table = model.Tables.Contains(targetTableName) ? model.Tables[targetTableName] : null;
        if (table == null) {
            daxExpression = null;
            return new DiagnosticMessage(
                DiagnosticSeverity.Error,
                string.Format(Strings.SimpleMeasureExtensions_TryGenerateDax_The_table_referenced_by_measure_does_not_exist_in_the_model, measure.TableName, measure.Name),
                "MEASURE_TABLE_NOT_FOUND",
                null,
                null
            );
        }

        // Matches the model column name first, then falls back to a data column whose source
        // column equals the field name.
        var column = table.Columns.Contains(measure.FieldName) ? table.Columns[measure.FieldName]
             : table.DataColumns.FirstOrDefault(c => c.SourceColumn == measure.FieldName);
        if (column == null) {
            return new DiagnosticMessage(
                DiagnosticSeverity.Error,
                string.Format(Strings.SimpleMeasureExtensions_TryGenerateDax_SimpleMeasure___0___references_column___1___which_does_not_exist_in_table___2___, measure.Name, measure.FieldName, table.Name),
                "MEASURE_COLUMN_NOT_FOUND",
                $"Measure: {measure.Name}, Table: {table.Name}",
                $"{table.Name}.{measure.Name}"
            );
        }

        // Null here means the aggregation type has no DAX mapping.
        var daxFunction = measure.AggregationType.MapToDaxFunction();
        if (daxFunction == null) {
            return new DiagnosticMessage(
                DiagnosticSeverity.Error,
                string.Format(Strings.SimpleMeasureExtensions_TryGenerateDax_AggregationType___0___is_not_supported_for_DAX_generation_, measure.AggregationType),
                "UNSUPPORTED_AGGREGATION_TYPE",
                $"Measure: {measure.Name}",
                $"{table.Name}.{measure.Name}"
            );
        }

        // Example: a Sum measure gives SUM followed by the column's DaxObjectFullName in
        // parentheses.
        daxExpression = $"{daxFunction}({column.DaxObjectFullName})";

        return null;
    }

    /// <summary>
    /// Enum values without a case fall through to null, which TryGenerateDax reports as
    /// unsupported.
    /// </summary>
    static string? MapToDaxFunction(this AbstractModel.AggregationType aggregationType) => aggregationType switch
    {
        AbstractModel.AggregationType.Sum => "SUM",
        AbstractModel.AggregationType.Average => "AVERAGE",
        AbstractModel.AggregationType.Count => "COUNT",
        AbstractModel.AggregationType.DistinctCount => "DISTINCTCOUNT",
        AbstractModel.AggregationType.Min => "MIN",
        AbstractModel.AggregationType.Max => "MAX",
        _ => null
    };
}
