/*
 * Binds a tree list to a MetadataTranslationEditorData built from the loaded model, then adds
 * unbound columns, one per culture and translated property, whose visibility follows the view
 * model's toggles. Loading a model builds Data and its columns; unloading clears Data and drops
 * the culture columns. While Data is null, the view model handler and AddCulture do nothing.
 * Cultures added or removed later reach the grid only through UpdateCultureColumns, which matches
 * the columns to the model's cultures. Row filtering, icons and item styling are decided per node
 * from the tabular object behind it.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The metadata translation editor tool window: the model's tables with their measures, columns,
    /// hierarchies and levels, their own name, description and display folder, and for each culture of
    /// the model a column per translated property (names, descriptions, display folders, as the view
    /// model's toggles choose). Editing a culture's cell translates the object in that culture.
    /// </summary>
    public partial class MetadataTranslationEditorView : BaseUIView, IToolView, IViewModelView
    {
        public IMetadataTranslationEditorViewModel ViewModel { get; }

        public ToolViewType Type => ToolViewType.MetadataTranslationEditor;

        /// <summary>
        /// Null while no model is loaded; LoadModel sets it and the model unloaded handler clears
        /// it.
        /// </summary>
        internal MetadataTranslationEditorData Data { get; set; }

        IViewModel IViewModelView.ViewModel => ViewModel;

        private readonly IModelManagerService modelManagerService;
        private readonly INavigationService navigationService;
        private readonly IMessageDialogService messageDialogService;

        public MetadataTranslationEditorView()
        {
            InitializeComponent();

            // In the designer no services exist, so the view stops after building its controls,
            // and ViewModel and the services stay null.
            if (Program.DesignMode) return;

            ViewModel = Program.DI<IMetadataTranslationEditorViewModel>();
            modelManagerService = Program.DI<IModelManagerService>();
            navigationService = Program.DI<INavigationService>();
            messageDialogService = Program.DI<IMessageDialogService>();

            sharedResources1.DpiControl = this;
            ViewModel.PropertyChanged += ViewModel_PropertyChanged;

            // With no model loaded, Data stays null and the columns are built by ModelManagerService_ModelLoaded.
            if (modelManagerService.ModelHandler != null) LoadModel();
        }

        private void LoadModel()
        {
            // Data keeps a reference back to the view; CreateColumns must follow, since it binds
            // the grid to this new Data.
            Data = new MetadataTranslationEditorData(modelManagerService.ModelHandler) { View = this };
            CreateColumns();
        }

        /// <summary>
        /// Binds the grid to Data, hands Data the tree list, then adds every current culture's
        /// columns in name order and sets their captions and visibility. It adds columns without
        /// checking for existing ones, so cultures added later go through UpdateCultureColumns.
        /// </summary>
        public void CreateColumns()
        {
            treeList.DataSource = Data;
            Data.TreeList = treeList;
            foreach (var culture in Data.Tree.Model.Cultures.OrderBy(c => c.Name)) CreateColumns(culture);
            UpdateColumns();
        }

        /// <summary>
        /// The three properties that get a column per culture; their order here is the order in
        /// which a culture's columns are created.
        /// </summary>
        private static readonly TOM.TranslatedProperty[] Properties =
            [TOM.TranslatedProperty.Caption, TOM.TranslatedProperty.Description, TOM.TranslatedProperty.DisplayFolder];

        /// <summary>One column per translated property of the culture; its Tag names the culture and the property.</summary>
        private void CreateColumns(Culture culture)
        {
            foreach (var property in Properties)
            {
                // Name and FieldName are both culture name, dot, property, e.g. "da-DK.Caption";
                // the column is unbound, string-typed and cannot be filtered.
                treeList.Columns.Add(new TreeListColumn
                {
                    Tag = new MetadataTranslationEditorData.TranslationColumn(culture, property),
                    Name = culture.Name + "." + property,
                    FieldName = culture.Name + "." + property,
                    UnboundDataType = typeof(string),
                    OptionsFilter = { AllowFilter = false },
                    Width = 150
                });
            }
        }

        /// <summary>Shows the columns of the properties the view model asks for, each culture's after the object's own.</summary>
        private void UpdateColumns()
        {
            // Maps each property to its view model toggle; any property other than Caption and
            // Description falls to DisplayFolders.
            bool Shown(TOM.TranslatedProperty property) => property switch
            {
                TOM.TranslatedProperty.Caption => ViewModel.Names,
                TOM.TranslatedProperty.Description => ViewModel.Descriptions,
                _ => ViewModel.DisplayFolders
            };
            // Batches the index changes so the grid lays itself out once, at EndUpdate.
            treeList.BeginUpdate();
            // Index 0 stays with colItem, so the optional columns count from 1; a VisibleIndex of
            // -1 hides a column.
            var visibleIndex = 1;
            colDescription.VisibleIndex = ViewModel.Descriptions ? visibleIndex++ : -1;
            colDisplayFolder.VisibleIndex = ViewModel.DisplayFolders ? visibleIndex++ : -1;
            // Sorting by culture name, then by property, keeps each culture's columns together in
            // alphabetical culture order, whatever order they were added in. Example: with Names
            // and Descriptions on and DisplayFolders off, colDescription takes 1, each culture's
            // caption and description columns take the next two indices in turn, and its display
            // folder column is hidden.
            foreach (var column in TranslationColumns.OrderBy(c => Tag(c).Culture.Name).ThenBy(c => Tag(c).Property))
            {
                var (culture, property) = Tag(column);
                // A caption column is titled by the culture name alone; the others add the caption
                // of the matching own column in parentheses.
                column.Caption = property == TOM.TranslatedProperty.Caption ? culture.Name
                    : culture.Name + " (" + (property == TOM.TranslatedProperty.Description ? colDescription : colDisplayFolder).Caption + ")";
                column.VisibleIndex = Shown(property) ? visibleIndex++ : -1;
            }
            treeList.EndUpdate();
            treeList.RefreshDataSource();
        }

        /// <summary>
        /// A list snapshot, so callers can remove columns from treeList.Columns while looping over
        /// it.
        /// </summary>
        private IEnumerable<TreeListColumn> TranslationColumns => treeList.Columns.Where(c => c.Tag is MetadataTranslationEditorData.TranslationColumn).ToList();

        /// <summary>
        /// Only for columns taken from TranslationColumns, whose Tag is always a TranslationColumn.
        /// </summary>
        private static MetadataTranslationEditorData.TranslationColumn Tag(TreeListColumn column) => (MetadataTranslationEditorData.TranslationColumn)column.Tag;

        /// <summary>Adds the columns of cultures that have none and drops those of removed cultures.</summary>
        public void UpdateCultureColumns()
        {
            // Columns of removed cultures go first; the snapshot lets the loop remove them from
            // the grid.
            foreach (var column in TranslationColumns.Where(c => Tag(c).Culture.IsRemoved)) treeList.Columns.Remove(column);
            // TranslationColumns is read again for each culture, so a culture gets columns only
            // when no column's Tag holds that same culture object; new columns land at the end and
            // UpdateColumns puts them in name order.
            foreach (var culture in Data.Tree.Model.Cultures.Where(c => !TranslationColumns.Any(col => Tag(col).Culture == c)))
                CreateColumns(culture);
            UpdateColumns();
        }

        /// <summary>
        /// New culture: the user picks or types a culture name (a specific culture, such as "da-DK"); it
        /// is added to the model and gets its columns. A name that is no culture, or one the model
        /// already has, is refused with a message.
        /// </summary>
        public Culture AddCulture()
        {
            if (Data == null) return null;
            var name = ChooseCulture();
            // A cancelled dialog gives null, which, like a blank entry, adds nothing.
            if (string.IsNullOrWhiteSpace(name)) return null;
            name = name.Trim();
            try
            {
                // Looks the name up among the framework's cultures, which throws
                // CultureNotFoundException for an unknown name, and takes its canonical spelling,
                // e.g. "da-dk" becomes "da-DK".
                name = CultureInfo.GetCultureInfo(name).Name;
                // Wraps a new TOM culture for the model's tree; adding the wrapper to Cultures
                // puts it into the model.
                var culture = (Culture)WrapperFactory.WrapLoose(new TOM.Culture { Name = name }, Data.Tree);
                Data.Tree.Model.Cultures.Add(culture);
                return culture;
            }
            catch (Exception ex) when (ex is CultureNotFoundException or ArgumentException)
            {
                // An exception from the lookup or from adding the culture ends in an error dialog
                // and a null result.
                messageDialogService.ShowError(Strings.ChooseCultureCaption, ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Shows a small modal dialog with an editable combo box of specific culture names the
        /// model lacks, compared ignoring case, and an OK button. The text is returned as typed or
        /// picked, unchecked, so AddCulture still validates it.
        /// </summary>
        private string ChooseCulture()
        {
            using var form = new XtraForm
            {
                Text = Strings.ChooseCultureCaption, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent,
                ClientSize = new Size(360, 80), MinimizeBox = false, MaximizeBox = false
            };
            var names = new ComboBoxEdit { Dock = DockStyle.Top, Name = "cultureName" };
            var taken = Data.Tree.Model.Cultures.Select(c => c.Name).ToList();
            names.Properties.Items.AddRange(CultureInfo.GetCultures(CultureTypes.SpecificCultures).Select(c => c.Name)
                .Where(n => !taken.Contains(n, StringComparer.OrdinalIgnoreCase)).OrderBy(n => n).ToArray());
            var ok = new SimpleButton { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            form.Controls.Add(ok);
            form.Controls.Add(names);
            form.AcceptButton = ok;
            // OK is the accept button, so Enter confirms; any other way of closing returns null.
            return form.ShowDialog(Form.ActiveForm) == DialogResult.OK ? names.Text : null;
        }

        void treeList_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            // Only a double click in the item column on a node backed by a tabular object
            // navigates to that object.
            if (e.Column == colItem && e.Clicks == 2 && e.Node.GetObject() is ITabularObject tabularObject)
                navigationService.GoTo(tabularObject);
        }

        void treeList_CustomRowFilter(object sender, CustomRowFilterEventArgs e)
        {
            // Removed objects are always hidden; objects that are not visible only while HiddenObjects is off.
            if (e.Row is ITabularObject { IsRemoved: true } || !ViewModel.HiddenObjects && e.Row is IHideableObject { IsVisible: false })
            {
                e.Visible = false;
                // Handled keeps the grid's own filter from deciding this row; rows left unhandled
                // are filtered as usual.
                e.Handled = true;
            }
        }

        void treeList_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            // Styling applies only to the item column and skips removed objects.
            if (e.Column == colItem && treeList.GetDataRecordByNode(e.Node) is ITabularObject { IsRemoved: false } tabularObject)
                TabularObjectAppearanceHelper.ApplyAppearance(tabularObject, e.Appearance, null);
        }

        void treeList_GetStateImage(object sender, GetStateImageEventArgs e)
        {
            // The icon index depends on whether the node is expanded.
            if (treeList.GetDataRecordByNode(e.Node) is ITabularObject tabularObject)
                e.NodeImageIndex = TabularObjectImageProvider.GetImageIndex(tabularObject, e.Node.Expanded);
        }

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Data == null) return;
            // The hidden objects toggle changes which rows pass treeList_CustomRowFilter, so the
            // rows are refreshed with the selection kept; any other property only changes which
            // columns show.
            if (e.PropertyName == nameof(ViewModel.HiddenObjects)) Data.RefreshTreeListRetainSelection();
            else UpdateColumns();
        }

        internal override void RegisterView()
        {
            // Binds the main window's toggles to the view model properties, whose changes reach
            // this view through ViewModel_PropertyChanged; with no main window nothing is bound.
            Main.Singleton?.MetadataTranslationEditorShowHidden.Bind(this, nameof(ViewModel.HiddenObjects), null);
            Main.Singleton?.MetadataTranslationEditorNames.Bind(this, nameof(ViewModel.Names), null);
            Main.Singleton?.MetadataTranslationEditorDescriptions.Bind(this, nameof(ViewModel.Descriptions), null);
            Main.Singleton?.MetadataTranslationEditorDisplayFolders.Bind(this, nameof(ViewModel.DisplayFolders), null);
            modelManagerService.ModelLoaded += ModelManagerService_ModelLoaded;
            modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;
        }

        internal override void UnregisterView()
        {
            modelManagerService.ModelLoaded -= ModelManagerService_ModelLoaded;
            modelManagerService.ModelUnloaded -= ModelManagerService_ModelUnloaded;
        }

        private void ModelManagerService_ModelLoaded(object sender, EventArgs e) => LoadModel();

        /// <summary>
        /// Clearing Data first makes the view model handler and AddCulture stop at their null
        /// check; the culture columns go too, while colItem, colDescription and colDisplayFolder
        /// stay for the next model.
        /// </summary>
        private void ModelManagerService_ModelUnloaded(object sender, EventArgs e)
        {
            Data = null;
            treeList.DataSource = null;
            foreach (var column in TranslationColumns) treeList.Columns.Remove(column);
        }
    }
}
