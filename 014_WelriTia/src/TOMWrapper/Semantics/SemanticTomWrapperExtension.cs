/*
 * Returns semantic analysis results for model objects by passing each object's underlying
 * MetadataObject to the SemanticAnalyzer reached through its Handler. Each method is a single
 * delegating call that keeps no state. Objects that hold several expressions pick one through a
 * selector argument. The detail-rows variants call AnalyzeDetailRows instead of Analyze.
 */
using System.Collections.Concurrent;
using System.Linq;
using Dax.Analyzer;

namespace WelriTia.TOMWrapper.Semantics;

internal static class SemanticTomWrapperExtension
{
    public static SemanticAnalysis GetSemantics(this Measure measure) => measure.Handler.SemanticAnalyzer.Analyze(measure.MetadataObject);

    /// <summary>
    /// Analyzes the source of the table's first partition; First throws if there are no partitions,
    /// and the as-cast passes null when that source is not a CalculatedPartitionSource.
    /// </summary>
    public static SemanticAnalysis GetSemantics(this CalculatedTable calculatedTable) => 
        calculatedTable.Handler.SemanticAnalyzer.Analyze(calculatedTable.MetadataObject.Partitions.First().Source as Microsoft.AnalysisServices.Tabular.CalculatedPartitionSource);

    public static SemanticAnalysis GetSemantics(this CalculatedColumn calculatedColumn) => 
        calculatedColumn.Handler.SemanticAnalyzer.Analyze(calculatedColumn.MetadataObject);

    public static SemanticAnalysis GetSemantics(this TablePermission tablePermission) =>
        tablePermission.Handler.SemanticAnalyzer.Analyze(tablePermission.MetadataObject);

    /// <summary>
    /// ToKpiProperty maps the wrapper's property onto the analyzer's KPI selector, so the caller
    /// chooses which KPI expression is analyzed.
    /// </summary>
    public static SemanticAnalysis GetSemantics(this KPI kpi, ExpressionProperty property) =>
        kpi.Handler.SemanticAnalyzer.Analyze(kpi.MetadataObject, property.ToKpiProperty());

    public static SemanticAnalysis GetSemantics(this CalculationItem calcItem) =>
        calcItem.Handler.SemanticAnalyzer.Analyze(calcItem.MetadataObject, CalcItemExpression.CalculationExpression);

    /// <summary>
    /// Analyzes the same calculation item as GetSemantics, but selects its format string expression
    /// instead.
    /// </summary>
    public static SemanticAnalysis GetFormatStringSemantics(this CalculationItem calcItem) =>
        calcItem.Handler.SemanticAnalyzer.Analyze(calcItem.MetadataObject, CalcItemExpression.FormatStringExpression);

    public static SemanticAnalysis GetDetailRowsSemantics(this Measure measure) => measure.Handler.SemanticAnalyzer.AnalyzeDetailRows(measure.MetadataObject);
    public static SemanticAnalysis GetDetailRowsSemantics(this Table table) => table.Handler.SemanticAnalyzer.AnalyzeDetailRows(table.MetadataObject);
}
