/*
 * Shows the model's objects in a tree list with one checkbox column per perspective, bound to a
 * PerspectiveEditorData built from the current model handler. Perspective columns are built at
 * construction or on model load, pruned when perspectives are removed, and added for new ones; on
 * unload the data source is cleared and only the name column is kept. A row filter drops removed
 * objects and, unless the view model's HiddenObjects is on, hidden ones, and changes to
 * HiddenObjects or ShowFolders refresh the tree while keeping the selection. RegisterView attaches
 * the model load and unload handlers, UnregisterView detaches them and saves settings, and
 * InitView loads settings.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Localization;
using System;
using System.Linq;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Utils;
using System.ComponentModel;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList.Columns;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views
{
    public partial class PerspectiveEditorView : BaseUIView, IToolView, IViewModelView
    {
        public IPerspectiveEditorViewModel ViewModel { get; }

        public ToolViewType Type { get { return ToolViewType.PerspectiveEditor; } }

        internal PerspectiveEditorData Data { get; set; }

        IViewModel IViewModelView.ViewModel => ViewModel;

        private PerspectiveEditorSettings PerspectiveEditorSettings => UiPreferences.Current.PerspectiveEditorSettings;

        private readonly IModelManagerService modelManagerService;
        private readonly INavigationService navigationService;

        public PerspectiveEditorView()
        {
            InitializeComponent();

            // In design mode the constructor stops here, so ViewModel, the services and Data all
            // stay null.
            if (Program.DesignMode) return;

            ViewModel = Program.DI<IPerspectiveEditorViewModel>();
            modelManagerService = Program.DI<IModelManagerService>();
            navigationService = Program.DI<INavigationService>();

            colName.FieldName = "Item";
            sharedResources1.DpiControl = this;

            // Data is null while no model is loaded; ModelManagerService_ModelLoaded builds it
            // later.
            Data = modelManagerService.ModelHandler != null ? new PerspectiveEditorData(modelManagerService.ModelHandler) : null;
            if (Data != null) Data.View = this;

            // This check editor becomes RepositoryItems[0], which CreateColumn assigns to every
            // perspective column, so it must be added before any column is created; a null value
            // is drawn as unchecked rather than indeterminate.
            var checkEdit = new RepositoryItemCheckEdit() { NullStyle = DevExpress.XtraEditors.Controls.StyleIndeterminate.Unchecked };
            // Posting on each toggle pushes the new value to the data at once instead of waiting
            // for the cell to lose focus.
            checkEdit.EditValueChanged += checkEdit_EditValueChanged;
            treeList.RepositoryItems.Add(checkEdit);

            treeList.PopupMenuShowing += treeList_PopupMenuShowing;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            if (Data != null) CreateColumns();
        }

        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
            if (Parent.Visible && Data != null) treeList.BestFitColumns();
        }

        /// <summary>
        /// Binds Data to the tree list and gives Data the tree list, then adds one column per
        /// perspective sorted by name with visible indexes from 0; Data must be non-null.
        /// </summary>
        public void CreateColumns()
        {
            treeList.DataSource = Data;
            Data.TreeList = treeList;
            var visibleIndex = 0;

            foreach (var perspective in Data.Tree.Model.Perspectives.OrderBy(p=>p.Name))
            {
                CreateColumn(perspective, visibleIndex++);
            }

            treeList.RefreshDataSource();

            // Resize the treelist
            treeList.OptionsView.BestFitNodes = TreeListBestFitNodes.VisibleNodes | TreeListBestFitNodes.HeaderPanel;
            treeList.BestFitColumns();
            // If best fit leaves the name column narrower than 100 pixels, it is reset to 300, its
            // designer width.
            if (colName.Width < 100) colName.Width = 300;
        }

        /// <summary>
        /// Null or empty input shows every column, the name column included; otherwise each column
        /// after the first is shown only if some perspective has the column's name.
        /// </summary>
        public void FilterColumns(IEnumerable<Perspective> perspectives)
        {
            if(perspectives == null || perspectives.Count() == 0)
            {
                treeList.Columns.ForEach(c =>
                {
                    c.Visible = true;
                });
            }
            else
            {
                // Skip(1) passes over colName, which is the first column both from the designer
                // and after a model unload.
                foreach(var column in treeList.Columns.Skip(1))
                {
                    if (perspectives.Any(p => p.Name == column.Name)) 
                    {
                        column.Visible = true;
                    }
                    else
                    {
                        column.Visible = false;
                    }
                }
            }
        }

        private void CreateColumn(Perspective perspective, int visibleIndex)
        {
            var column = new TreeListColumn
            {
                Tag = perspective,
                Name = perspective.Name,
                Caption = perspective.Name,
                FieldName = perspective.Name,
                VisibleIndex = visibleIndex,
                UnboundDataType = typeof(bool),
                OptionsFilter = { AllowFilter = false },
                ColumnEdit = treeList.RepositoryItems[0]
            };

            treeList.Columns.Add(column);
        }

        /// <summary>
        /// Columns are gathered first and removed afterwards, because removing from
        /// treeList.Columns inside the foreach would change the collection being enumerated.
        /// </summary>
        public void RemoveColumns()
        {
            var toRemove = new List<TreeListColumn>();
            foreach (var column in treeList.Columns.Skip(1))
            {
                // Every column after the first is expected to hold its Perspective in Tag.
                if ((column.Tag as Perspective).IsRemoved)
                {
                    toRemove.Add(column);
                }
            }

            toRemove.ForEach(c => treeList.Columns.Remove(c));
        }

        public void AddColumns()
        {
            // New columns are numbered upward from the largest visible index currently in use.
            var visibleIndex = treeList.Columns.Max(c => c.VisibleIndex);
            foreach (var perspective in Data.Tree.Model.Perspectives.OrderBy(p => p.Name))
            {
                // Tag is compared by reference, so a perspective gets a column only if no column
                // holds that same object.
                if (!treeList.Columns.Any(c => c.Tag == perspective))
                    CreateColumn(perspective, visibleIndex++);
            }
        }

        void treeList_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            // Only a double-click on the name cell navigates, and folders are never passed to the
            // navigation service.
            if (e.Column == colName && e.Clicks == 2)
            {
                var tabularObject = e.Node.GetObject() as ITabularObject;
                if (tabularObject != null && !(tabularObject is Folder))
                {
                    navigationService.GoTo(tabularObject);
                }
            }
        }

        void treeList_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            // Removed objects are hidden whatever the view model says; Handled makes the tree list
            // use this result instead of its own filtering.
            if (e.Row is ITabularObject to && to.IsRemoved)
            {
                e.Visible = false;
                e.Handled = true;
                return;
            }

            // Hideable objects that are not visible are dropped only while HiddenObjects is off;
            // all other rows get the default filtering.
            if (!ViewModel.HiddenObjects && e.Row is IHideableObject ho && !ho.IsVisible)
            {
                e.Visible = false;
                e.Handled = true;
                return;
            }
        }

        void treeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Only the name column is styled; checkbox cells keep the default appearance.
            if(e.Column.FieldName != colName.FieldName)
            {
                return;
            }

            if (treeList.GetDataRecordByNode(e.Node) is ITabularObject tabularObject)
            {
                if (tabularObject.IsRemoved)
                    return;
                TabularObjectAppearanceHelper.ApplyAppearance(tabularObject, e.Appearance, null);
            }
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(ViewModel.HiddenObjects):
                case nameof(ViewModel.ShowFolders):
                    // Data is null when no model is loaded, and then nothing is refreshed.
                    if (Data != null) Data.RefreshTreeListRetainSelection();
                    break;
            }
        }

        protected override void InitView()
        {
            LoadSettings();
        }

        internal override void RegisterView()
        {
            // Main.Singleton may be null, in which case these bindings are skipped.
            Main.Singleton?.PerspectiveEditorShowHidden.Bind(this, "HiddenObjects", null);
            Main.Singleton?.PerspectiveEditorShowFolders.Bind(this, "ShowFolders", null);
            modelManagerService.ModelLoaded += ModelManagerService_ModelLoaded;
            modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;
        }

        internal override void UnregisterView()
        {
            modelManagerService.ModelLoaded -= ModelManagerService_ModelLoaded;
            modelManagerService.ModelUnloaded -= ModelManagerService_ModelUnloaded;
            // Settings are saved after the model handlers are detached.
            SaveSettings();
        }

        void checkEdit_EditValueChanged(object sender, EventArgs e)
        {
            treeList.PostEditor();
        }

        void treeList_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
        {
            // Only a right-click on a column header removes the auto-size item from the menu.
            if ((sender as TreeList).CalcHitInfo(e.Point).HitInfoType == HitInfoType.Column)
            {
                e.Menu.Items.Remove(e.Menu.Items.FirstOrDefault(x => x.Tag is TreeListStringId tsi && tsi == TreeListStringId.AutoSize));
            }
        }

        private void ModelManagerService_ModelLoaded(object sender, EventArgs e)
        {
            // A fresh Data is built for the new model handler, and CreateColumns adds the
            // perspective columns for it.
            Data = new PerspectiveEditorData(modelManagerService.ModelHandler);
            Data.View = this;
            treeList.DataSource = Data;

            CreateColumns();
        }

        private void ModelManagerService_ModelUnloaded(object sender, EventArgs e)
        {
            Data = null;
            treeList.DataSource = null;
            // Clearing drops every perspective column, and colName is added back so the tree keeps
            // its name column as the first column.
            treeList.Columns.Clear();
            treeList.Columns.Add(colName);
        }

        void treeList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // Records that are not tabular objects keep the default state image.
            if (treeList.GetDataRecordByNode(e.Node) is not ITabularObject tabularObject) return;

            e.NodeImageIndex = TabularObjectImageProvider.GetImageIndex(tabularObject, e.Node.Expanded);
        }

        /// <summary>
        /// Each channel is clamped to 0..255 before the color is built; for example (300, -5, 128)
        /// gives (255, 0, 128).
        /// </summary>
        Color GetColor(int r, int g, int b)
        {
            return Color.FromArgb(GetColorComponent(r), GetColorComponent(g), GetColorComponent(b));
        }

        int GetColorComponent(int component)
        {
            if (component < 0) return 0;
            if (component > 255) return 255;
            return component;
        }

        public void SaveSettings()
        {
            // Only HiddenObjects is written to the preferences here.
            PerspectiveEditorSettings.ShowHiddenObjects = ViewModel.HiddenObjects;
            PreferencesHelper.Save(UiPreferences.Current);
        }

        public void LoadSettings()
        {
            // Setting HiddenObjects raises PropertyChanged, which refreshes the tree; the update
            // lock holds redraws until the value is set.
            treeList.BeginUpdate();
            ViewModel.HiddenObjects = PerspectiveEditorSettings.ShowHiddenObjects;
            treeList.EndUpdate();
        }
    }
}
