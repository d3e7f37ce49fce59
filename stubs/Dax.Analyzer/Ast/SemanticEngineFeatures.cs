// Stands in for the Dax.Analyzer library: the DAX features the target engine supports, which the
// semantic analysis checks against.
namespace Dax.Analyzer.Ast
{
    public class SemanticEngineFeatures
    {
        /// <summary>The engine version as a year (2016, 2019, 2022; 9999 for the latest).</summary>
        public int AsVersion { get; set; } = 9999;
        public bool AllowCalendarRefs { get; set; } = true;
        public bool AllowUDFs { get; set; } = true;
        public bool AllowMultipleColumnPredicates { get; set; } = true;
        public bool AllowDirectionalCrossFilter { get; set; } = true;
        public bool AllowDateLiterals { get; set; } = true;
        public bool AllowCalculateShortcutMeasuresAndAggFunctions { get; set; } = true;
        public bool AllowTableNamedVariables { get; set; } = true;

        public static SemanticEngineFeatures Latest => new SemanticEngineFeatures();
    }
}
