using System.Linq;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The diagram and pivot grid documents: new documents on the open model, the Diagram menu on the
        /// current diagram (tables, layout, the selected relationships) and the pivot grid's refresh and clear.
        /// </summary>
        private void LinkDiagramCommands()
        {
            // New documents are created on the model open at click time; the CanCreate checks keep
            // these disabled otherwise.
            UILinker.Link(FileNewDiagram, () => viewService.New<DiagramView>(WorkDocumentType.Diagram.GetCaption()), viewService.CanCreateDiagram);
            UILinker.Link(FileNewPivotGrid, () => viewService.New<PivotGridView>(WorkDocumentType.PivotGrid.GetCaption()), viewService.CanCreatePivotGrid);

            // Re-read on every call, so each command acts on the document active when it runs; it
            // is null when that document is not a diagram, hence the ?. and == true in the enabled
            // checks.
            DiagramView Diagram() => viewService.CurrentDocument as DiagramView;
            UILinker.Link(DiagramAddTables, () => Diagram().AddTables(), () => Diagram()?.CanAddTables() == true);
            UILinker.Link(DiagramAddRelatedTables, () => Diagram().AddTables(Diagram().RelatedTables), () => Diagram()?.RelatedTables.Any() == true);
            UILinker.Link(DiagramAddFilterTables, () => Diagram().AddTables(Diagram().FilterTables), () => Diagram()?.FilterTables.Any() == true);
            UILinker.Link(DiagramRemove, () => Diagram().Remove(), () => Diagram()?.CanRemove() == true);
            UILinker.Link(DiagramAutoArrange, () => Diagram().Diagram.ArrangeDiagram(), () => Diagram()?.Diagram.TableItems.Any() == true);
            UILinker.Link(DiagramFitToPage, () => Diagram().Diagram.FitToDrawing(), () => Diagram()?.Diagram.TableItems.Any() == true);
            // Enabled when at least one selected relationship is inactive; with a mixed selection
            // both Activate and Deactivate are enabled.
            UILinker.Link(DiagramActivateRelationship, () => Diagram().SetRelationshipsActive(true), () => Diagram()?.SelectedRelationships.Any(r => !r.IsActive) == true);
            UILinker.Link(DiagramDeactivateRelationship, () => Diagram().SetRelationshipsActive(false), () => Diagram()?.SelectedRelationships.Any(r => r.IsActive) == true);
            UILinker.Link(DiagramInvertRelationship, () => Diagram().InvertRelationships(), () => Diagram()?.SelectedRelationships.Any() == true);
            UILinker.Link(DiagramDeleteRelationship, () => Diagram().DeleteRelationships(), () => Diagram()?.SelectedRelationships.Any() == true);

            PivotGridView Pivot() => viewService.CurrentDocument as PivotGridView;
            UILinker.Link(pivotGridRefresh, () => Pivot().RefreshData(), () => Pivot() != null);
            UILinker.Link(pivotGridClear, () => Pivot().Clear(), () => Pivot()?.HasVisibleFields() == true);

            // Every enabled check reads the current document, so switching documents must
            // re-evaluate them.
            viewService.CurrentDocumentChanged += (s, e) => UILinker.Invalidate();
            viewService.ViewCreated += (s, e) =>
            {
                // The relationship commands depend on the diagram's selection, so each diagram
                // view hooks its own SelectionChanged as it is created.
                if (e.View is DiagramView diagram) diagram.Diagram.SelectionChanged += (_, _) => UILinker.Invalidate();
            };
        }
    }
}
