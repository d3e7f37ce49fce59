using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Carries an expression change on to what depends on it: the dependency analysis is
    /// recomputed so the objects referring to the changed one are analysed again.
    /// </summary>
    internal sealed class SemanticAnalysisCascader
    {
        private readonly TabularModelHandler handler;
        internal SemanticAnalysisCascader(TabularModelHandler handler) { this.handler = handler; }

        public void CascadeExpressionChange(IDaxDependantObject obj) => handler.DaxDependencies.Invalidate();
    }

    /// <summary>Which new calculated columns are evaluated in the user's context.</summary>
    internal static class UserContextColumnRules
    {
        /// <summary>A column of a table whose data is queried at run time (DirectQuery) has no stored rows to evaluate on.</summary>
        public static bool RequiresUserContext(TOM.Table table) =>
            table.Partitions.Count > 0 && table.Partitions.All(p => (p.Mode == TOM.ModeType.Default ? p.Model?.DefaultMode : p.Mode) == TOM.ModeType.DirectQuery);
    }
}
