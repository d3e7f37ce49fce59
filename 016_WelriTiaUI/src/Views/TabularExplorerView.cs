/*
 * Builds a DevExpress TreeList from the open model by walking GetChildren recursively in AddNode,
 * and records each object's node in a dictionary that selection, GoTo and Expand look up. Model
 * events and changes to the view model's Show* options trigger Rebuild, which captures the
 * expanded and selected objects, clears and refills the tree, then restores both. Selection flows
 * both ways between the tree and the view model, with a flag that stops each side from echoing the
 * other. RegisterView must run before any event reaches the view; it is skipped in design mode.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Columns;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The TOM Explorer: the open model as a tree (the model, its groups, the tables with their display
    /// folders, columns, measures, hierarchies and levels), filtered by the view model's Show* options.
    /// The selected nodes are the view model's selection; a node's name is edited in place (a rename,
    /// one undo step); a right click opens the model's context menu. The tree is rebuilt after each
    /// change of the model, keeping what was expanded and selected.
    /// </summary>
    internal class TabularExplorerView : BaseUIView, ITabularExplorerView, IToolView
    {
        /// <summary>The model's context menu (the main form's TOM context menu, handed in by the action creator).</summary>
        internal static PopupMenu ContextMenu { get; set; }

        private readonly TreeList treeList = new() { Dock = DockStyle.Fill, Name = "treeList" };
        private readonly TreeListColumn colName;
        private readonly TabularExplorerViewModel viewModel;
        private readonly IModelManagerService modelManager;
        /// <summary>
        /// Maps each shown object to its node. It is refilled by AddNode on each rebuild and
        /// emptied on unload, so it only ever holds objects of the current tree.
        /// </summary>
        private readonly Dictionary<ITabularNamedObject, TreeListNode> nodes = new();
        /// <summary>
        /// Set while one side of the selection is being written. Changing the tree's selection
        /// raises SelectionChanged, and setting the view model's selection raises its
        /// PropertyChanged. Without this flag each would call back into the other.
        /// </summary>
        private bool updatingSelection;
        /// <summary>
        /// True from the moment a rebuild is queued until it runs, so a burst of changes queues
        /// only one rebuild.
        /// </summary>
        private bool rebuildPending;

        /// <summary>
        /// In design mode both dependencies are null, and the other constructor then skips
        /// RegisterView.
        /// </summary>
        public TabularExplorerView() : this(Program.DesignMode ? null : Program.DI<TabularExplorerViewModel>(),
            Program.DesignMode ? null : Program.DI<IModelManagerService>()) { }

        internal TabularExplorerView(TabularExplorerViewModel viewModel, IModelManagerService modelManager)
        {
            this.viewModel = viewModel;
            this.modelManager = modelManager;
            Caption = Resources.Strings.ResourceManager.GetString("ToolView" + Type) ?? "TOM Explorer";
            colName = treeList.Columns.AddVisible("Name");
            treeList.OptionsSelection.MultiSelect = true;
            treeList.OptionsView.ShowColumns = false;
            treeList.OptionsView.ShowIndicator = false;
            treeList.OptionsBehavior.Editable = true;
            treeList.OptionsBehavior.EditorShowMode = EditorShowMode.DoubleClick;
            treeList.SelectImageList = new SharedResources();
            treeList.SelectionChanged += (s, e) => OnTreeSelectionChanged();
            // Opening the name editor is cancelled unless the focused node holds a named object
            // that reports CanEditName.
            treeList.ShowingEditor += (s, e) => e.Cancel = treeList.FocusedNode?.Tag is not ITabularNamedObject obj || !obj.CanEditName();
            treeList.CellValueChanged += TreeList_CellValueChanged;
            treeList.MouseUp += TreeList_MouseUp;
            treeList.KeyDown += (s, e) => { if (e.KeyCode == Keys.F2) BeginRename(); };
            Controls.Add(treeList);
            // Events are hooked only with both dependencies present, so a view built with nulls
            // never builds a tree.
            if (modelManager != null && viewModel != null) RegisterView();
        }

        public ToolViewType Type => ToolViewType.TabularExplorer;
        public ITabularExplorerViewModel ViewModel => viewModel;
        IViewModel IViewModelView.ViewModel => viewModel;
        internal TreeList TreeList => treeList;

        private bool registered;
        internal override void RegisterView()
        {
            // The flag makes registering and unregistering idempotent, so no handler is ever
            // attached twice.
            if (registered) return;
            registered = true;
            modelManager.ModelLoaded += ModelManager_ModelLoaded;
            modelManager.ModelUnloaded += ModelManager_ModelUnloaded;
            modelManager.UpdateComplete += ModelManager_Changed;
            modelManager.StructureChanged += ModelManager_StructureChanged;
            viewModel.PropertyChanged += ViewModel_PropertyChanged;
            // A model already loaded before registration is shown at once; otherwise ModelLoaded
            // builds the tree.
            if (modelManager.IsModelLoaded) Rebuild();
        }

        internal override void UnregisterView()
        {
            if (!registered) return;
            registered = false;
            modelManager.ModelLoaded -= ModelManager_ModelLoaded;
            modelManager.ModelUnloaded -= ModelManager_ModelUnloaded;
            modelManager.UpdateComplete -= ModelManager_Changed;
            modelManager.StructureChanged -= ModelManager_StructureChanged;
            viewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }

        private void ModelManager_ModelLoaded(object sender, ModelLoadedEventArgs e)
        {
            Rebuild();
            // The model starts expanded, with its tables shown.
            if (treeList.Nodes.FirstNode is { } root) { root.Expanded = true; root.Nodes.FirstNode?.Also(n => n.Expanded = true); }
        }

        private void ModelManager_ModelUnloaded(object sender, EventArgs e)
        {
            // The map is cleared together with the tree so that lookups cannot find nodes of an
            // unloaded model.
            nodes.Clear();
            treeList.ClearNodes();
        }

        /// <summary>Many changes come in a burst (one per object of an action): the tree is rebuilt once, when the UI is idle.</summary>
        private void ModelManager_Changed(object sender, EventArgs e)
        {
            if (rebuildPending) return;
            // BeginInvoke needs a window handle. Before one exists, the tree is rebuilt
            // synchronously instead.
            if (!IsHandleCreated) { Rebuild(); return; }
            rebuildPending = true;
            // The flag is reset before Rebuild runs, so a change raised during the rebuild queues
            // another one.
            BeginInvoke(new Action(() => { rebuildPending = false; Rebuild(); }));
        }

        /// <summary>
        /// The changed object itself is not used; any structure change leads to a full deferred
        /// rebuild.
        /// </summary>
        private void ModelManager_StructureChanged(object sender, ITabularNamedObject e) => ModelManager_Changed(sender, EventArgs.Empty);

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A Selection change is mirrored into the tree, and any property whose name starts
            // with "Show" changes the filtering, so it triggers a rebuild.
            if (e.PropertyName == nameof(ITabularExplorerViewModel.Selection)) SelectNodes(viewModel.Selection.Direct);
            else if (e.PropertyName.StartsWith("Show")) Rebuild();
        }

        #region Building the tree
        /// <summary>Builds the tree again from the model, keeping the expanded and selected objects.</summary>
        internal void Rebuild()
        {
            // Expanded and selected objects are captured before the map and the tree are cleared.
            var expanded = new HashSet<ITabularNamedObject>(nodes.Where(n => n.Value.Expanded).Select(n => n.Key));
            var selected = viewModel.Selection.Direct.ToList();
            // BeginUpdate and EndUpdate hold back repainting while every node is removed and added
            // again.
            treeList.BeginUpdate();
            nodes.Clear();
            treeList.ClearNodes();
            if (modelManager.ModelHandler?.Model is { } model)
            {
                AddNode(model, null);
                // Expansion is restored by object identity or, for folders, by SameFolder. For
                // example, a Folder with path "Sales\Totals" that was expanded gets its new node
                // expanded, even though the folder is a new object.
                foreach (var pair in nodes.Where(p => expanded.Contains(p.Key) || expanded.Any(e => SameFolder(e, p.Key)))) pair.Value.Expanded = true;
            }
            treeList.EndUpdate();
            // Runs after EndUpdate. Resolve maps old folders to their new counterparts, and
            // objects that are no longer shown drop out as null.
            SelectNodes(selected.Select(Resolve).Where(o => o != null));
        }

        /// <summary>A folder is rebuilt as a new object: it is the same folder when it has the same path in the same container.</summary>
        private static bool SameFolder(ITabularNamedObject a, ITabularNamedObject b) =>
            a is Folder fa && b is Folder fb && fa.Container == fb.Container && fa.Path == fb.Path;

        /// <summary>
        /// Returns the object itself when it has a node; otherwise it returns a folder with the
        /// same container and path, and otherwise null.
        /// </summary>
        private ITabularNamedObject Resolve(ITabularNamedObject obj) =>
            nodes.ContainsKey(obj) ? obj : nodes.Keys.FirstOrDefault(k => SameFolder(k, obj));

        private void AddNode(ITabularNamedObject obj, TreeListNode parent)
        {
            // The node's tag is the object itself, which selection and renaming read back; the
            // cell shows the name.
            var node = treeList.AppendNode(new object[] { obj.Name }, parent, obj);
            node.ImageIndex = node.SelectImageIndex = TabularObjectImageProvider.GetImageIndex(obj);
            // Nodes are added depth-first: a node is appended and recorded before its children.
            nodes[obj] = node;
            foreach (var child in GetChildren(obj)) AddNode(child, node);
        }

        /// <summary>The children the tree shows for an object, per the view model's options.</summary>
        internal IEnumerable<ITabularNamedObject> GetChildren(ITabularNamedObject obj)
        {
            switch (obj)
            {
                case Model model:
                    var groups = model.Groups;
                    // The Tables group is always listed, and listed first; every other group
                    // appears only when it has children.
                    return new ITabularNamedObject[] { groups.Tables, groups.Relationships, groups.Perspectives, groups.Roles, groups.Translations,
                        groups.DataSources, groups.Expressions, groups.Functions }
                        .Where(g => g == groups.Tables || ((ITabularObjectContainer)g).GetChildren().Any());
                case Table table:
                    var children = viewModel.ShowFolders
                        ? ActionCreator.FolderCacheFor(table.Model).BuildFoldersForContainer(table).Children.AsEnumerable()
                        : table.GetChildren();
                    children = Filter(children);
                    if (viewModel.ShowPartitions) children = children.Concat(table.Partitions);
                    return children;
                case Folder folder:
                    return Filter(folder.Children);
                case Hierarchy hierarchy:
                    return hierarchy.Levels;
                case ITabularObjectContainer container:
                    return container.GetChildren();
                default:
                    return Enumerable.Empty<ITabularNamedObject>();
            }
        }

        /// <summary>
        /// A folder is dropped only when it has no children at all; a folder whose children are all
        /// filtered out still shows. OrderBy is stable, so folders move first while keeping their
        /// own order.
        /// </summary>
        private IEnumerable<ITabularNamedObject> Filter(IEnumerable<ITabularNamedObject> children) => children
            .Where(c => c is not Folder folder || folder.Children.Count > 0)
            .Where(c => viewModel.ShowMeasures || c is not Measure)
            .Where(c => viewModel.ShowColumns || c is not Column)
            .Where(c => viewModel.ShowHierarchies || c is not Hierarchy)
            .Where(c => viewModel.ShowHidden || c is not IHideableObject { IsHidden: true })
            .OrderBy(c => c is Folder ? 0 : 1);
        #endregion

        #region Selection and navigation
        private void OnTreeSelectionChanged()
        {
            if (updatingSelection) return;
            var selected = treeList.Selection.Select(n => n.Tag).OfType<ITabularNamedObject>().ToList();
            // With nothing selected, the focused node counts as the selection.
            if (selected.Count == 0 && treeList.FocusedNode?.Tag is ITabularNamedObject focused) selected.Add(focused);
            updatingSelection = true;
            try { viewModel.SetSelection(selected); }
            finally { updatingSelection = false; }
        }

        private void SelectNodes(IEnumerable<ITabularNamedObject> objects)
        {
            if (updatingSelection) return;
            // Objects without a node are dropped; for each object, a matching rebuilt folder is
            // tried first.
            var found = objects.Select(o => nodes.TryGetValue(Resolve(o) ?? o, out var n) ? n : null).Where(n => n != null).ToList();
            updatingSelection = true;
            try
            {
                // Focuses the first found node; when nothing is found, this sets focus to null.
                treeList.FocusedNode = found.FirstOrDefault();
                treeList.Selection.Clear();
                // Ancestors are expanded so that each selected node can be seen.
                foreach (var node in found) { ExpandParents(node); treeList.Selection.Add(node); }
            }
            finally { updatingSelection = false; }
            // The view model is given back only the objects that were actually found in the tree.
            viewModel.SetSelection(found.Select(n => (ITabularNamedObject)n.Tag));
        }

        private static void ExpandParents(TreeListNode node)
        {
            for (var parent = node.ParentNode; parent != null; parent = parent.ParentNode) parent.Expanded = true;
        }

        /// <summary>Selects the objects in the tree (an object the tree does not show yet is looked for after a rebuild).</summary>
        public void GoTo(IEnumerable<ITabularObject> objects)
        {
            var list = objects.OfType<ITabularNamedObject>().ToList();
            // A rebuild adds nodes for objects created since the last one, for example while a
            // deferred rebuild is still queued.
            if (list.Any(o => !nodes.ContainsKey(o))) Rebuild();
            SelectNodes(list);
        }

        public void GoTo(ITabularObject obj, GotoBehavior gotoBehavior)
        {
            GoTo(new[] { obj });
            // The focused node is scrolled into view unless the behaviour asks for selection only;
            // a null behaviour also scrolls.
            if (gotoBehavior?.SelectionOnly != true && treeList.FocusedNode != null) treeList.MakeNodeVisible(treeList.FocusedNode);
        }

        public void Expand(ITabularObject expandObject)
        {
            // Objects that have no node are ignored.
            if (expandObject is ITabularNamedObject named && nodes.TryGetValue(named, out var node))
            {
                ExpandParents(node);
                node.Expanded = true;
            }
        }

        /// <summary>Puts the focused node's name into edit mode.</summary>
        internal void BeginRename()
        {
            treeList.FocusedColumn = colName;
            treeList.ShowEditor();
        }

        /// <summary>A name edited in the tree renames the object (a failed rename shows why and keeps the name).</summary>
        private void TreeList_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Nothing is renamed when the text is unchanged, is not a string, or the node holds no
            // named object.
            if (e.Node.Tag is not ITabularNamedObject obj || e.Value is not string name || name == obj.Name) return;
            try
            {
                obj.Name = name;
            }
            catch (Exception ex)
            {
                // When the rename throws, the cell is put back to the object's current name.
                e.Node.SetValue(colName, obj.Name);
                Program.DI<IMessageDialogService>()?.ShowError(Resources.Strings.RenameObjectUndoOperation, ex.Message);
            }
        }

        private void TreeList_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right) return;
            var hit = treeList.CalcHitInfo(e.Location);
            // Right-clicking an unselected node focuses it; right-clicking a node that is already
            // selected keeps a multi-selection intact for the menu.
            if (hit.Node != null && !hit.Node.Selected) treeList.FocusedNode = hit.Node;
            ContextMenu?.ShowPopup(treeList.PointToScreen(e.Location));
        }
        #endregion
    }

    internal static class TreeListNodeAlso
    {
        /// <summary>
        /// Runs the action on the value and returns that same value, so it can be chained.
        /// </summary>
        public static T Also<T>(this T value, Action<T> action) { action(value); return value; }
    }
}
