// Stands in for DevExpress (DevExpress.XtraGrid): a grid control whose GridView shows the rows and
// columns of its data source through a DataGridView, with row handles, focus and cell events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// Stands in for the DevExpress grid: a GridControl hosts one GridView, which builds a WinForms
    /// DataGridView, binds the control's DataSource through a BindingSource, and mirrors each
    /// visible GridColumn as a text column. Row handles here are DataGridView row indexes, and
    /// focus, selection, clicks and editing are forwarded from that DataGridView as grid events.
    /// Column and option changes call SyncColumns, which rebuilds the DataGridView columns, and a
    /// data source change rebinds and reapplies the sort unless a Begin/End update is still open.
    /// </summary>
    public class GridLevelNode { public string RelationName { get; set; } public Views.Base.BaseView LevelTemplate { get; set; } }
    public class GridLevelTree { public GridLevelNode[] Nodes { get; } = new GridLevelNode[0]; }
    public class ViewRepositoryCollection : Collection<Views.Base.BaseView> { public void AddRange(Views.Base.BaseView[] v) { foreach (var i in v) Add(i); } }

    /// <summary>Hosts its MainView; the view shows the data source's rows.</summary>
    public partial class GridControl : DevExpress.XtraEditors.BaseControl, ISupportInitialize
    {
        public bool UseDisabledStatePainter { get; set; } = true;
        BaseView mainView; object dataSource;
        public GridControl() { Size = new Size(300, 200); }
        public BaseView MainView { get => mainView; set { if (mainView == value) return; mainView?.Detach(); mainView = value; if (value != null) { value.GridControl = this; if (!ViewCollection.Contains(value)) ViewCollection.Add(value); value.Attach(this); value.OnDataSourceChanged(); } } }
        public BaseView DefaultView => mainView;
        /// <summary>
        /// The setter ignores its value and the getter always returns MainView, unlike DevExpress,
        /// where FocusedView can be a detail view.
        /// </summary>
        public BaseView FocusedView { get => mainView; set { } }
        public ViewRepositoryCollection ViewCollection { get; } = new ViewRepositoryCollection();
        public GridLevelTree LevelTree { get; } = new GridLevelTree();
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public object DataSource { get => dataSource; set { dataSource = value; mainView?.OnDataSourceChanged(); } }
        public string DataMember { get; set; }
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        public bool UseEmbeddedNavigator { get; set; }
        public bool ShowOnlyPredefinedDetails { get; set; }
        public event EventHandler DataSourceChanged;
        internal void RaiseDataSourceChanged() => DataSourceChanged?.Invoke(this, EventArgs.Empty);
        public void RefreshDataSource() => mainView?.OnDataSourceChanged();
        public void BeginInit() { }
        public void EndInit() { mainView?.OnDataSourceChanged(); }
        public void BeginUpdate() => mainView?.BeginUpdate();
        public void EndUpdate() => mainView?.EndUpdate();
        public void ForceInitialize() { }
        /// <summary>
        /// The point is ignored and MainView is always returned, whereas DevExpress returns the
        /// view under the point.
        /// </summary>
        public BaseView GetViewAt(Point p) => mainView;
        /// <summary>
        /// Opens nothing here, unlike DevExpress, which shows a print preview of the grid.
        /// </summary>
        public void ShowPrintPreview() { }
        /// <summary>
        /// Writes comma-separated display text rather than an Excel workbook, so a file named .xlsx
        /// will not open as a real workbook; ExportToText writes the same comma-separated format.
        /// </summary>
        public void ExportToXlsx(string path) => mainView?.ExportToCsvCore(path);
        public void ExportToCsv(string path) => mainView?.ExportToCsvCore(path);
        public void ExportToText(string path) => mainView?.ExportToCsvCore(path);
    }
    public static class GridControl2 { public const int InvalidRowHandle = int.MinValue + 1; }
    public enum FilterPanelVisibility { Default, Never, Always, ShowAlways2 }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn { public bool AllowEdit { get; set; } = true; public bool AllowFocus { get; set; } = true; public bool ReadOnly { get; set; } public bool AllowSort2 { get; set; } public DefaultBoolean AllowSort { get; set; } public bool AllowMove { get; set; } = true; public bool AllowSize { get; set; } = true; public bool AllowGroup2 { get; set; } public DefaultBoolean AllowGroup { get; set; } public bool FixedWidth { get; set; } public bool ShowCaption { get; set; } = true; public bool ShowInCustomizationForm { get; set; } = true; public bool AllowShowHide { get; set; } = true; public bool Printable2 { get; set; } public DefaultBoolean Printable { get; set; } public bool TabStop { get; set; } = true; public bool AllowIncrementalSearch { get; set; } = true; public bool ImmediateUpdateRowPosition2 { get; set; } public DefaultBoolean AllowMerge { get; set; } }
    public class OptionsColumnFilter { public bool AllowFilter { get; set; } = true; public bool AllowAutoFilter { get; set; } = true; public FilterPopupMode FilterPopupMode { get; set; } public bool ImmediateUpdateAutoFilter { get; set; } = true; public AutoFilterCondition AutoFilterCondition { get; set; } public bool ShowEmptyDateFilter { get; set; } public bool AllowFilterModeChanging2 { get; set; } public DefaultBoolean AllowFilterModeChanging { get; set; } public ColumnFilterMode FilterBySortField2 { get; set; } }
    public enum FilterPopupMode { Default, List, CheckedList, DateSmart, DateAlt, Date, Excel, Custom }
    public enum AutoFilterCondition { Default, Like, Equals, Contains, BeginsWith, EndsWith, Greater, Less }
    public enum ColumnFilterMode { Value, DisplayText }
    public enum FixedStyle { None, Left, Right }
    /// <summary>A grid column bound to a field of the rows.</summary>
    public class GridColumn
    {
        /// <summary>Whether filters compare the cell values or their display text.</summary>
        public ColumnFilterMode FilterMode { get; set; }
        string caption; bool visible = true; int visibleIndex = -1, width = 75;
        internal GridView View;
        public GridColumn() { }
        public string Name { get; set; }
        public string FieldName { get; set; } = "";
        public string Caption { get => caption ?? FieldName; set { caption = value; View?.SyncColumns(); } }
        public string CustomizationCaption { get; set; }
        public string ToolTip { get; set; }
        public bool Visible { get => visible; set { visible = value; if (value && visibleIndex < 0) visibleIndex = View?.Columns.Count(c => c.visible && c.visibleIndex >= 0) ?? 0; if (!value) visibleIndex = -1; View?.SyncColumns(); } }
        public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; visible = value >= 0; View?.SyncColumns(); } }
        public int Width { get => width; set { width = value; View?.SyncColumns(); } }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int AbsoluteIndex => View?.Columns.IndexOf(this) ?? -1;
        public object Tag { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public RepositoryItem RealColumnEdit => ColumnEdit;
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public OptionsColumnFilter OptionsFilter { get; } = new OptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public DevExpress.Data.ColumnSortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public int GroupIndex { get; set; } = -1;
        public DevExpress.Data.UnboundColumnType UnboundType { get; set; }
        public DevExpress.Data.UnboundColumnType UnboundDataType { get => UnboundType; set => UnboundType = value; }
        public string UnboundExpression { get; set; }
        public FixedStyle Fixed { get; set; }
        public Type ColumnType { get; internal set; } = typeof(object);
        public string FilterInfo2 { get; set; }
        public DevExpress.XtraGrid.ColumnSortMode SortMode { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public HorzAlignment ImageAlignment { get; set; }
        public GridView View2 => View;
        public BaseView ViewBase => View;
        public void BestFit() => View?.BestFitColumn(this);
    }
    public class GridColumnCollection : Collection<GridColumn>
    {
        readonly GridView view;
        internal GridColumnCollection(GridView v) { view = v; }
        public GridColumn this[string fieldName] => ColumnByFieldName(fieldName);
        public GridColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
        public GridColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
        public GridColumn AddField(string fieldName) { var c = new GridColumn { FieldName = fieldName, Name = "col" + fieldName }; Add(c); return c; }
        public GridColumn AddVisible(string fieldName) { var c = AddField(fieldName); c.VisibleIndex = Count - 1; return c; }
        public GridColumn AddVisible(string fieldName, string caption) { var c = AddVisible(fieldName); c.Caption = caption; return c; }
        public void AddRange(GridColumn[] columns) { foreach (var c in columns) Add(c); }
        protected override void InsertItem(int index, GridColumn item) { item.View = view; base.InsertItem(index, item); view.SyncColumns(); }
        protected override void RemoveItem(int index) { this[index].View = null; base.RemoveItem(index); view.SyncColumns(); }
        protected override void ClearItems() { foreach (var c in this) c.View = null; base.ClearItems(); view.SyncColumns(); }
    }
}

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    /// <summary>The sort entries of a grid view: its sorted columns by SortIndex (sorted without an index last).</summary>
    public class GridColumnSortInfoCollection
    {
        readonly DevExpress.XtraGrid.Views.Grid.GridView view;
        public GridColumnSortInfoCollection(DevExpress.XtraGrid.Views.Grid.GridView view) { this.view = view; }
        System.Collections.Generic.List<DevExpress.XtraGrid.Columns.GridColumn> Sorted => view.Columns.Where(c => c.SortOrder != DevExpress.Data.ColumnSortOrder.None).OrderBy(c => c.SortIndex < 0 ? int.MaxValue : c.SortIndex).ToList();
        public int Count => Sorted.Count;
        public void RemoveAt(int index) { var c = Sorted[index]; c.SortOrder = DevExpress.Data.ColumnSortOrder.None; c.SortIndex = -1; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class FocusedRowChangedEventArgs : EventArgs { public FocusedRowChangedEventArgs(int prev, int focused) { PrevFocusedRowHandle = prev; FocusedRowHandle = focused; } public int PrevFocusedRowHandle { get; } public int FocusedRowHandle { get; } }
    public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);
    public class FocusedColumnChangedEventArgs : EventArgs { public FocusedColumnChangedEventArgs(GridColumn prev, GridColumn focused) { PrevFocusedColumn = prev; FocusedColumn = focused; } public GridColumn PrevFocusedColumn { get; } public GridColumn FocusedColumn { get; } }
    public delegate void FocusedColumnChangedEventHandler(object sender, FocusedColumnChangedEventArgs e);
    public class CellValueChangedEventArgs : EventArgs { public CellValueChangedEventArgs(int rowHandle, GridColumn column, object value) { RowHandle = rowHandle; Column = column; Value = value; } public int RowHandle { get; } public GridColumn Column { get; } public object Value { get; } }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public class CustomColumnDisplayTextEventArgs : EventArgs { public CustomColumnDisplayTextEventArgs(int listSourceRowIndex, GridColumn column, object value, string text) { ListSourceRowIndex = listSourceRowIndex; Column = column; Value = value; DisplayText = text; } public int ListSourceRowIndex { get; } public GridColumn Column { get; } public object Value { get; } public string DisplayText { get; set; } public bool IsForGroupRow { get; } }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    public class CustomColumnDataEventArgs : DevExpress.Data.UnboundColumnDataEventArgs { public GridColumn Column { get; set; } }
    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
    /// <summary>
    /// DefaultDraw does nothing in this stub, whereas DevExpress paints the default cell content
    /// when it is called.
    /// </summary>
    public class RowCellCustomDrawEventArgs : EventArgs { public RowCellCustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, int rowHandle, GridColumn column, object value, string text) { Cache = cache; Bounds = bounds; Appearance = app; RowHandle = rowHandle; Column = column; CellValue = value; DisplayText = text; } public GraphicsCache Cache { get; } public Graphics Graphics => Cache.Graphics; public Rectangle Bounds { get; } public AppearanceObject Appearance { get; } public int RowHandle { get; } public GridColumn Column { get; } public object CellValue { get; } public string DisplayText { get; set; } public bool Handled { get; set; } public void DefaultDraw() { } }
    public delegate void RowCellCustomDrawEventHandler(object sender, RowCellCustomDrawEventArgs e);
    public class CustomRowCellEditEventArgs : EventArgs { public CustomRowCellEditEventArgs(int rowHandle, GridColumn column, RepositoryItem item) { RowHandle = rowHandle; Column = column; RepositoryItem = item; } public int RowHandle { get; } public GridColumn Column { get; } public RepositoryItem RepositoryItem { get; set; } }
    public delegate void CustomRowCellEditEventHandler(object sender, CustomRowCellEditEventArgs e);
    public class BaseContainerValidateEditorEventArgs : EventArgs { public object Value { get; set; } public bool Valid { get; set; } = true; public string ErrorText { get; set; } }
    public delegate void BaseContainerValidateEditorEventHandler(object sender, BaseContainerValidateEditorEventArgs e);
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    /// <summary>Arguments of a custom-draw event: the cache and bounds to paint in.</summary>
    public class CustomDrawEventArgs : EventArgs { public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; } public GraphicsCache Cache { get; } public Graphics Graphics => Cache.Graphics; public Rectangle Bounds { get; } public AppearanceObject Appearance { get; } public bool Handled { get; set; } public void DefaultDraw() { } }
    public delegate void CustomDrawEventHandler(object sender, CustomDrawEventArgs e);
    public class ColumnView : BaseView { }
    public abstract class ColumnViewBase2 { }

    /// <summary>Base of grid views: keeps the control and update counters.</summary>
    public class BaseView : Component, ISupportInitialize
    {
        protected int updating;
        public GridControl GridControl { get; set; }
        public string Name { get; set; }
        public string ViewCaption { get; set; }
        public bool IsLoading => updating > 0;
        public virtual int RowCount => 0;
        public virtual int DataRowCount => RowCount;
        public object DataSource => GridControl?.DataSource;
        internal virtual void Attach(GridControl grid) { }
        internal virtual void Detach() { }
        internal virtual void OnDataSourceChanged() { }
        internal virtual void ExportToCsvCore(string path) { }
        public virtual void RefreshData() => OnDataSourceChanged();
        public virtual void LayoutChanged() { }
        public void BeginInit() => updating++;
        public void EndInit() { if (--updating <= 0) { updating = 0; OnDataSourceChanged(); } }
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (--updating <= 0) { updating = 0; LayoutChanged(); if (sourceChangedWhileUpdating) OnDataSourceChanged(); } }
        /// <summary>A data source set between BeginUpdate and EndUpdate is bound at EndUpdate.</summary>
        internal bool sourceChangedWhileUpdating;
        public void BeginDataUpdate() => BeginUpdate();
        public void EndDataUpdate() { EndUpdate(); OnDataSourceChanged(); }
        public void Invalidate() => GridControl?.Invalidate();
        /// <summary>
        /// The four layout methods neither write nor read anything, unlike DevExpress, which saves
        /// and restores column layout and options.
        /// </summary>
        public void SaveLayoutToXml(string path) { }
        public void RestoreLayoutFromXml(string path) { }
        public void SaveLayoutToStream(System.IO.Stream s) { }
        public void RestoreLayoutFromStream(System.IO.Stream s) { }
        public virtual void ExportToXlsx(string path) => ExportToCsvCore(path);
        public virtual void ExportToCsv(string path) => ExportToCsvCore(path);
        public virtual void ExportToText(string path) => ExportToCsvCore(path);
        public virtual void CopyToClipboard() { }
        public virtual void ShowFindPanel() { }
        public virtual void HideFindPanel() { }
        public virtual bool IsFocusedView => GridControl?.ContainsFocus == true;
        public event EventHandler DataSourceChanged;
        protected void RaiseDataSourceChanged() => DataSourceChanged?.Invoke(this, EventArgs.Empty);
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMenuType { User, Summary, Column, Group, Row, AutoFilter }
    public enum NewItemRowPosition { None, Top, Bottom }
    public enum GridMultiSelectMode { RowSelect, CellSelect, CheckBoxRowSelect }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }
    public class GridOptionsView { public bool ShowGroupPanel { get; set; } = true; public bool ShowIndicator { get; set; } = true; public bool ShowColumnHeaders { get; set; } = true; public bool ColumnAutoWidth { get; set; } = true; public bool ShowAutoFilterRow { get; set; } public bool ShowFooter { get; set; } public bool ShowHorizontalLines2 { get; set; } public DefaultBoolean ShowHorizontalLines { get; set; } public DefaultBoolean ShowVerticalLines { get; set; } public bool EnableAppearanceEvenRow { get; set; } public bool EnableAppearanceOddRow { get; set; } public bool RowAutoHeight { get; set; } public bool ShowDetailButtons { get; set; } = true; public bool ShowViewCaption { get; set; } public bool ColumnHeaderAutoHeight2 { get; set; } public DefaultBoolean ColumnHeaderAutoHeight { get; set; } public NewItemRowPosition NewItemRowPosition { get; set; } public bool ShowErrorPanel2 { get; set; } public DefaultBoolean ShowErrorPanel { get; set; } public DevExpress.XtraGrid.FilterPanelVisibility ShowFilterPanelMode2 { get; set; } public ShowFilterPanelMode ShowFilterPanelMode { get; set; } public bool AllowHtmlDrawHeaders { get; set; } public bool AllowCellMerge { get; set; } public bool ShowPreview { get; set; } public bool AnimationType2 { get; set; } public bool BestFitMaxRowCount2 { get; set; } public int BestFitMaxRowCount { get; set; } = -1; public bool WaitAnimationOptions2 { get; set; } public bool ShowButtonMode2 { get; set; } public ShowButtonModeEnum ShowButtonMode { get; set; } public bool AllowHtmlDrawGroups { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; public bool ShowEmptyPriorityImage { get; set; } public bool ShowGroupExpandCollapseButtons { get; set; } = true; public bool AutoCalcPreviewLineCount { get; set; } public DefaultBoolean ShowPreviewRowLines { get; set; } public bool HeaderFilterButtonShowMode2 { get; set; } public DevExpress.XtraEditors.Controls.BorderStyles BorderStyle2 { get; set; } public bool ShowGroupedColumns { get; set; } }
    public class GridOptionsBehavior {
        public DefaultBoolean AllowGroupExpandAnimation { get; set; } public bool Editable { get; set; } = true; public bool ReadOnly { get; set; } public bool AllowIncrementalSearch { get; set; } public bool AutoPopulateColumns { get; set; } = true; public bool AllowAddRows2 { get; set; } public DefaultBoolean AllowAddRows { get; set; } public DefaultBoolean AllowDeleteRows { get; set; } public bool CopyToClipboardWithColumnHeaders { get; set; } = true; public bool KeepFocusedRowOnUpdate { get; set; } = true; public bool AllowFixedGroups2 { get; set; } public DefaultBoolean AllowFixedGroups { get; set; } public bool ImmediateUpdateRowPosition { get; set; } = true; public bool SmartVertScrollBar { get; set; } = true; public bool AutoExpandAllGroups { get; set; } public bool AllowPixelScrolling2 { get; set; } public DefaultBoolean AllowPixelScrolling { get; set; } public bool FocusLeaveOnTab { get; set; } public bool KeepGroupExpandedOnSorting { get; set; } = true; public bool AllowValidationErrors { get; set; } = true; public DevExpress.XtraEditors.Controls.ShowButtonModeEnum EditorShowMode2 { get; set; } public DevExpress.XtraTreeList.EditorShowMode EditorShowMode { get; set; } public bool CacheValuesOnRowUpdating2 { get; set; } public bool AllowSortAnimation2 { get; set; } public DefaultBoolean AllowSortAnimation { get; set; } public bool AutoSelectAllInEditor { get; set; } = true; }
    public class GridOptionsSelection { public bool MultiSelect { get; set; } public GridMultiSelectMode MultiSelectMode { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; public bool EnableAppearanceFocusedRow { get; set; } = true; public bool EnableAppearanceHideSelection { get; set; } = true; public bool InvertSelection { get; set; } public bool UseIndicatorForSelection { get; set; } = true; public bool ShowCheckBoxSelectorInColumnHeader2 { get; set; } public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; } public DefaultBoolean ResetSelectionClickOutsideCheckboxSelector { get; set; } public int CheckBoxSelectorColumnWidth { get; set; } }
    public class GridOptionsCustomization { public bool AllowFilter { get; set; } = true; public bool AllowSort { get; set; } = true; public bool AllowGroup { get; set; } = true; public bool AllowColumnMoving { get; set; } = true; public bool AllowColumnResizing { get; set; } = true; public bool AllowQuickHideColumns { get; set; } = true; public bool AllowRowSizing { get; set; } public bool AllowMergedGrouping2 { get; set; } public DefaultBoolean AllowMergedGrouping { get; set; } }
    public class GridOptionsMenu { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; public bool EnableGroupPanelMenu { get; set; } = true; public bool ShowAutoFilterRowItem { get; set; } = true; public bool ShowGroupSortSummaryItems { get; set; } = true; public bool ShowConditionalFormattingItem { get; set; } public bool ShowAddNewSummaryItem2 { get; set; } public DefaultBoolean ShowAddNewSummaryItem { get; set; } public bool ShowSplitItem { get; set; } public bool DialogFormBorderEffect2 { get; set; } public DefaultBoolean ShowFooterItem { get; set; } }
    public class GridOptionsFind { public bool AlwaysVisible { get; set; } public bool AllowFindPanel { get; set; } = true; public bool ShowCloseButton { get; set; } = true; public bool ShowFindButton { get; set; } = true; public bool ShowClearButton { get; set; } = true; public int FindDelay { get; set; } = 1000; public string FindNullPrompt { get; set; } public string FindFilterColumns { get; set; } = "*"; public bool HighlightFindResults { get; set; } = true; public DevExpress.XtraEditors.FindPanelBehavior Behavior { get; set; } public DevExpress.Data.Filtering.FilterCondition Condition { get; set; } public DevExpress.XtraTreeList.FindMode FindMode { get; set; } public bool SearchInPreview { get; set; } }
    public class GridOptionsFilter { public bool AllowFilterEditor { get; set; } = true; public bool AllowColumnMRUFilterList { get; set; } = true; public bool AllowMRUFilterList { get; set; } = true; public bool UseNewCustomFilterDialog { get; set; } public bool ShowAllTableValuesInFilterPopup { get; set; } public DefaultBoolean ShowCustomFunctions { get; set; } public int ColumnFilterPopupMode2 { get; set; } public DevExpress.XtraGrid.Columns.FilterPopupMode ColumnFilterPopupMode { get; set; } public DefaultBoolean DefaultFilterEditorView2 { get; set; } public bool AllowAutoFilterConditionChange2 { get; set; } public DefaultBoolean AllowAutoFilterConditionChange { get; set; } public DefaultBoolean FilterEditorAggregateEditing2 { get; set; } public int MaxCheckedListItemCount { get; set; } public bool FilterEditorUseMenuForOperandsAndOperators { get; set; } public bool ShowAllTableValuesInCheckedFilterPopup { get; set; } = true; public int ColumnFilterPopupMaxRecordsCount { get; set; } = 1000; }
    public class GridOptionsClipboard { public DefaultBoolean AllowCopy { get; set; } public DefaultBoolean CopyColumnHeaders { get; set; } public DefaultBoolean AllowHtmlFormat { get; set; } public DefaultBoolean AllowRtfFormat { get; set; } public DefaultBoolean AllowExcelFormat { get; set; } public DefaultBoolean AllowCsvFormat { get; set; } public DefaultBoolean AllowTxtFormat { get; set; } public DefaultBoolean ShowProgress2 { get; set; } public int ClipboardMode { get; set; } public DefaultBoolean PasteMode2 { get; set; } }
    public class GridOptionsPrint { public bool PrintHeader { get; set; } = true; public bool AutoWidth { get; set; } = true; }
    public class GridOptionsLayout { public bool StoreAllOptions { get; set; } public bool StoreAppearance { get; set; } public bool StoreDataSettings { get; set; } = true; public bool StoreVisualOptions { get; set; } = true; public GridOptionsLayoutColumns Columns { get; } = new GridOptionsLayoutColumns(); }
    public class GridOptionsLayoutColumns { public bool StoreAllOptions { get; set; } public bool StoreAppearance { get; set; } public bool StoreLayout { get; set; } = true; public bool AddNewColumns { get; set; } = true; public bool RemoveOldColumns { get; set; } = true; }
    public class GridOptionsDetail { public bool EnableMasterViewMode { get; set; } = true; public bool ShowDetailTabs { get; set; } = true; public bool AllowZoomDetail { get; set; } = true; }
    public class GridOptionsNavigation { public bool AutoFocusNewRow { get; set; } public bool AutoMoveRowFocus { get; set; } = true; public bool EnterMoveNextColumn { get; set; } public bool UseTabKey { get; set; } = true; }
    public class GridOptionsEditForm { public int PopupEditFormWidth { get; set; } = 600; public int FormCaptionFormat2 { get; set; } public DefaultBoolean ShowOnDoubleClick { get; set; } public DefaultBoolean ShowOnEnterKey { get; set; } public DefaultBoolean ShowOnF2Key { get; set; } }
    public class GridOptionsScrollAnnotations { public DefaultBoolean ShowFocusedRow { get; set; } public DefaultBoolean ShowSelectedRows { get; set; } public DefaultBoolean ShowErrors { get; set; } public DefaultBoolean ShowCustomAnnotations { get; set; } }
    public class GridViewAppearances
    {
        public AppearanceObject Row { get; } = new AppearanceObject(); public AppearanceObject FocusedRow { get; } = new AppearanceObject(); public AppearanceObject FocusedCell { get; } = new AppearanceObject(); public AppearanceObject SelectedRow { get; } = new AppearanceObject(); public AppearanceObject HeaderPanel { get; } = new AppearanceObject(); public AppearanceObject Empty { get; } = new AppearanceObject(); public AppearanceObject EvenRow { get; } = new AppearanceObject(); public AppearanceObject OddRow { get; } = new AppearanceObject(); public AppearanceObject HideSelectionRow { get; } = new AppearanceObject(); public AppearanceObject GroupPanel { get; } = new AppearanceObject(); public AppearanceObject GroupRow { get; } = new AppearanceObject(); public AppearanceObject FooterPanel { get; } = new AppearanceObject(); public AppearanceObject ViewCaption { get; } = new AppearanceObject(); public AppearanceObject Preview { get; } = new AppearanceObject(); public AppearanceObject HorzLine { get; } = new AppearanceObject(); public AppearanceObject VertLine { get; } = new AppearanceObject(); public AppearanceObject TopNewRow { get; } = new AppearanceObject(); public AppearanceObject FilterPanel { get; } = new AppearanceObject(); public AppearanceObject HotTrackedRow { get; } = new AppearanceObject(); public AppearanceObject EmptySpace2 { get; } = new AppearanceObject();
    }
    public class RowCellStyleEventArgs : EventArgs { public RowCellStyleEventArgs(int rowHandle, GridColumn column, AppearanceObject appearance, object cellValue = null) { RowHandle = rowHandle; Column = column; Appearance = appearance; CellValue = cellValue; } public object CellValue { get; } public int RowHandle { get; } public GridColumn Column { get; } public AppearanceObject Appearance { get; } public DevExpress.Utils.Drawing.ObjectState State { get; set; } }
    public delegate void RowCellStyleEventHandler(object sender, RowCellStyleEventArgs e);
    public class RowStyleEventArgs : EventArgs { public RowStyleEventArgs(int rowHandle, AppearanceObject appearance) { RowHandle = rowHandle; Appearance = appearance; } public int RowHandle { get; } public AppearanceObject Appearance { get; } public bool HighPriority { get; set; } }
    public delegate void RowStyleEventHandler(object sender, RowStyleEventArgs e);
    public class RowClickEventArgs : DXMouseEventArgs { public RowClickEventArgs(MouseEventArgs e, int rowHandle) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; } public int RowHandle { get; } public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo HitInfo { get; set; } }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public class RowCellClickEventArgs : DXMouseEventArgs { public RowCellClickEventArgs(MouseEventArgs e, int rowHandle, GridColumn column, object value) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { RowHandle = rowHandle; Column = column; CellValue = value; } public int RowHandle { get; } public GridColumn Column { get; } public object CellValue { get; } public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo HitInfo { get; set; } }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
    public class PopupMenuShowingEventArgs : EventArgs { public PopupMenuShowingEventArgs(GridMenuType type, DevExpress.XtraGrid.Menu.GridViewMenu menu, Point point, DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo) { MenuType = type; Menu = menu; Point = point; HitInfo = hitInfo; } public GridMenuType MenuType { get; } public DevExpress.XtraGrid.Menu.GridViewMenu Menu { get; } public Point Point { get; } public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo HitInfo { get; } public bool Allow { get; set; } = true; }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public class CustomDrawRowIndicatorEventArgs : RowCellCustomDrawEventArgs { public CustomDrawRowIndicatorEventArgs(GraphicsCache c, Rectangle b, AppearanceObject a, int row) : base(c, b, a, row, null, null, null) { } public IndicatorInfo Info { get; } = new IndicatorInfo(); }
    public class IndicatorInfo { public string DisplayText { get; set; } public int ImageIndex { get; set; } = -1; }
    public delegate void RowIndicatorCustomDrawEventHandler(object sender, CustomDrawRowIndicatorEventArgs e);
    public class FilterPopupExcelEventArgs : EventArgs { public GridColumn Column { get; set; } public bool ShowAdvancedMode { get; set; } = true; public bool ShowFilters { get; set; } = true; public bool ShowValues { get; set; } = true; public bool ShowCustomFilters { get; set; } = true; public bool ShowAggregates { get; set; } public bool ShowNulls { get; set; } public bool IsRadioMode { get; set; } public bool ShowComparisons { get; set; } = true; public bool ShowFiltersTab { get; set; } = true; public bool ShowLikeFilters { get; set; } = true; public bool ShowBlanks { get; set; } = true; public bool ShowPredefinedFilters { get; set; } = true; public bool ShowSequences { get; set; } = true; }
    public delegate void FilterPopupExcelEventHandler(object sender, FilterPopupExcelEventArgs e);
    public class SubstituteFilterEventArgs : EventArgs { public DevExpress.Data.Filtering.CriteriaOperator Filter { get; set; } }
    public class CustomRowFilterEventArgs : EventArgs { public CustomRowFilterEventArgs(int listSourceRow) { ListSourceRow = listSourceRow; } public int ListSourceRow { get; } public bool Visible { get; set; } = true; public bool Handled { get; set; } }
    public class ShowingEditorEventArgs2 : CancelEventArgs { }

    /// <summary>Shows the rows of the grid's data source through a DataGridView.</summary>
    public class GridView : ColumnView
    {
        internal DataGridView Dgv;
        readonly BindingSource binding = new BindingSource();
        int focusedRowHandle = GridView.InvalidRowHandle;
        GridColumn focusedColumn;
        bool syncing;
        public const int InvalidRowHandle = int.MinValue + 1;
        public const int NewItemRowHandle = int.MinValue + 2;
        public const int AutoFilterRowHandle = int.MinValue + 3;
        public GridView() { Columns = new GridColumnCollection(this); }
        public GridView(GridControl grid) : this() { grid.MainView = this; }
        public GridColumnCollection Columns { get; }
        /// <summary>
        /// Returns a copy built on a throwaway GridView, so adding to or removing from it does not
        /// change this view's columns.
        /// </summary>
        public GridColumnCollection VisibleColumns { get { var c = new GridColumnCollection(new GridView()); foreach (var x in Columns.Where(x => x.Visible).OrderBy(x => x.VisibleIndex)) c.Items2Add(x); return c; } }
        public GridColumnCollection SortedColumns { get { var c = new GridColumnCollection(new GridView()); foreach (var x in Columns.Where(x => x.SortOrder != DevExpress.Data.ColumnSortOrder.None)) c.Items2Add(x); return c; } }
        public GridOptionsView OptionsView { get; } = new GridOptionsView();
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsClipboard OptionsClipboard { get; } = new GridOptionsClipboard();
        public GridOptionsPrint OptionsPrint { get; } = new GridOptionsPrint();
        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsNavigation OptionsNavigation { get; } = new GridOptionsNavigation();
        public GridOptionsScrollAnnotations OptionsScrollAnnotations { get; } = new GridOptionsScrollAnnotations();
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public GridViewAppearances AppearancePrint { get; } = new GridViewAppearances();
        /// <summary>The appearances the rows are painted with (the view's own Appearance; skins change nothing here).</summary>
        public GridViewAppearances PaintAppearance => Appearance;
        /// <summary>The sorted columns in sort order; removing an entry unsorts its column.</summary>
        public GridColumnSortInfoCollection SortInfo => new GridColumnSortInfoCollection(this);
        public ViewInfo.GridViewInfo GetViewInfo() => ViewInfo;
        /// <summary>The images the view's cells and menus refer to by index.</summary>
        public object Images { get; set; }
        public Collection<object> FormatRules { get; } = new Collection<object>();
        public int RowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int IndicatorWidth { get; set; } = -1;
        public int FixedLineWidth { get; set; }
        public int HorzScrollStep { get; set; }
        public string GroupPanelText { get; set; }
        public DevExpress.XtraEditors.ScrollVisibility HorzScrollVisibility { get; set; }
        public DevExpress.XtraEditors.ScrollVisibility VertScrollVisibility { get; set; }
        public DevExpress.XtraEditors.BaseEdit ActiveEditor => Dgv?.EditingControl as DevExpress.XtraEditors.BaseEdit;
        /// <summary>
        /// The setter ignores its value, unlike DevExpress, which replaces the value held in the
        /// active editor.
        /// </summary>
        public object EditingValue { get => Dgv?.CurrentCell?.EditedFormattedValue; set { } }
        public bool IsEditing => Dgv?.IsCurrentCellInEditMode == true;
        /// <summary>
        /// ActiveFilterCriteria, ActiveFilterString and ActiveFilterEnabled are only stored and
        /// never filter rows here, unlike DevExpress; ApplyFindFilter is the only code that hides
        /// rows.
        /// </summary>
        public DevExpress.Data.Filtering.CriteriaOperator ActiveFilterCriteria { get; set; }
        public string ActiveFilterString { get; set; } = "";
        public bool ActiveFilterEnabled { get; set; } = true;
        public string FindFilterText { get; private set; } = "";
        public int TopRowIndex { get => Dgv?.FirstDisplayedScrollingRowIndex ?? 0; set { if (Dgv != null && value >= 0 && value < Dgv.RowCount) Dgv.FirstDisplayedScrollingRowIndex = value; } }
        public int LeftCoord { get => Dgv?.HorizontalScrollingOffset ?? 0; set { if (Dgv != null) Dgv.HorizontalScrollingOffset = value; } }
        /// <summary>
        /// Counts every DataGridView row, including rows hidden by ApplyFindFilter, while in
        /// DevExpress rows that a filter removes are left out of RowCount.
        /// </summary>
        public override int RowCount => Dgv?.RowCount ?? 0;
        public override int DataRowCount => RowCount;
        public int SelectedRowsCount => GetSelectedRows().Length;
        public bool IsEmpty => RowCount == 0;
        public ViewInfo.GridViewInfo ViewInfo => new ViewInfo.GridViewInfo(this);

        public event FocusedRowChangedEventHandler FocusedRowChanged;
        public event FocusedColumnChangedEventHandler FocusedColumnChanged;
        public event CellValueChangedEventHandler CellValueChanged;
        /// <summary>
        /// CellValueChanging, CustomDrawCell, CustomDrawRowIndicator, CustomRowCellEditForEditing,
        /// ShownEditor, SubstituteFilter, ShowFilterPopupExcel and InvalidRowException are never
        /// raised by this stub, whereas DevExpress raises them.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanging;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event RowCellStyleEventHandler RowCellStyle;
        public event RowStyleEventHandler RowStyle;
        public event RowCellCustomDrawEventHandler CustomDrawCell;
        public event RowIndicatorCustomDrawEventHandler CustomDrawRowIndicator;
        public event RowClickEventHandler RowClick;
        public event RowCellClickEventHandler RowCellClick;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event CustomRowCellEditEventHandler CustomRowCellEdit;
        public event CustomRowCellEditEventHandler CustomRowCellEditForEditing;
        public event DevExpress.Data.SelectionChangedEventHandler SelectionChanged;
        public event EventHandler DoubleClick;
        public event EventHandler Click;
        public event KeyEventHandler KeyDown;
        public event KeyPressEventHandler KeyPress;
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event MouseEventHandler MouseMove;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event BaseContainerValidateEditorEventHandler ValidatingEditor;
        public event EventHandler ColumnFilterChanged;
        public event EventHandler EndSorting;
        public event EventHandler StartSorting;
        public event EventHandler TopRowChanged;
        public event EventHandler<CustomRowFilterEventArgs> CustomRowFilter;
        public event EventHandler<SubstituteFilterEventArgs> SubstituteFilter;
        public event FilterPopupExcelEventHandler ShowFilterPopupExcel;
        public event EventHandler Layout2;
        public event EventHandler ColumnWidthChanged;
        public event EventHandler FocusedRowObjectChanged;
        public event EventHandler InvalidRowException;
        public event MouseEventHandler MouseWheel;
        public event CustomDrawEventHandler CustomDrawEmptyForeground;
        /// <summary>Raised when the view paints itself without rows; the base raises CustomDrawEmptyForeground.</summary>
        protected virtual void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e) => CustomDrawEmptyForeground?.Invoke(this, e);
        public GridOptionsEditForm OptionsEditForm { get; } = new GridOptionsEditForm();
        /// <summary>Images the view's HTML templates refer to (kept only).</summary>
        public object HtmlImages { get; set; }
        public object GetFocusedValue() => FocusedValue;
        Label loadingPanel;
        /// <summary>Covers the grid with a "Loading..." panel until HideLoadingPanel.</summary>
        public void ShowLoadingPanel()
        {
            if (GridControl == null) return;
            if (loadingPanel == null) { loadingPanel = new Label { Text = "Loading...", TextAlign = ContentAlignment.MiddleCenter, Dock = DockStyle.Fill, BackColor = SystemColors.Window }; GridControl.Controls.Add(loadingPanel); }
            loadingPanel.Visible = true; loadingPanel.BringToFront();
        }
        public void HideLoadingPanel() { if (loadingPanel != null) loadingPanel.Visible = false; }

        internal override void Attach(GridControl grid)
        {
            Dgv = new DataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, AllowUserToDeleteRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, RowHeadersWidth = 24, BackgroundColor = SystemColors.Window, ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly, BorderStyle = System.Windows.Forms.BorderStyle.None };
            Dgv.DataSource = binding;
            grid.Controls.Add(Dgv);
            Dgv.CurrentCellChanged += (s, e) => OnCurrentCellChanged();
            // Always reports a Refresh action with InvalidRowHandle, while DevExpress can report
            // which row was added to or removed from the selection.
            Dgv.SelectionChanged += (s, e) => { if (!syncing) SelectionChanged?.Invoke(this, new DevExpress.Data.SelectionChangedEventArgs(CollectionChangeAction.Refresh, InvalidRowHandle)); };
            Dgv.CellFormatting += OnCellFormatting;
            Dgv.CellValueChanged += (s, e) => { if (e.RowIndex >= 0 && e.ColumnIndex >= 0) CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(e.RowIndex, ColumnOf(e.ColumnIndex), Dgv[e.ColumnIndex, e.RowIndex].Value)); };
            // X and Y come from DataGridViewCellMouseEventArgs and are relative to the clicked
            // cell, not to the grid as they are in DevExpress.
            Dgv.CellMouseClick += (s, e) => { if (e.RowIndex < 0) return; var me = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, 0); RowCellClick?.Invoke(this, new RowCellClickEventArgs(me, e.RowIndex, e.ColumnIndex >= 0 ? ColumnOf(e.ColumnIndex) : null, e.ColumnIndex >= 0 ? Dgv[e.ColumnIndex, e.RowIndex].Value : null)); RowClick?.Invoke(this, new RowClickEventArgs(me, e.RowIndex)); };
            Dgv.CellBeginEdit += (s, e) => { var c = new CancelEventArgs(); ShowingEditor?.Invoke(this, c); e.Cancel = c.Cancel; };
            Dgv.CellEndEdit += (s, e) => HiddenEditor?.Invoke(this, EventArgs.Empty);
            Dgv.CellValidating += (s, e) => { if (!Dgv.IsCurrentCellInEditMode || ValidatingEditor == null) return; var a = new BaseContainerValidateEditorEventArgs { Value = e.FormattedValue }; ValidatingEditor(this, a); if (!a.Valid) { e.Cancel = true; Dgv.Rows[e.RowIndex].ErrorText = a.ErrorText; } else Dgv.Rows[e.RowIndex].ErrorText = ""; };
            // as the suite's views, a double-click carries DXMouseEventArgs
            Dgv.DoubleClick += (s, e) => DoubleClick?.Invoke(this, e is MouseEventArgs m ? DevExpress.Utils.DXMouseEventArgs.GetMouseArgs(m) : e);
            Dgv.Click += (s, e) => Click?.Invoke(this, e);
            Dgv.KeyDown += (s, e) => KeyDown?.Invoke(this, e);
            Dgv.KeyPress += (s, e) => KeyPress?.Invoke(this, e);
            Dgv.MouseDown += (s, e) => MouseDown?.Invoke(this, e);
            Dgv.MouseMove += (s, e) => MouseMove?.Invoke(this, e);
            Dgv.MouseWheel += (s, e) => MouseWheel?.Invoke(this, e);
            Dgv.Paint += (s, e) => { if (Dgv.RowCount == 0) { var r = Dgv.DisplayRectangle; if (Dgv.ColumnHeadersVisible) { r.Y += Dgv.ColumnHeadersHeight; r.Height -= Dgv.ColumnHeadersHeight; } RaiseCustomDrawEmptyForeground(new CustomDrawEventArgs(new GraphicsCache(e), r, Appearance.Empty)); } };
            Dgv.Scroll += (s, e) => TopRowChanged?.Invoke(this, EventArgs.Empty);
            Dgv.ColumnWidthChanged += (s, e) => { var c = ColumnOf(e.Column.Index); if (c != null && !syncing) { syncing = true; c.Width = e.Column.Width; syncing = false; } ColumnWidthChanged?.Invoke(this, EventArgs.Empty); };
            // A left click clears the sort of every other column and flips this one between
            // ascending and descending, so only one sorted column can exist through clicks.
            Dgv.ColumnHeaderMouseClick += (s, e) => { if (e.Button != MouseButtons.Left || !OptionsCustomization.AllowSort) return; var c = ColumnOf(e.ColumnIndex); if (c == null) return; StartSorting?.Invoke(this, EventArgs.Empty); var next = c.SortOrder == DevExpress.Data.ColumnSortOrder.Ascending ? DevExpress.Data.ColumnSortOrder.Descending : DevExpress.Data.ColumnSortOrder.Ascending; foreach (var o in Columns) o.SortOrder = DevExpress.Data.ColumnSortOrder.None; c.SortOrder = next; ApplySort(); EndSorting?.Invoke(this, EventArgs.Empty); };
            Dgv.MouseUp += (s, e) =>
            {
                MouseUp?.Invoke(this, e);
                if (e.Button != MouseButtons.Right) return;
                var hi = CalcHitInfo(e.Location);
                var menu = new DevExpress.XtraGrid.Menu.GridViewMenu(this);
                var type = hi.InColumnPanel ? GridMenuType.Column : hi.InRow ? GridMenuType.Row : GridMenuType.User;
                if (hi.InRow && hi.RowHandle >= 0 && !IsRowSelected(hi.RowHandle)) FocusedRowHandle = hi.RowHandle;
                // A row's menu is a plain (user) menu; the event's MenuType tells that it is a row's.
                menu.MenuType = type == GridMenuType.Row ? GridMenuType.User : type;
                var args = new PopupMenuShowingEventArgs(type, menu, e.Location, hi);
                PopupMenuShowing?.Invoke(this, args);
                if (args.Allow && menu.Items.Count > 0) menu.ShowPopup(Dgv, e.Location);
            };
            SyncColumns();
        }
        internal override void Detach() { if (Dgv != null) { Dgv.Parent?.Controls.Remove(Dgv); Dgv.Dispose(); Dgv = null; } }
        internal void SyncColumns()
        {
            if (Dgv == null || syncing) return;
            syncing = true;
            try
            {
                Dgv.Columns.Clear();
                foreach (var c in Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex))
                {
                    var dc = new DataGridViewTextBoxColumn { Name = c.Name ?? c.FieldName, HeaderText = c.Caption, Width = c.Width, Tag = c, ReadOnly = !c.OptionsColumn.AllowEdit || c.OptionsColumn.ReadOnly, SortMode = DataGridViewColumnSortMode.Programmatic };
                    if (c.UnboundType == DevExpress.Data.UnboundColumnType.Bound) dc.DataPropertyName = c.FieldName;
                    if (c.DisplayFormat.FormatType != FormatType.None) dc.DefaultCellStyle.Format = c.DisplayFormat.FormatString;
                    Dgv.Columns.Add(dc);
                }
                Dgv.ColumnHeadersVisible = OptionsView.ShowColumnHeaders;
                Dgv.RowHeadersVisible = OptionsView.ShowIndicator;
                Dgv.AutoSizeColumnsMode = OptionsView.ColumnAutoWidth ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
                Dgv.MultiSelect = OptionsSelection.MultiSelect;
                Dgv.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
            }
            finally { syncing = false; }
        }
        GridColumn ColumnOf(int dgvIndex) => dgvIndex >= 0 && Dgv != null && dgvIndex < Dgv.Columns.Count ? Dgv.Columns[dgvIndex].Tag as GridColumn : null;
        /// <summary>Binds the data source; creates columns from its fields when there are none.</summary>
        internal override void OnDataSourceChanged()
        {
            sourceChangedWhileUpdating = updating > 0;
            if (updating > 0) return;
            var ds = GridControl?.DataSource;
            if (Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && ds != null) PopulateColumns();
            var prev = focusedRowHandle;
            binding.DataSource = ds;
            if (!string.IsNullOrEmpty(GridControl?.DataMember)) binding.DataMember = GridControl.DataMember;
            SyncColumns();
            ApplySort();
            RaiseDataSourceChanged();
            GridControl?.RaiseDataSourceChanged();
            if (prev != focusedRowHandle) FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prev, focusedRowHandle));
        }
        void ApplySort()
        {
            var c = Columns.FirstOrDefault(x => x.SortOrder != DevExpress.Data.ColumnSortOrder.None);
            if (c == null || Dgv == null) return;
            // Sorts only by the first column whose SortOrder is set, ignoring SortIndex and any
            // further sorted columns, unlike the multi-column sorting of DevExpress.
            try { if (binding.SupportsSorting) binding.Sort = c.FieldName + (c.SortOrder == DevExpress.Data.ColumnSortOrder.Descending ? " DESC" : ""); else { var dc = Dgv.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c); if (dc != null && dc.DataPropertyName == "") Dgv.Sort(dc, c.SortOrder == DevExpress.Data.ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending); } } catch (Exception) { }
        }
        void OnCellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            var col = ColumnOf(e.ColumnIndex); if (col == null || e.RowIndex < 0) return;
            object value = e.Value;
            // ListSourceRowIndex receives the row handle, which differs from the data source index
            // once the rows are sorted, whereas DevExpress passes the data source index.
            if (col.UnboundType != DevExpress.Data.UnboundColumnType.Bound && CustomUnboundColumnData != null) { var a = new CustomColumnDataEventArgs { Column = col, IsGetData = true, ListSourceRowIndex = e.RowIndex, Row = GetRow(e.RowIndex) }; CustomUnboundColumnData(this, a); value = a.Value; e.Value = value; }
            string text = col.ColumnEdit != null ? col.ColumnEdit.GetDisplayText(value) : col.DisplayFormat.FormatType != FormatType.None ? col.DisplayFormat.GetDisplayText(value) : Convert.ToString(value);
            if (CustomColumnDisplayText != null) { var a = new CustomColumnDisplayTextEventArgs(e.RowIndex, col, value, text); CustomColumnDisplayText(this, a); text = a.DisplayText; }
            e.Value = text; e.FormattingApplied = true;
            var app = new AppearanceObject(col.AppearanceCell);
            RowStyle?.Invoke(this, new RowStyleEventArgs(e.RowIndex, app));
            RowCellStyle?.Invoke(this, new RowCellStyleEventArgs(e.RowIndex, col, app, value));
            if (app.Options.UseBackColor) e.CellStyle.BackColor = app.BackColor;
            if (app.Options.UseForeColor) e.CellStyle.ForeColor = app.ForeColor;
            if (app.IsFontSet || app.FontStyleDelta != FontStyle.Regular) e.CellStyle.Font = new Font(app.Font, app.Font.Style | app.FontStyleDelta);
            e.CellStyle.Alignment = app.TextOptions.HAlignment switch { HorzAlignment.Far => DataGridViewContentAlignment.MiddleRight, HorzAlignment.Center => DataGridViewContentAlignment.MiddleCenter, _ => e.CellStyle.Alignment };
        }
        void OnCurrentCellChanged()
        {
            if (syncing || Dgv == null) return;
            var prevRow = focusedRowHandle; var prevCol = focusedColumn;
            focusedRowHandle = Dgv.CurrentCell?.RowIndex ?? InvalidRowHandle;
            focusedColumn = Dgv.CurrentCell != null ? ColumnOf(Dgv.CurrentCell.ColumnIndex) : null;
            if (prevRow != focusedRowHandle) { FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(prevRow, focusedRowHandle)); FocusedRowObjectChanged?.Invoke(this, EventArgs.Empty); }
            if (prevCol != focusedColumn) FocusedColumnChanged?.Invoke(this, new FocusedColumnChangedEventArgs(prevCol, focusedColumn));
        }
        public void PopulateColumns()
        {
            Columns.Clear();
            var props = ListBindingHelper.GetListItemProperties(GridControl?.DataSource);
            int i = 0;
            foreach (PropertyDescriptor p in props) { var c = new GridColumn { FieldName = p.Name, Name = "col" + p.Name, ColumnType = p.PropertyType }; c.VisibleIndex = i++; Columns.Add(c); }
        }
        /// <summary>
        /// The argument is ignored and the columns come from GridControl.DataSource, unlike
        /// DevExpress, which builds them from the given source.
        /// </summary>
        public void PopulateColumns(object dataSource) => PopulateColumns();
        public int FocusedRowHandle
        {
            get => Dgv?.CurrentCell?.RowIndex ?? focusedRowHandle;
            set { if (Dgv == null || value < 0 || value >= Dgv.RowCount || Dgv.ColumnCount == 0) { focusedRowHandle = value; return; } var ci = Dgv.CurrentCell?.ColumnIndex ?? Dgv.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Visible)?.Index ?? 0; Dgv.CurrentCell = Dgv[ci, value]; }
        }
        public GridColumn FocusedColumn { get => focusedColumn; set { focusedColumn = value; var dc = Dgv?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == value); if (dc != null && Dgv.CurrentCell != null) Dgv.CurrentCell = Dgv[dc.Index, Dgv.CurrentCell.RowIndex]; } }
        public object FocusedValue => GetRowCellValue(FocusedRowHandle, FocusedColumn);
        public object GetRow(int rowHandle) => Dgv != null && rowHandle >= 0 && rowHandle < Dgv.RowCount ? Dgv.Rows[rowHandle].DataBoundItem : null;
        public object GetFocusedRow() => GetRow(FocusedRowHandle);
        /// <summary>
        /// Declared as object here, whereas the DevExpress method returns a System.Data.DataRow, so
        /// callers need a cast.
        /// </summary>
        public object GetDataRow(int rowHandle) => (GetRow(rowHandle) as System.Data.DataRowView)?.Row;
        public System.Data.DataRow GetFocusedDataRow() => (GetFocusedRow() as System.Data.DataRowView)?.Row;
        public int GetDataSourceRowIndex(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount && binding.List != null ? binding.List.IndexOf(GetRow(rowHandle)) : -1;
        public int GetRowHandle(int dataSourceIndex) { if (binding.List == null || dataSourceIndex < 0 || dataSourceIndex >= binding.List.Count) return InvalidRowHandle; var item = binding.List[dataSourceIndex]; for (int i = 0; i < RowCount; i++) if (Equals(Dgv.Rows[i].DataBoundItem, item)) return i; return InvalidRowHandle; }
        /// <summary>
        /// Handle and visible index are the same number in this stub because it has no group rows.
        /// </summary>
        public int GetVisibleIndex(int rowHandle) => rowHandle;
        public int GetVisibleRowHandle(int index) => index;
        public bool IsValidRowHandle(int rowHandle) => rowHandle >= 0 && rowHandle < RowCount;
        public bool IsDataRow(int rowHandle) => IsValidRowHandle(rowHandle);
        /// <summary>
        /// Always false because the stub never groups rows, whatever the GroupIndex of its columns;
        /// DevExpress gives true for group rows.
        /// </summary>
        public bool IsGroupRow(int rowHandle) => false;
        public bool IsNewItemRow(int rowHandle) => rowHandle == NewItemRowHandle;
        public bool IsFilterRow(int rowHandle) => rowHandle == AutoFilterRowHandle;
        public object GetRowCellValue(int rowHandle, GridColumn column) => column == null ? null : GetRowCellValue(rowHandle, column.FieldName);
        public object GetRowCellValue(int rowHandle, string fieldName)
        {
            var row = GetRow(rowHandle); if (row == null || string.IsNullOrEmpty(fieldName)) return null;
            if (row is System.Data.DataRowView rv) return rv.Row.Table.Columns.Contains(fieldName) ? rv[fieldName] : null;
            var col = Columns[fieldName];
            if (col != null && col.UnboundType != DevExpress.Data.UnboundColumnType.Bound && CustomUnboundColumnData != null) { var a = new CustomColumnDataEventArgs { Column = col, IsGetData = true, ListSourceRowIndex = rowHandle, Row = row }; CustomUnboundColumnData(this, a); return a.Value; }
            return TypeDescriptor.GetProperties(row)[fieldName]?.GetValue(row);
        }
        public string GetRowCellDisplayText(int rowHandle, GridColumn column) { var v = GetRowCellValue(rowHandle, column); var text = column?.ColumnEdit != null ? column.ColumnEdit.GetDisplayText(v) : column != null && column.DisplayFormat.FormatType != FormatType.None ? column.DisplayFormat.GetDisplayText(v) : Convert.ToString(v); if (CustomColumnDisplayText != null && column != null) { var a = new CustomColumnDisplayTextEventArgs(rowHandle, column, v, text); CustomColumnDisplayText(this, a); text = a.DisplayText; } return text ?? ""; }
        public string GetRowCellDisplayText(int rowHandle, string fieldName) => GetRowCellDisplayText(rowHandle, Columns[fieldName]);
        public string GetFocusedDisplayText() => GetRowCellDisplayText(FocusedRowHandle, FocusedColumn);
        public object GetFocusedRowCellValue(GridColumn column) => GetRowCellValue(FocusedRowHandle, column);
        public object GetFocusedRowCellValue(string fieldName) => GetRowCellValue(FocusedRowHandle, fieldName);
        public void SetRowCellValue(int rowHandle, GridColumn column, object value) { var row = GetRow(rowHandle); if (row == null || column == null) return; if (row is System.Data.DataRowView rv) rv[column.FieldName] = value ?? DBNull.Value; else TypeDescriptor.GetProperties(row)[column.FieldName]?.SetValue(row, value); CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(rowHandle, column, value)); Dgv?.InvalidateRow(rowHandle); }
        public void SetRowCellValue(int rowHandle, string fieldName, object value) => SetRowCellValue(rowHandle, Columns[fieldName], value);
        public void SetFocusedRowCellValue(GridColumn column, object value) => SetRowCellValue(FocusedRowHandle, column, value);
        public void SetFocusedRowCellValue(string fieldName, object value) => SetRowCellValue(FocusedRowHandle, fieldName, value);
        public int[] GetSelectedRows() => Dgv == null ? new int[0] : Dgv.SelectedRows.Count > 0 ? Dgv.SelectedRows.Cast<DataGridViewRow>().Select(r => r.Index).OrderBy(i => i).ToArray() : Dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(i => i).ToArray();
        public GridCell[] GetSelectedCells() => Dgv == null ? new GridCell[0] : Dgv.SelectedCells.Cast<DataGridViewCell>().Select(c => new GridCell(c.RowIndex, ColumnOf(c.ColumnIndex))).ToArray();
        public bool IsRowSelected(int rowHandle) => GetSelectedRows().Contains(rowHandle);
        public void SelectRow(int rowHandle) { if (IsValidRowHandle(rowHandle)) Dgv.Rows[rowHandle].Selected = true; }
        public void UnselectRow(int rowHandle) { if (IsValidRowHandle(rowHandle)) Dgv.Rows[rowHandle].Selected = false; }
        public void SelectRows(int start, int end) { for (int i = Math.Min(start, end); i <= Math.Max(start, end); i++) SelectRow(i); }
        public void SelectAll() => Dgv?.SelectAll();
        public void ClearSelection() => Dgv?.ClearSelection();
        public void SelectCell(int rowHandle, GridColumn column) { var dc = Dgv?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(c => c.Tag == column); if (dc != null && IsValidRowHandle(rowHandle)) Dgv[dc.Index, rowHandle].Selected = true; }
        /// <summary>
        /// Only scrolls up: a row below the shown area leaves TopRowIndex unchanged, whereas
        /// DevExpress scrolls either way to bring the row into view.
        /// </summary>
        public void MakeRowVisible(int rowHandle) { if (IsValidRowHandle(rowHandle)) TopRowIndex = Math.Min(TopRowIndex, rowHandle); }
        /// <summary>
        /// Does nothing here, whereas DevExpress scrolls horizontally to show the column.
        /// </summary>
        public void MakeColumnVisible(GridColumn column) { }
        public void MoveFirst() => FocusedRowHandle = 0;
        public void MoveLast() => FocusedRowHandle = RowCount - 1;
        public void MoveNext() => FocusedRowHandle = Math.Min(RowCount - 1, FocusedRowHandle + 1);
        public void MovePrev() => FocusedRowHandle = Math.Max(0, FocusedRowHandle - 1);
        public void BestFitColumns() { foreach (var c in Columns.Where(c => c.Visible)) BestFitColumn(c); }
        public void BestFitColumns(bool applyAutoWidth) => BestFitColumns();
        internal void BestFitColumn(GridColumn c) { var dc = Dgv?.Columns.Cast<DataGridViewColumn>().FirstOrDefault(x => x.Tag == c); if (dc == null) return; c.Width = Math.Min(600, dc.GetPreferredWidth(DataGridViewAutoSizeColumnMode.AllCells, true)); }
        public override void LayoutChanged() { SyncColumns(); Dgv?.Invalidate(); }
        public override void RefreshData() { binding.ResetBindings(false); Dgv?.Invalidate(); }
        public void RefreshRow(int rowHandle) { if (IsValidRowHandle(rowHandle)) Dgv.InvalidateRow(rowHandle); }
        public void RefreshRowCell(int rowHandle, GridColumn column) => RefreshRow(rowHandle);
        public void InvalidateRow(int rowHandle) => RefreshRow(rowHandle);
        public void InvalidateRowCell(int rowHandle, GridColumn column) => RefreshRow(rowHandle);
        public void ShowEditor() => Dgv?.BeginEdit(true);
        public void HideEditor() => Dgv?.CancelEdit();
        public void CloseEditor() => Dgv?.EndEdit();
        public bool PostEditor() => Dgv?.EndEdit() ?? true;
        /// <summary>
        /// Always returns true, while DevExpress returns false when the row fails validation.
        /// </summary>
        public bool UpdateCurrentRow() { Dgv?.EndEdit(); binding.EndEdit(); return true; }
        public void CancelUpdateCurrentRow() => binding.CancelEdit();
        public void AddNewRow() { binding.AddNew(); FocusedRowHandle = RowCount - 1; }
        public void DeleteRow(int rowHandle) { var row = GetRow(rowHandle); if (row != null) binding.Remove(row); }
        public void DeleteSelectedRows() { foreach (var r in GetSelectedRows().Reverse().Select(GetRow).Where(r => r != null).ToList()) binding.Remove(r); }
        public override void ShowFindPanel() { }
        public override void HideFindPanel() => ApplyFindFilter("");
        public void ApplyFindFilter(string text)
        {
            FindFilterText = text ?? "";
            if (Dgv == null) return;
            var cm = (CurrencyManager)Dgv.BindingContext[Dgv.DataSource];
            cm.SuspendBinding();
            for (int i = 0; i < Dgv.RowCount; i++)
            {
                bool show = FindFilterText.Length == 0 || Columns.Where(c => c.Visible).Any(c => GetRowCellDisplayText(i, c).IndexOf(FindFilterText, StringComparison.OrdinalIgnoreCase) >= 0);
                if (CustomRowFilter != null) { var a = new CustomRowFilterEventArgs(i) { Visible = show }; CustomRowFilter(this, a); if (a.Handled) show = a.Visible; }
                if (Dgv.CurrentCell?.RowIndex == i && !show) Dgv.CurrentCell = null;
                Dgv.Rows[i].Visible = show;
            }
            cm.ResumeBinding();
            ColumnFilterChanged?.Invoke(this, EventArgs.Empty);
        }
        public void ClearFindFilter() => ApplyFindFilter("");
        public void ClearColumnsFilter() { ActiveFilterString = ""; ActiveFilterCriteria = null; ApplyFindFilter(""); }
        public void ClearSorting() { foreach (var c in Columns) c.SortOrder = DevExpress.Data.ColumnSortOrder.None; if (binding.SupportsSorting) binding.RemoveSort(); }
        public void ClearGrouping() { foreach (var c in Columns) c.GroupIndex = -1; }
        /// <summary>
        /// Both group methods do nothing because this stub never forms groups.
        /// </summary>
        public void ExpandAllGroups() { }
        public void CollapseAllGroups() { }
        public override void CopyToClipboard()
        {
            if (Dgv == null) return;
            var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            var lines = new List<string>();
            if (OptionsBehavior.CopyToClipboardWithColumnHeaders) lines.Add(string.Join("\t", cols.Select(c => c.Caption)));
            foreach (var r in GetSelectedRows()) lines.Add(string.Join("\t", cols.Select(c => GetRowCellDisplayText(r, c))));
            if (lines.Count > 0) Clipboard.SetText(string.Join(Environment.NewLine, lines));
        }
        internal override void ExportToCsvCore(string path)
        {
            var cols = Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex).ToList();
            using var w = new System.IO.StreamWriter(path);
            w.WriteLine(string.Join(",", cols.Select(c => Csv(c.Caption))));
            for (int i = 0; i < RowCount; i++) w.WriteLine(string.Join(",", cols.Select(c => Csv(GetRowCellDisplayText(i, c)))));
        }
        static string Csv(string s) => s != null && (s.Contains(",") || s.Contains("\"") || s.Contains("\n")) ? "\"" + s.Replace("\"", "\"\"") + "\"" : s;
        public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo CalcHitInfo(Point p)
        {
            var hi = new DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo { HitPoint = p, View = this };
            if (Dgv == null) return hi;
            var h = Dgv.HitTest(p.X, p.Y);
            hi.RowHandle = h.RowIndex >= 0 ? h.RowIndex : InvalidRowHandle;
            hi.Column = h.ColumnIndex >= 0 ? ColumnOf(h.ColumnIndex) : null;
            hi.HitTest = h.Type switch { DataGridViewHitTestType.Cell => DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.RowCell, DataGridViewHitTestType.ColumnHeader => DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.Column, DataGridViewHitTestType.RowHeader => DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.RowIndicator, _ => DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.EmptyRow };
            return hi;
        }
        public DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));
        internal RepositoryItem EditorFor(int rowHandle, GridColumn column) { var a = new CustomRowCellEditEventArgs(rowHandle, column, column?.ColumnEdit); CustomRowCellEdit?.Invoke(this, a); return a.RepositoryItem; }
        public void FocusInvalidRow() => FocusedRowHandle = InvalidRowHandle;
    }
    public class GridCell { public GridCell(int rowHandle, GridColumn column) { RowHandle = rowHandle; Column = column; } public int RowHandle { get; } public GridColumn Column { get; } }
    static class ColExt { public static void Items2Add(this GridColumnCollection c, GridColumn x) { ((IList<GridColumn>)c.GetType().GetProperty("Items", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(c)).Add(x); } }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, Column, ColumnEdge, ColumnFilterButton, ColumnPanel, RowCell, RowIndicator, RowGroupButton, Row, RowPreview, RowDetail, EmptyRow, GroupPanel, Footer, FilterPanel, VScrollBar, HScrollBar }
    public class GridHitInfo
    {
        public int RowHandle { get; set; } = GridView.InvalidRowHandle;
        public DevExpress.XtraGrid.Columns.GridColumn Column { get; set; }
        public GridHitTest HitTest { get; set; }
        public Point HitPoint { get; set; }
        public GridView View { get; set; }
        public bool InRow => RowHandle >= 0 && HitTest is GridHitTest.RowCell or GridHitTest.RowIndicator or GridHitTest.Row;
        public bool InRowCell => HitTest == GridHitTest.RowCell;
        public bool InColumn => HitTest == GridHitTest.Column;
        public bool InColumnPanel => HitTest is GridHitTest.Column or GridHitTest.ColumnEdge or GridHitTest.ColumnPanel;
        public bool InDataRow => InRow;
        public bool InGroupRow => false;
        public bool IsValid => HitTest != GridHitTest.None;
        public bool InFilterPanel => HitTest == GridHitTest.FilterPanel;
    }
    public class GridViewInfo { readonly GridView view; public GridViewInfo(GridView v) { view = v; } public int MinRowHeight => view.Dgv?.RowTemplate.Height ?? 19; public Rectangle ViewRects2 => view.Dgv?.ClientRectangle ?? Rectangle.Empty; public GridRowInfo GetGridRowInfo(int rowHandle) => new GridRowInfo { RowHandle = rowHandle }; /// <summary>The rows shown on screen.</summary>
        public List<GridRowInfo> RowsInfo => view.Dgv == null ? new List<GridRowInfo>() : view.Dgv.Rows.Cast<DataGridViewRow>().Where(r => r.Displayed).Select(r => new GridRowInfo { RowHandle = r.Index, Bounds = view.Dgv.GetRowDisplayRectangle(r.Index, false) }).ToList(); }
    public class GridRowInfo { public int RowHandle { get; set; } public Rectangle Bounds { get; set; } }
}

namespace DevExpress.XtraGrid.Menu
{
    /// <summary>A grid context menu; the view shows it after PopupMenuShowing.</summary>
    public class GridViewMenu : DevExpress.Utils.Menu.DXPopupMenu
    {
        public GridViewMenu(GridView view) { View = view; }
        public GridView View { get; }
        public GridMenuType MenuType { get; internal set; } = GridMenuType.User;
    }
    public class GridViewColumnMenu : GridViewMenu { public GridViewColumnMenu(GridView view) : base(view) { } public DevExpress.XtraGrid.Columns.GridColumn Column { get; set; } }
}

namespace DevExpress.XtraGrid.Views.Layout.ViewInfo { }
namespace DevExpress.XtraGrid.Views.Diagram.ViewInfo { }
namespace DevExpress.XtraGrid.Views.Card.Drawing { }
namespace DevExpress.XtraGrid.Drawing { }
namespace DevExpress.XtraGrid.Localization { }
