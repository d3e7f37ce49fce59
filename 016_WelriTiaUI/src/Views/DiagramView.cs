using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Files.Serializers;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views.Diagram;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The model diagram document: tables of the open model as boxes and their relationships as
    /// connectors. Dropping a dragged column on a column of another table creates a relationship in
    /// the model, as one undo step. The document's content (a .te3diag file) is the diagram as
    /// DiagramSerializer writes it; model changes reach the diagram when an update completes.
    /// </summary>
    internal class DiagramView : BaseUIView, WelriTia.Shared.Services.Documents.IWorkDocumentView
    {
        private readonly IModelManagerService modelManager;
        private readonly IMessageDialogService messageDialogService;
        private string savePoint;

        public DiagramView()
        {
            Diagram = new DataModelDiagramControl { Dock = DockStyle.Fill };
            Controls.Add(Diagram);
            if (Program.DesignMode) return;
            modelManager = Program.DI<IModelManagerService>();
            messageDialogService = Program.DI<IMessageDialogService>();
            Diagram.CustomDrawItem += (s, e) => (e.Item as TableDiagramItem)?.Draw(e);
            Diagram.CreateRelationshipDrag += (s, e) => CreateRelationship(e.FromColumn, e.ToColumn);
            Diagram.TablesAdded += (s, e) => DirtyChanged?.Invoke(this, EventArgs.Empty);
            Diagram.ConnectorsRerouted += (s, e) => DirtyChanged?.Invoke(this, EventArgs.Empty);
            savePoint = Content;
        }

        public DataModelDiagramControl Diagram { get; }

        internal override void RegisterView() => modelManager.UpdateComplete += ModelManager_UpdateComplete;

        internal override void UnregisterView() => modelManager.UpdateComplete -= ModelManager_UpdateComplete;

        private void ModelManager_UpdateComplete(object sender, EventArgs e)
        {
            if (modelManager.ModelHandler?.Model is { } model) Diagram.TomUpdateComplete(model);
        }

        #region Document
        public string FileName { get; set; }

        public string Content
        {
            get => DiagramSerializer.Serialize(Diagram);
            set => DiagramSerializer.Deserialize(value, modelManager, messageDialogService, Diagram);
        }

        public bool ShouldSetSavePointAfterLoad() => true;

        public WelriTia.Shared.Services.Documents.WorkDocumentType Type => WelriTia.Shared.Services.Documents.WorkDocumentType.Diagram;

        public bool IsDirty => Content != savePoint;

        public event EventHandler DirtyChanged;

        public void SetSavePoint()
        {
            savePoint = Content;
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Tables
        private IEnumerable<Table> ExplorerTables => (IEnumerable<Table>)Program.DI<ITabularExplorerViewModel>()?.Selection.Tables ?? [];

        private IEnumerable<Table> SelectedTables => Diagram.SelectedItems.OfType<TableDiagramItem>().Select(i => i.Table);

        public void AddTables(IEnumerable<Table> tables) => Diagram.AddTables(tables.Where(t => Diagram.GetItem(t) == null).ToList());

        /// <summary>The tables selected in the explorer that the diagram doesn't show yet.</summary>
        public bool CanAddTables() => ExplorerTables.Any(t => Diagram.GetItem(t) == null);
        public void AddTables() => AddTables(ExplorerTables);

        /// <summary>The tables at the other end of the selected tables' relationships.</summary>
        public IEnumerable<Table> RelatedTables => SelectedTables.SelectMany(t => t.UsedInRelationships.SelectMany(r => new[] { r.FromTable, r.ToTable })).Distinct();

        /// <summary>
        /// The tables whose filters reach the selected tables: the "to" tables of their relationships,
        /// and the "from" tables of those that filter both ways.
        /// </summary>
        public IEnumerable<Table> FilterTables => SelectedTables.SelectMany(t => t.UsedInRelationships
            .Where(r => r.FromTable == t || r.CrossFilteringBehavior == CrossFilteringBehavior.BothDirections)
            .Select(r => r.FromTable == t ? r.ToTable : r.FromTable)).Distinct();

        public bool CanRemove() => Diagram.SelectedItems.OfType<TableDiagramItem>().Any();
        public void Remove()
        {
            Diagram.RemoveSelected();
            DirtyChanged?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Relationships
        /// <summary>Creates the relationship from the dragged column to the column it was dropped on, as one undo step.</summary>
        public SingleColumnRelationship CreateRelationship(Column fromColumn, Column toColumn)
        {
            SingleColumnRelationship relationship = null;
            EditModel(Strings.CreateNewRelationshipDialogTitle, () => relationship = SingleColumnRelationship.CreateNew(fromColumn.Table.Model, fromColumn, toColumn));
            return relationship;
        }

        public IReadOnlyList<SingleColumnRelationship> SelectedRelationships => Diagram.SelectedConnectors.Select(c => c.Relationship).ToList();

        public void SetRelationshipsActive(bool active) =>
            EditModel(active ? Strings.ActivateRelationship : Strings.DeactivateRelationship, () => { foreach (var r in SelectedRelationships) r.IsActive = active; });

        public void DeleteRelationships() => EditModel(Strings.DeleteRelationship, () => { foreach (var r in SelectedRelationships) r.Delete(); });

        /// <summary>Swaps the ends of the selected relationships, with their cardinalities.</summary>
        public void InvertRelationships() => EditModel(Strings.InvertRelationship, () =>
        {
            foreach (var r in SelectedRelationships)
            {
                (r.FromColumn, r.ToColumn) = (r.ToColumn, r.FromColumn);
                (r.FromCardinality, r.ToCardinality) = (r.ToCardinality, r.FromCardinality);
            }
        });

        private void EditModel(string undoName, Action edit)
        {
            var handler = modelManager.ModelHandler;
            handler.BeginUpdate(undoName);
            var failed = true;
            try
            {
                edit();
                failed = false;
            }
            finally
            {
                handler.EndUpdate(rollback: failed);
            }
        }
        #endregion
    }
}
