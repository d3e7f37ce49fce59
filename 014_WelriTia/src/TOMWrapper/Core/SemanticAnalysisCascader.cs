using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Carries an expression change on to what depends on it: the model's analyses are marked out
    /// of date so the objects referring to the changed one are analysed again; a function's new
    /// name is written into the expressions that call it.
    /// </summary>
    internal sealed class SemanticAnalysisCascader
    {
        private readonly TabularModelHandler handler;
        internal SemanticAnalysisCascader(TabularModelHandler handler) { this.handler = handler; }

        public void CascadeExpressionChange(IDaxDependantObject obj) => handler.InvalidateSemantics();
        public void CascadeCalculatedColumnExpressionChange(CalculatedColumn column) => handler.InvalidateSemantics();
        public void CascadeUdfExpressionChange(Function function) => handler.InvalidateSemantics();

        /// <summary>With automatic fixup, the calls of the renamed function take its new name (analyses from before the rename).</summary>
        public void CascadeUdfNameChange(Function function, string newName)
        {
            if (handler.CascadesChanges && !handler.UndoManager.UndoInProgress)
                handler.SemanticAnalyzer?.Fixup(function.MetadataObject, newName, (ro, dax) => Utils.DaxDependencyHelper.SetDax(ro, handler, dax));
            handler.InvalidateSemantics();
        }
    }

    /// <summary>Which new calculated columns are evaluated in the user's context.</summary>
    internal static class UserContextColumnRules
    {
        /// <summary>A column of a table whose data is queried at run time (DirectQuery) has no stored rows to evaluate on.</summary>
        public static bool RequiresUserContext(TOM.Table table) =>
            table.Partitions.Count > 0 && table.Partitions.All(p => (p.Mode == TOM.ModeType.Default ? p.Model?.DefaultMode : p.Mode) == TOM.ModeType.DirectQuery);
    }
}
