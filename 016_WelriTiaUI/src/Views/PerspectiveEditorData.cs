using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraTreeList;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services.Actions;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The perspective editor's tree: the model's tables with their columns and measures (in their
    /// display folders when the editor shows folders), and for each perspective column whether the
    /// object is in that perspective. Checking a table or a folder puts everything in it in (or out of)
    /// the perspective as one undo step.
    /// </summary>
    internal class PerspectiveEditorData : IVirtualTreeListData
    {
        public PerspectiveEditorData(ITabularModelHandler handler)
        {
            Tree = (TabularModelHandler)handler;
            Tree.ObjectAdded += (s, e) => OnStructureChanged(e.TabularObject, added: true);
            Tree.ObjectDeleted += (s, e) => OnStructureChanged(e.TabularObject, added: false);
            Tree.ObjectChanged += (s, e) =>
            {
                // a renamed perspective's column goes by its new name (the filter matches columns by name)
                if (e.TabularObject is Perspective p && TreeList?.Columns.FirstOrDefault(c => c.Tag == p) is { } column) column.Name = column.Caption = column.FieldName = p.Name;
                if (e.PropertyName is nameof(Column.InPerspective) or "Name") TreeList?.RefreshDataSource();
            };
        }

        /// <summary>The model handler whose model is shown.</summary>
        public TabularModelHandler Tree { get; }

        public PerspectiveEditorView View { get; set; }

        public TreeList TreeList { get; set; }

        private bool ShowFolders => View?.ViewModel?.ShowFolders == true;

        public void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info)
        {
            info.Children = info.Node switch
            {
                PerspectiveEditorData => Tree.Model.Tables.OrderBy(t => t.Name).ToList(),
                Table table => Children(ShowFolders
                    ? ActionCreator.FolderCacheFor(table.Model).BuildFoldersForContainer(table).Children
                    : table.GetChildren()),
                Folder folder => Children(folder.Children),
                _ => null
            };
        }

        private static List<ITabularNamedObject> Children(IEnumerable<ITabularNamedObject> children) => children
            .Where(c => c is ITabularPerspectiveObject || c is Folder folder && Members(folder).Any())
            .OrderBy(c => c is Folder ? 0 : 1).ToList();

        /// <summary>The columns and measures in a table or folder (folders within included).</summary>
        private static IEnumerable<ITabularPerspectiveObject> Members(object node) => node switch
        {
            ITabularPerspectiveObject obj => new[] { obj },
            Table table => table.GetChildren().OfType<ITabularPerspectiveObject>(),
            Folder folder => folder.Children.SelectMany(Members),
            _ => Enumerable.Empty<ITabularPerspectiveObject>()
        };

        public void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info)
        {
            if (info.Column.Tag is Perspective perspective)
            {
                var members = Members(info.Node).ToList();
                // a table or folder is shown checked when all it holds is in the perspective
                info.CellData = members.Count > 0 && members.All(m => m.InPerspective[perspective.Name]);
            }
            else info.CellData = (info.Node as ITabularNamedObject)?.Name;
        }

        public void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info)
        {
            if (info.Column.Tag is not Perspective perspective || info.NewCellData is not bool value) return;
            var members = Members(info.Node).ToList();
            Tree.BeginUpdate(value ? "Include in perspective" : "Exclude from perspective");
            try
            {
                foreach (var member in members) member.InPerspective[perspective.Name] = value;
            }
            finally
            {
                Tree.EndUpdate();
            }
            RefreshTreeListRetainSelection();
        }

        /// <summary>Reads the tree again, keeping the focused object focused.</summary>
        public void RefreshTreeListRetainSelection()
        {
            if (TreeList == null) return;
            var focused = TreeList.GetDataRecordByNode(TreeList.FocusedNode);
            TreeList.RefreshDataSource();
            if (focused != null) TreeList.FocusedNode = TreeList.FindNode(n => TreeList.GetDataRecordByNode(n) == focused);
        }

        private void OnStructureChanged(ITabularObject obj, bool added)
        {
            if (obj is Perspective)
            {
                if (added) View?.AddColumns(); else View?.RemoveColumns();
                TreeList?.RefreshDataSource();
            }
            else if (obj is Table or Column or Measure) RefreshTreeListRetainSelection();
        }
    }
}
