/*
 * Shows the calculation items of a DAX Optimizer result as a read-only virtual tree with columns
 * for name, calculation group and issue count. UpdateView stores the view model and binds its Data
 * as the tree root. The tree then asks TreeList_GetChildNodes for the root's CalcItems and
 * TreeCalcItemsVirtualTreeGetCellValue for each cell. A double click or the bold context menu
 * entry finds the item's analysis in the stored view model and shows it in a DaxOptimizerCodeView.
 * The second menu entry locates the item in the loaded model. The services come from Program.DI
 * and stay null in design mode.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Menu;
using DevExpress.XtraTreeList.Nodes;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.TOMWrapper;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Extensions;
using WelriTia.Properties;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views.DaxOptimizer;

/// <summary>
/// "Calc Items" page of the DAX Optimizer results view, listing calculation items with their issue counts.
/// </summary>
internal partial class CalcItemsPage : XtraUserControl
{
    private readonly IDaxOptimizerService _service;
    private readonly IMessageDialogService _messages;
    private readonly IModelHandlerProvider _modelHandlerProvider;
    private readonly INavigationService _navigationService;
    /// <summary>
    /// Set only by UpdateView. OpenResultsView reads its Data, so a view model must be supplied
    /// before rows can be opened.
    /// </summary>
    private IDaxOptimizerNavigationViewModel _viewModel;

    public CalcItemsPage()
    {
        InitializeComponent();
        // Returns before resolving services and wiring events, so the designer shows only the bare
        // tree.
        if (Program.DesignMode) return;

        _service = Program.DI<IDaxOptimizerService>();
        _messages = Program.DI<IMessageDialogService>();
        _modelHandlerProvider = Program.DI<IModelHandlerProvider>();
        _navigationService = Program.DI<INavigationService>();

        SetupColumns();

        // Overrides the designer's AutoWidth = false so the columns are fitted to the control's
        // width.
        treeCalcItems.OptionsView.AutoWidth = true;

        treeCalcItems.VirtualTreeGetChildNodes += TreeList_GetChildNodes;
        treeCalcItems.VirtualTreeGetCellValue += TreeCalcItemsVirtualTreeGetCellValue;
        treeCalcItems.RowClick += TreeCalcItemsRowClick;
        treeCalcItems.NodeCellStyle += TreeCalcItemsNodeCellStyle;
        // Cancelling every editor keeps cells out of edit mode, alongside the designer's ReadOnly
        // option.
        treeCalcItems.ShowingEditor += (_, e) => e.Cancel = true;
        treeCalcItems.PopupMenuShowing += TreeCalcItemsPopupMenuShowing;
        treeCalcItems.AddLockColumnWidthsPopupMenuOption();
        treeCalcItems.EnableColumnHeaderHtmlTooltips();
    }

    private void SetupColumns()
    {
        treeCalcItems.BeginUpdate();
        // Clearing first lets UpdateView call this again for each new result without duplicating
        // columns.
        treeCalcItems.Columns.Clear();
        treeCalcItems
            .AddColumn(Strings.CalculationItem, "Name", 200)
            .AddColumn(Strings.CalculationGroup, "TableName", 200)
            .AddNumberColumn(Strings.Issues, "Issues", 50, Strings.CalculationItemIssuesTooltip)
            .Flush();
        treeCalcItems.EndUpdate();
    }

    private void FindInTomExplorer(TreeListNode node)
    {
        // Records that are not a CalcItem, such as the root, are ignored.
        if (treeCalcItems.GetDataRecordByNode(node) is not CalcItem calcItem) return;
        var calculationItem = _service.FindInCurrentModel(calcItem);
        // When the current model has no match, the warning names the item and its table.
        if (calculationItem == null)
            _messages.ShowWarning(Strings.CalculationItemNotFound, string.Format(Strings.CalculationItemNotFoundDetails, calcItem.Name, calcItem.TableName));
        else
            _navigationService.GoTo(calculationItem, new() { FocusTarget = FocusTarget.Editor });
    }

    private void OpenResultsView(TreeListNode node)
    {
        if (treeCalcItems.GetDataRecordByNode(node) is not CalcItem calcItem) return;
        // Nothing opens when the analysis has no entry for this item.
        var objectAnalysis = _viewModel.Data.Analysis.ObjectAnalyses.FindByCalcItem(calcItem);
        if (objectAnalysis == null) return;

        var viewService = Program.DI<IViewService>();
        // Reuses the first open code view and brings it to the front; a new one is created only
        // when none exists.
        var resultsView = viewService.Views.OfType<DaxOptimizerCodeView>().FirstOrDefault();
        if (resultsView == null)
            resultsView = viewService.New<DaxOptimizerCodeView>(Strings.DaxOptimizerResults, true);
        else
            viewService.GoTo(resultsView);
        resultsView.SetObjectAnalysis(objectAnalysis);
    }

    private void TreeCalcItemsRowClick(object sender, RowClickEventArgs e)
    {
        if (e.Clicks == 2) OpenResultsView(e.Node);
    }

    private void TreeCalcItemsVirtualTreeGetCellValue(object sender, VirtualTreeGetCellValueInfo e)
    {
        // The VersionData root gets no cell values; only CalcItem rows are filled, and an unknown
        // field name yields null.
        if (e.Node is not CalcItem item) return;

        e.CellData = e.Column.FieldName switch
        {
            "Name" => item.Name,
            "TableName" => item.TableName,
            "Issues" => item.Issues,
            _ => null
        };
    }

    private void TreeList_GetChildNodes(object sender, VirtualTreeGetChildNodesInfo e)
    {
        // Only the root returns children, so CalcItem nodes are leaves.
        if (e.Node is VersionData vd)
            e.Children = (System.Collections.IList)vd.CalcItems;
    }

    private void TreeCalcItemsPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
    {
        // Uses the focused node, not the clicked point, and the menu lambdas capture it, so the
        // entries act on that node even if focus moves later.
        var node = treeCalcItems.FocusedNode;
        if (e.MenuType == TreeListMenuType.Node && node is not null)
        {
            var detailsItem = new DXMenuItem(Strings.ShowDetails, (_, _) => OpenResultsView(node)) { Appearance = { FontStyleDelta = FontStyle.Bold } };
            e.Menu.Items.Add(detailsItem);

            // The Find entry appears only while a model handler exists, since FindInCurrentModel
            // searches the current model.
            if (_modelHandlerProvider.ModelHandler != null)
            {
                e.Menu.Items.Add(new DXMenuItem(Strings.FindInTomExplorer, (_, _) => FindInTomExplorer(node)));
            }
        }
        else
            e.Menu.AddShowHideColumns(e.Menu.TreeList.Columns.Where(c => c.FieldName == "Name"));
    }

    private void TreeCalcItemsNodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
    {
        // Copies the column's alignment onto each cell, so every cell follows its column's
        // alignment.
        e.Appearance.TextOptions.HAlignment = e.Column.AppearanceCell.TextOptions.HAlignment;
    }

    public void UpdateView(IDaxOptimizerNavigationViewModel viewModel)
    {
        _viewModel = viewModel;
        treeCalcItems.BeginUpdate();
        // Detaching first drops the old rows; with null Data the tree is left empty.
        treeCalcItems.DataSource = null;

        if (viewModel.Data is null)
        {
            treeCalcItems.EndUpdate();
            return;
        }

        SetupColumns();
        treeCalcItems.DataSource = viewModel.Data;
        treeCalcItems.EndUpdate();

        // Sorting after EndUpdate resets any user sort and orders items by issue count, highest
        // first, e.g. 7, 3, 0.
        treeCalcItems.BeginSort();
        treeCalcItems.ClearSorting();
        treeCalcItems.Columns["Issues"].SortOrder = SortOrder.Descending;
        treeCalcItems.EndSort();
    }
}
