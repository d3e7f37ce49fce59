using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Ast;
using SydeLor;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using Measure = WelriTia.TOMWrapper.Measure;

namespace WelriTia.UI.Controls
{
    /// <summary>What applying a query's measure definitions would do: nothing, create measures, update them, or both.</summary>
    [System.Flags]
    internal enum ApplyKind
    {
        None = 0,
        Create = 1,
        Update = 2,
        CreateAndUpdate = Create | Update
    }

    /// <summary>The kind of an apply and its menu caption (for the whole query or for the selection).</summary>
    internal readonly record struct ApplyDetails(ApplyKind Enabled)
    {
        public string GetName(bool selection) => (Enabled, selection) switch
        {
            (ApplyKind.Create, false) => Strings.ApplyCreate,
            (ApplyKind.Update, false) => Strings.ApplyUpdate,
            (ApplyKind.CreateAndUpdate, false) => Strings.ApplyCreateAndUpdate,
            (ApplyKind.Create, true) => Strings.ApplySelectionCreate,
            (ApplyKind.Update, true) => Strings.ApplySelectionUpdate,
            (ApplyKind.CreateAndUpdate, true) => Strings.ApplySelectionCreateAndUpdate,
            (_, false) => Strings.ApplyCaption,
            _ => Strings.ApplySelectionCaption
        };
    }

    /// <summary>
    /// Applies the MEASURE definitions of a DAX query's DEFINE section to the model (all of them, or those
    /// the selection touches): a measure of the model whose expression differs is updated, one the model
    /// lacks is created in its table. All of one apply is one undo step.
    /// </summary>
    internal class DaxApplier(Daxscilla editor)
    {
        private static IModelManagerService Models => Program.DI<IModelManagerService>();

        private IEnumerable<(MeasureDeclarationNode Node, string Expression, Measure Existing)> Definitions(bool selectionOnly)
        {
            var handler = Models.ModelHandler;
            if (handler == null || editor.GetSemanticAnalysis(editor.Dax)?.SemanticTree is not QueryNode query) yield break;
            var dax = editor.Dax;
            foreach (var node in query.MeasureDeclarations)
            {
                if (node.MeasureExpression == null || node.TableName == null || !handler.Model.Tables.Contains(node.TableName)) continue;
                if (selectionOnly && !editor.Selections.Any(s => s.End > s.Start && s.Start <= node.ToChar && s.End > node.FromChar)) continue;
                var expression = dax.Substring(node.MeasureExpression.FromChar, node.MeasureExpression.Length).Trim();
                var existing = handler.Model.AllMeasures.FirstOrDefault(m => string.Equals(m.Name, node.MeasureName, System.StringComparison.OrdinalIgnoreCase));
                if (existing != null && existing.Expression == expression) continue;
                yield return (node, expression, existing);
            }
        }

        private ApplyDetails Details(bool selectionOnly) => new(Definitions(selectionOnly)
            .Aggregate(ApplyKind.None, (kind, d) => kind | (d.Existing == null ? ApplyKind.Create : ApplyKind.Update)));

        public ApplyDetails GetApplyDetails() => Details(false);

        public ApplyDetails GetApplySelectionDetails() => Details(true);

        public void Apply() => Apply(false);

        public void ApplySelection() => Apply(true);

        private void Apply(bool selectionOnly)
        {
            var definitions = Definitions(selectionOnly).ToList();
            if (definitions.Count == 0) return;
            var handler = Models.ModelHandler;
            handler.UndoManager.BeginBatch(Strings.ApplyCaption);
            foreach (var (node, expression, existing) in definitions)
            {
                if (existing != null) existing.Expression = expression;
                else Measure.CreateNew(handler.Model.Tables[node.TableName], node.MeasureName, expression);
            }
            handler.UndoManager.EndBatch();
        }
    }
}
