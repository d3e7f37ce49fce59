// Stands in for DevExpress (DevExpress.XtraTreeList): a multi-column tree that holds columns and
// nodes (unbound, from a data source, or virtual through events), paints them and raises its
// focus, selection, expand and check events.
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
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Columns
{
    public class OptionsColumn { public bool AllowEdit { get; set; } = true; public bool AllowSort { get; set; } = true; public bool AllowFocus { get; set; } = true; public bool AllowMove { get; set; } = true; public bool AllowSize { get; set; } = true; public bool ReadOnly { get; set; } public bool FixedWidth { get; set; } public bool ShowInCustomizationForm { get; set; } = true; public bool AllowMoveToCustomizationForm { get; set; } = true; public bool ShowInExpressionEditor { get; set; } = true; public DefaultBoolean AllowFilter { get; set; } public bool AllowIncrementalSearch { get; set; } = true; public bool Printable2 { get; set; } }
    public class TreeListOptionsColumnFilter { public bool AllowFilter { get; set; } = true; public bool AllowAutoFilter { get; set; } = true; }
    public enum FixedStyle { None, Left, Right }
    /// <summary>A column: shows the node values of its FieldName (or its index).</summary>
    public class TreeListColumn
    {
        string caption; bool visible = true; int visibleIndex = -1, width = 100;
        internal TreeList Owner;
        public TreeListColumn() { }
        public string Name { get; set; }
        public string FieldName { get; set; } = "";
        public string Caption { get => caption ?? FieldName; set { caption = value; Owner?.Invalidate(); } }
        public string CustomizationCaption { get; set; }
        public bool Visible { get => visible; set { visible = value; if (value && visibleIndex < 0) visibleIndex = Owner?.Columns.Count(c => c.visible && c.visibleIndex >= 0) ?? 0; if (!value) visibleIndex = -1; Owner?.Invalidate(); } }
        public int VisibleIndex { get => visibleIndex; set { visibleIndex = value; visible = value >= 0; Owner?.Invalidate(); } }
        /// <summary>
        /// Width is clamped only to MinWidth in this stub, and MaxWidth is never applied. In
        /// DevExpress a positive MaxWidth also caps the column width.
        /// </summary>
        public int Width { get => width; set { width = Math.Max(MinWidth, value); Owner?.Invalidate(); } }
        public int MinWidth { get; set; } = 20;
        public int MaxWidth { get; set; }
        public int AbsoluteIndex => Owner?.Columns.IndexOf(this) ?? -1;
        public object Tag { get; set; }
        public RepositoryItem ColumnEdit { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public TreeListOptionsColumnFilter OptionsFilter { get; } = new TreeListOptionsColumnFilter();
        public AppearanceObject AppearanceCell { get; } = new AppearanceObject();
        public AppearanceObject AppearanceHeader { get; } = new AppearanceObject();
        public FormatInfo Format { get; } = new FormatInfo();
        public SortOrder SortOrder { get; set; }
        public int SortIndex { get; set; } = -1;
        public ColumnSortMode SortMode { get; set; }
        /// <summary>
        /// Fixed is stored only, and this stub has no fixed columns. DevExpress keeps such a column
        /// pinned to the left or right edge while the tree list scrolls horizontally.
        /// </summary>
        public FixedStyle Fixed { get; set; }
        public UnboundColumnType UnboundType { get; set; }
        public Type UnboundDataType { get; set; }
        public Type ColumnType { get; set; } = typeof(object);
        public string ToolTip { get; set; }
        public ImageOptions ImageOptions { get; } = new ImageOptions();
        public int ImageIndex { get; set; } = -1;
        public TreeList TreeList => Owner;
        public void BestFit() => Owner?.BestFitColumn(this);
    }
    public enum ColumnSortMode { Default, Value, DisplayText, Custom }
    public enum UnboundColumnType { Bound, Integer, Decimal, DateTime, String, Boolean, Object }
    public class TreeListColumnCollection : Collection<TreeListColumn>
    {
        public void ForEach(Action<TreeListColumn> action) { foreach (var c in this.ToList()) action(c); }
        readonly TreeList owner;
        internal TreeListColumnCollection(TreeList t) { owner = t; }
        public TreeListColumn this[string fieldName] => this.FirstOrDefault(c => c.FieldName == fieldName) ?? this.FirstOrDefault(c => c.Name == fieldName);
        public TreeListColumn ColumnByFieldName(string fieldName) => this.FirstOrDefault(c => c.FieldName == fieldName);
        public TreeListColumn ColumnByName(string name) => this.FirstOrDefault(c => c.Name == name);
        public TreeListColumn Add() { var c = new TreeListColumn { VisibleIndex = Count }; Add(c); return c; }
        public TreeListColumn AddField(string fieldName) { var c = new TreeListColumn { FieldName = fieldName, Name = "col" + fieldName, VisibleIndex = Count }; Add(c); return c; }
        public TreeListColumn AddVisible(string fieldName) => AddField(fieldName);
        public TreeListColumn AddVisible(string fieldName, string caption) { var c = AddField(fieldName); c.Caption = caption; return c; }
        public void AddRange(TreeListColumn[] columns) { foreach (var c in columns) Add(c); }
        protected override void InsertItem(int index, TreeListColumn item) { item.Owner = owner; base.InsertItem(index, item); owner.Invalidate(); }
        protected override void RemoveItem(int index) { this[index].Owner = null; base.RemoveItem(index); owner.Invalidate(); }
        protected override void ClearItems() { foreach (var c in this) c.Owner = null; base.ClearItems(); owner.Invalidate(); }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    /// <summary>A node: holds its values per column, its child nodes and its state.</summary>
    public class TreeListNode
    {
        public void Expand() => Expanded = true;
        /// <summary>Expands the node, and all nodes below it when recursive.</summary>
        public void Expand(bool recursive) { if (recursive) ExpandAll(); else Expanded = true; }
        internal readonly Dictionary<object, object> values = new();
        bool expanded; CheckState checkState; internal bool? hasChildrenVirtual;
        internal TreeListNodes owner;
        public TreeListNode() { Nodes = new TreeListNodes(null, this); }
        internal TreeListNode(int id, TreeListNodes owner) : this() { Id = id; this.owner = owner; }
        public int Id { get; internal set; }
        public TreeList TreeList => owner?.TreeList;
        public TreeListNodes Nodes { get; }
        public TreeListNode ParentNode => owner?.ParentNode;
        public TreeListNodes Owner => owner;
        public object Tag { get; set; }
        public int Level => ParentNode == null ? 0 : ParentNode.Level + 1;
        public bool HasChildren { get => Nodes.Count > 0 || hasChildrenVirtual == true; set => hasChildrenVirtual = value; }
        public bool Visible { get; set; } = true;
        public bool Selected { get => TreeList?.Selection.Contains(this) == true; set { var t = TreeList; if (t == null) return; if (value) t.Selection.Add(this); else t.Selection.Remove(this); } }
        public bool Focused => TreeList?.FocusedNode == this;
        public int StateImageIndex { get; set; } = -1;
        public int ImageIndex { get; set; } = -1;
        public int SelectImageIndex { get; set; } = -1;
        public bool Checked { get => checkState == CheckState.Checked; set => CheckState = value ? CheckState.Checked : CheckState.Unchecked; }
        public CheckState CheckState { get => checkState; set { if (checkState == value) return; var t = TreeList; var old = checkState; if (t != null && !t.RaiseBeforeCheckNode(this, old, value)) return; checkState = value; t?.RaiseAfterCheckNode(this); t?.Invalidate(); } }
        public bool Expanded
        {
            get => expanded;
            set
            {
                if (expanded == value) return;
                var t = TreeList;
                if (t != null && !t.RaiseBeforeExpandCollapse(this, value)) return;
                if (value && t != null) t.EnsureChildren(this);
                expanded = value;
                t?.RaiseAfterExpandCollapse(this, value);
                t?.Invalidate();
            }
        }
        public int Index => owner?.IndexOf(this) ?? -1;
        public TreeListNode FirstNode => Nodes.FirstNode;
        public TreeListNode LastNode => Nodes.LastNode;
        public TreeListNode NextNode => owner != null && Index + 1 < owner.Count ? owner[Index + 1] : null;
        public TreeListNode PrevNode => owner != null && Index > 0 ? owner[Index - 1] : null;
        public TreeListNode RootNode { get { var n = this; while (n.ParentNode != null) n = n.ParentNode; return n; } }
        public object this[object columnIdOrField] { get => GetValue(columnIdOrField); set => SetValue(columnIdOrField, value); }
        public object GetValue(object column) => TreeList?.GetNodeValue(this, column) ?? (values.TryGetValue(Key(column), out var v) ? v : null);
        public object GetValue(int columnIndex) => GetValue((object)columnIndex);
        public void SetValue(object column, object value) { values[Key(column)] = value; TreeList?.RaiseCellValueChanged(this, column, value); TreeList?.Invalidate(); }
        public string GetDisplayText(object column) => TreeList?.GetDisplayText(this, column) ?? Convert.ToString(GetValue(column));
        public string GetDisplayText(int columnIndex) => GetDisplayText((object)columnIndex);
        internal object Key(object column) => column switch { TreeListColumn c => TreeList != null ? (object)c.AbsoluteIndex : c.FieldName, string s => TreeList?.Columns[s]?.AbsoluteIndex ?? (object)s, _ => column };
        public void ExpandAll() { Expanded = true; foreach (var n in Nodes) n.ExpandAll(); }
        public void CollapseAll() { foreach (var n in Nodes) n.CollapseAll(); Expanded = false; }
        public bool HasAsParent(TreeListNode node) { var p = ParentNode; while (p != null) { if (p == node) return true; p = p.ParentNode; } return false; }
        public void Remove() => owner?.Remove(this);
        public void SetParent(TreeListNode parent) => TreeList?.MoveNode(this, parent);
        public object GetObject() => TreeList?.GetDataRecordByNode(this);
        public object Data => GetObject();
        public void Select() { if (TreeList != null) TreeList.FocusedNode = this; }
        public void CheckAll() { Checked = true; foreach (var n in Nodes) n.CheckAll(); }
        public void UncheckAll() { Checked = false; foreach (var n in Nodes) n.UncheckAll(); }
        internal object DataRecord;
    }
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> list = new();
        TreeList tree;
        internal TreeListNodes(TreeList tree, TreeListNode parent) { this.tree = tree; ParentNode = parent; }
        public TreeList TreeList => tree ?? ParentNode?.TreeList;
        public TreeListNode ParentNode { get; }
        public int Count => list.Count;
        public TreeListNode this[int index] => list[index];
        public TreeListNode FirstNode => list.FirstOrDefault();
        public TreeListNode LastNode => list.LastOrDefault();
        public TreeListNode Add(object[] values) { var t = TreeList; return t != null ? t.AppendNode(values, ParentNode) : AddInternal(new TreeListNode(-1, this).Also(n => { for (int i = 0; i < values.Length; i++) n.values[i] = values[i]; })); }
        internal TreeListNode AddInternal(TreeListNode n) { n.owner = this; list.Add(n); return n; }
        internal void InsertInternal(int index, TreeListNode n) { n.owner = this; list.Insert(Math.Min(index, list.Count), n); }
        public void Remove(TreeListNode node) { var t = TreeList; if (list.Remove(node)) { t?.OnNodeRemoved(node); } }
        public void RemoveAt(int index) => Remove(list[index]);
        public void Clear() { var t = TreeList; foreach (var n in list.ToList()) { list.Remove(n); t?.OnNodeRemoved(n); } }
        public int IndexOf(TreeListNode node) => list.IndexOf(node);
        public bool Contains(TreeListNode node) => list.Contains(node);
        public void Sort(IComparer<TreeListNode> comparer) { list.Sort(comparer); TreeList?.Invalidate(); }
        public IEnumerator<TreeListNode> GetEnumerator() => list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    static class NodeExt { public static T Also<T>(this T t, Action<T> a) { a(t); return t; } }
    public abstract class TreeListOperation { public abstract void Execute(TreeListNode node); public virtual bool NeedsVisitChildren(TreeListNode node) => true; public virtual bool CanContinueIteration(TreeListNode node) => true; }
    public class TreeListNodesIterator
    {
        readonly TreeList tree;
        public TreeListNodesIterator(TreeList tree) { this.tree = tree; }
        public void DoOperation(TreeListOperation op) { foreach (var n in tree.Nodes) if (!Visit(n, op)) return; }
        public void DoLocalOperation(TreeListOperation op, TreeListNodes nodes) { foreach (var n in nodes) if (!Visit(n, op)) return; }
        /// <summary>Every node of the tree, each parent before its children.</summary>
        public IEnumerable<TreeListNode> All { get { var all = new List<TreeListNode>(); void Add(TreeListNodes ns) { foreach (var n in ns) { all.Add(n); Add(n.Nodes); } } Add(tree.Nodes); return all; } }
        static bool Visit(TreeListNode n, TreeListOperation op) { op.Execute(n); if (!op.CanContinueIteration(n)) return false; if (op.NeedsVisitChildren(n)) foreach (var c in n.Nodes) if (!Visit(c, op)) return false; return true; }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum HitInfoType { None, Cell, Column, ColumnEdge, Button, StateImage, SelectImage, NodeCheckBox, Empty, RowIndicator, Row }
    public enum TreeListMultiSelectMode { RowSelect, CellSelect }
    public enum ShowButtonModeEnum { Default, ShowAlways, ShowForFocusedCell, ShowForFocusedRow, ShowOnlyInEditor }
    public enum TreeListFilterMode { Default, Standard, Smart, Extended, Matches, ParentBranch, EntireBranch }
    public enum NodeCheckBoxStyle { Default, Check, Radio }
    public enum FindMode { Default, Always, FindClick }
    public enum FilterMode2 { Default }
    public enum TreeListScrollVisibility { Never, Always, Auto }

    public class TreeListOptionsView {
        /// <summary>
        /// This stub paints according to ShowColumns, ShowIndicator, ShowHorzLines, ShowVertLines,
        /// ShowButtons, ShowCheckBoxes, ShowFocusedFrame and AutoWidth, and it sizes columns by
        /// BestFitNodes. The other options, such as ShowRoot, ShowPreview and ShowSummaryFooter,
        /// are stored only, whereas DevExpress draws according to them.
        /// </summary>
        public TreeListAnimationType AnimationType { get; set; } public bool ShowColumns { get; set; } = true; public bool ShowIndicator { get; set; } = true; public bool ShowHorzLines { get; set; } = true; public bool ShowVertLines { get; set; } = true; public bool ShowRoot { get; set; } = true; public bool ShowButtons { get; set; } = true; public bool ShowCheckBoxes { get; set; } public bool ShowFocusedFrame { get; set; } = true; public bool ShowIndentAsRowStyle { get; set; } public bool ShowTreeLines2 { get; set; } public DefaultBoolean ShowTreeLines { get; set; } public bool AutoWidth { get; set; } = true; public bool ShowAutoFilterRow { get; set; } public bool EnableAppearanceEvenRow { get; set; } public bool EnableAppearanceOddRow { get; set; } public bool ShowFilterPanelMode2 { get; set; } public ShowFilterPanelMode ShowFilterPanelMode { get; set; } public FocusRectStyle FocusRectStyle { get; set; } public bool ShowHierarchyIndentationLines2 { get; set; } public DefaultBoolean ShowHierarchyIndentationLines { get; set; } public bool ShowCaption { get; set; } public bool ShowSummaryFooter { get; set; } public bool ShowPreview { get; set; } public int RootCheckBoxStyle2 { get; set; } public NodeCheckBoxStyle RootCheckBoxStyle { get; set; } public NodeCheckBoxStyle CheckBoxStyle { get; set; } public bool AllowHtmlDrawHeaders { get; set; } public bool ShowRowFooterSummary { get; set; } public bool AnimationType2 { get; set; } public int TreeLineStyle2 { get; set; } public bool ShowFirstLines { get; set; } = true; public bool ShowBandsMode2 { get; set; } public bool BestFitNodes2 { get; set; } public TreeListBestFitNodes BestFitNodes { get; set; } public bool AllowHtmlDrawCells2 { get; set; } public DefaultBoolean AllowHtmlDrawCells { get; set; } public int BestFitMaxNodeCount { get; set; } public bool FocusRectStyle2 { get; set; } public bool ShowAutoFilterRow2 { get; set; } public DefaultBoolean AllowGlyphSkinning { get; set; } }
    [Flags] public enum TreeListBestFitNodes { Default = 0, All = 1, Visible = 2, Display = 4, VisibleNodes = 8, HeaderPanel = 16 }
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }
    public enum FocusRectStyle { Default, None, Cell, Row, RowFullFocus, RowFocus }
    public class TreeListOptionsBehavior {
        /// <summary>
        /// AllowRecursiveNodeChecking is stored only, so checking a node here changes just that
        /// node. In DevExpress, turning it on also checks or unchecks the node's children and gives
        /// partly checked parents an indeterminate state.
        /// </summary>
        public DefaultBoolean AllowExpandAnimation { get; set; } public bool Editable { get; set; } = true; public bool ReadOnly { get; set; } public bool AllowIncrementalSearch { get; set; } public bool AutoPopulateColumns { get; set; } = true; public bool AllowExpandOnDblClick { get; set; } = true; public bool EnableFiltering { get; set; } public bool PopulateServiceColumns { get; set; } public bool ImmediateEditor { get; set; } = true; public bool ShowToolTips { get; set; } = true; public bool KeepSelectedOnClick { get; set; } public bool CloseEditorOnLostFocus { get; set; } = true; public bool AllowRecursiveNodeChecking { get; set; } public bool AllowBoundCheckBoxesInVirtualMode { get; set; } public bool AllowCopyToClipboard { get; set; } = true; public bool AllowQuickHideColumns { get; set; } = true; public bool AutoNodeHeight { get; set; } = true; public bool ExpandNodesOnIncrementalSearch { get; set; } public bool ExpandNodeOnDrag { get; set; } = true; public bool SmartMouseHover { get; set; } public bool AutoScrollOnSorting { get; set; } public bool AllowIndeterminateCheckState { get; set; } public bool AllowPixelScrolling2 { get; set; } public DefaultBoolean AllowPixelScrolling { get; set; } public bool ShowEditorOnMouseUp { get; set; } public EditorShowMode EditorShowMode { get; set; } public bool AllowCopyToClipboard2 { get; set; } public bool CanCloneNodesOnDrop { get; set; } }
    public enum EditorShowMode { Default, MouseDown, MouseUp, Click, MouseDownFocused, DoubleClick }
    public class TreeListOptionsSelection { public bool MultiSelect { get; set; } public TreeListMultiSelectMode MultiSelectMode { get; set; } public bool EnableAppearanceFocusedCell { get; set; } = true; public bool EnableAppearanceFocusedRow { get; set; } = true; public bool InvertSelection { get; set; } public bool UseIndicatorForSelection { get; set; } public bool SelectNodesOnRightClick { get; set; } public bool EnableAppearanceHotTrackedRow2 { get; set; } public DefaultBoolean EnableAppearanceHotTrackedRow { get; set; } public bool EnableAppearanceHideSelection { get; set; } = true; public bool KeepSelectedOnClick { get; set; } }
    public class TreeListOptionsCustomization { public bool AllowColumnMoving { get; set; } = true; public bool AllowColumnResizing { get; set; } = true; public bool AllowSort { get; set; } = true; public bool AllowFilter { get; set; } = true; public bool AllowQuickHideColumns { get; set; } = true; public bool AllowBandMoving { get; set; } public bool ShowBandsInCustomizationForm { get; set; } public bool AllowChangeColumnParent { get; set; } }
    public class TreeListOptionsMenu { public bool EnableColumnMenu { get; set; } = true; public bool EnableFooterMenu { get; set; } = true; public bool EnableNodeMenu { get; set; } = true; public bool ShowExpandCollapseItems { get; set; } = true; public bool ShowAutoFilterRowItem { get; set; } = true; public bool ShowConditionalFormattingItem { get; set; } }
    public class TreeListOptionsFind { public bool AllowFindPanel { get; set; } public FindMode FindMode { get; set; } public bool ShowCloseButton { get; set; } = true; public bool AlwaysVisible { get; set; } public bool HighlightFindResults { get; set; } = true; public bool ShowFindButton { get; set; } = true; public bool ShowClearButton { get; set; } = true; public int FindDelay { get; set; } = 1000; public string FindNullPrompt { get; set; } public bool ExpandNodesOnSearch { get; set; } = true; public FindFilterColumns FindFilterColumns2 { get; set; } public string FindFilterColumns { get; set; } = "*"; public DefaultBoolean Behavior2 { get; set; } public DevExpress.XtraEditors.FindPanelBehavior Behavior { get; set; } public DevExpress.Data.Filtering.FilterCondition Condition { get; set; } }
    public enum FindFilterColumns { All }
    public class TreeListOptionsFilter { public TreeListFilterMode FilterMode { get; set; } public bool AllowFilterEditor { get; set; } = true; public bool ShowAllValuesInFilterPopup { get; set; } public bool AllowMRUFilterList { get; set; } = true; public DefaultBoolean ShowCustomFunctions { get; set; } public bool ExpandNodesOnFiltering { get; set; } public bool AllowColumnMRUFilterList { get; set; } = true; public DefaultBoolean DefaultFilterEditorView2 { get; set; } }
    public class TreeListOptionsClipboard { public DefaultBoolean AllowCopy { get; set; } public DefaultBoolean CopyColumnHeaders { get; set; } public DefaultBoolean CopyNodeHierarchy { get; set; } public DefaultBoolean AllowHtmlFormat { get; set; } public DefaultBoolean AllowRtfFormat { get; set; } public DefaultBoolean AllowExcelFormat { get; set; } public DefaultBoolean AllowCsvFormat { get; set; } public DefaultBoolean AllowTxtFormat { get; set; } }
    /// <summary>
    /// Every drag-and-drop option is stored only, and this stub never starts a node drag.
    /// DevExpress lets the user drag nodes whenever DragNodesMode is not None.
    /// </summary>
    public class TreeListOptionsDragAndDrop { public DragNodesMode DragNodesMode { get; set; } public bool AcceptOuterNodes { get; set; } public bool CanCloneNodesOnDrop { get; set; } public DropNodesMode DropNodesMode { get; set; } public bool ExpandNodeOnDrag { get; set; } = true; }
    public enum DragNodesMode { None, Single, Multiple }
    public enum DropNodesMode { Default, Standard, Advanced }
    public class TreeListOptionsPrint { }
    public class TreeListAppearanceCollection
    {
        public AppearanceObject Row { get; } = new AppearanceObject(); public AppearanceObject FocusedRow { get; } = new AppearanceObject(); public AppearanceObject FocusedCell { get; } = new AppearanceObject(); public AppearanceObject SelectedRow { get; } = new AppearanceObject(); public AppearanceObject HeaderPanel { get; } = new AppearanceObject(); public AppearanceObject Empty { get; } = new AppearanceObject(); public AppearanceObject EvenRow { get; } = new AppearanceObject(); public AppearanceObject OddRow { get; } = new AppearanceObject(); public AppearanceObject HideSelectionRow { get; } = new AppearanceObject(); public AppearanceObject TreeLine { get; } = new AppearanceObject(); public AppearanceObject HorzLine { get; } = new AppearanceObject(); public AppearanceObject VertLine { get; } = new AppearanceObject(); public AppearanceObject HotTrackedRow { get; } = new AppearanceObject(); public AppearanceObject FilterPanel { get; } = new AppearanceObject(); public AppearanceObject Caption { get; } = new AppearanceObject(); public AppearanceObject Preview { get; } = new AppearanceObject(); public AppearanceObject GroupButton { get; } = new AppearanceObject(); public AppearanceObject HighlightedText2 { get; } = new AppearanceObject();
    }

    public class NodeEventArgs : EventArgs { public NodeEventArgs(TreeListNode node) { Node = node; } public TreeListNode Node { get; } }
    public delegate void NodeEventHandler(object sender, NodeEventArgs e);
    public class FocusedNodeChangedEventArgs : NodeEventArgs { public FocusedNodeChangedEventArgs(TreeListNode old, TreeListNode node) : base(node) { OldNode = old; } public TreeListNode OldNode { get; } }
    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);
    public class BeforeFocusNodeEventArgs : CanFocusNodeEventArgs { public BeforeFocusNodeEventArgs(TreeListNode old, TreeListNode node) : base(node) { OldNode = old; } public TreeListNode OldNode { get; } }
    public delegate void BeforeFocusNodeEventHandler(object sender, BeforeFocusNodeEventArgs e);
    public class CanFocusNodeEventArgs : NodeEventArgs { public CanFocusNodeEventArgs(TreeListNode node) : base(node) { } public bool CanFocus { get; set; } = true; }
    public class BeforeExpandEventArgs : NodeEventArgs { public BeforeExpandEventArgs(TreeListNode node) : base(node) { } public bool CanExpand { get; set; } = true; }
    public delegate void BeforeExpandEventHandler(object sender, BeforeExpandEventArgs e);
    public class BeforeCollapseEventArgs : NodeEventArgs { public BeforeCollapseEventArgs(TreeListNode node) : base(node) { } public bool CanCollapse { get; set; } = true; }
    public delegate void BeforeCollapseEventHandler(object sender, BeforeCollapseEventArgs e);
    public class CheckNodeEventArgs : NodeEventArgs { public CheckNodeEventArgs(TreeListNode node, CheckState prev, CheckState state) : base(node) { PrevState = prev; State = state; } public CheckState PrevState { get; } public CheckState State { get; set; } public bool CanCheck { get; set; } = true; }
    public delegate void CheckNodeEventHandler(object sender, CheckNodeEventArgs e);
    public class CellValueChangedEventArgs : NodeEventArgs { public CellValueChangedEventArgs(TreeListNode node, TreeListColumn column, object value) : base(node) { Column = column; Value = value; } public TreeListColumn Column { get; } public object Value { get; } public string ChangedByUser2 { get; set; } }
    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);
    public class GetCustomNodeCellStyleEventArgs : NodeEventArgs { public GetCustomNodeCellStyleEventArgs(TreeListColumn column, TreeListNode node, AppearanceObject appearance) : base(node) { Column = column; Appearance = appearance; } public TreeListColumn Column { get; } public AppearanceObject Appearance { get; } }
    public delegate void GetCustomNodeCellStyleEventHandler(object sender, GetCustomNodeCellStyleEventArgs e);
    public class GetStateImageEventArgs : NodeEventArgs { public GetStateImageEventArgs(TreeListNode node, int index) : base(node) { NodeImageIndex = index; } public int NodeImageIndex { get; set; } public bool Handled { get; set; } }
    public delegate void GetStateImageEventHandler(object sender, GetStateImageEventArgs e);
    public class GetSelectImageEventArgs : GetStateImageEventArgs { public GetSelectImageEventArgs(TreeListNode node, int index, bool focused) : base(node, index) { FocusedNode = focused; } public bool FocusedNode { get; } }
    public delegate void GetSelectImageEventHandler(object sender, GetSelectImageEventArgs e);
    public class CustomColumnDisplayTextEventArgs : EventArgs { public CustomColumnDisplayTextEventArgs(TreeListNode node, TreeListColumn column, object value, string text) { Node = node; Column = column; Value = value; DisplayText = text; } public TreeListNode Node { get; } public TreeListColumn Column { get; } public object Value { get; } public string DisplayText { get; set; } }
    public delegate void CustomColumnDisplayTextEventHandler(object sender, CustomColumnDisplayTextEventArgs e);
    /// <summary>
    /// DefaultDraw does nothing in this base class of the stub. Header, image, check box and
    /// indicator handlers that call it therefore get no painting, whereas DevExpress paints the
    /// element the standard way. Only the cell arguments below replace it with a call that draws.
    /// </summary>
    public class CustomDrawEventArgs : EventArgs { public CustomDrawEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance) { Cache = cache; Bounds = bounds; Appearance = appearance; } public GraphicsCache Cache { get; } public Graphics Graphics => Cache.Graphics; public Rectangle Bounds { get; } public AppearanceObject Appearance { get; } public bool Handled { get; set; } public void DefaultDraw() { } }
    public class CustomDrawNodeCellEventArgs : CustomDrawEventArgs { public CustomDrawNodeCellEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, TreeListNode node, TreeListColumn column, string text, object value) : base(cache, bounds, app) { Node = node; Column = column; CellText = text; CellValue = value; } public TreeListNode Node { get; } public TreeListColumn Column { get; } public string CellText { get; set; } public object CellValue { get; } public bool Focused { get; set; } public bool Selected { get; set; } public ViewInfo.CellInfo ObjectArgs { get; set; } public ViewInfo.EditorViewInfo2 EditViewInfo { get; set; }
        /// <summary>The cell's layout; DefaultDraw paints the text in its TextBounds.</summary>
        public ViewInfo.CellInfo Info { get; set; }
        internal Action DefaultDrawAction;
        public new void DefaultDraw() => DefaultDrawAction?.Invoke(); }
    public delegate void CustomDrawNodeCellEventHandler(object sender, CustomDrawNodeCellEventArgs e);
    /// <summary>
    /// Both SelectRect and StateRect return the whole Bounds in this stub. In DevExpress they are
    /// the separate areas of the select image and the state image.
    /// </summary>
    public class CustomDrawNodeImagesEventArgs : CustomDrawEventArgs { public CustomDrawNodeImagesEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, TreeListNode node) : base(cache, bounds, app) { Node = node; } public TreeListNode Node { get; } public int SelectImageIndex { get; set; } = -1; public int StateImageIndex { get; set; } = -1; public Rectangle SelectRect => Bounds; public Rectangle StateRect => Bounds; }
    public delegate void CustomDrawNodeImagesEventHandler(object sender, CustomDrawNodeImagesEventArgs e);
    public class CustomDrawNodeCheckBoxEventArgs : CustomDrawEventArgs { public CustomDrawNodeCheckBoxEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, TreeListNode node) : base(cache, bounds, app) { Node = node; } public TreeListNode Node { get; } }
    public delegate void CustomDrawNodeCheckBoxEventHandler(object sender, CustomDrawNodeCheckBoxEventArgs e);
    public class CustomDrawNodeIndicatorEventArgs : CustomDrawEventArgs { public CustomDrawNodeIndicatorEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, TreeListNode node) : base(cache, bounds, app) { Node = node; } public TreeListNode Node { get; } public bool TopMost { get; set; } public int ImageIndex { get => Info.ImageIndex; set => Info.ImageIndex = value; } public ViewInfo.IndicatorObjectInfoArgs2 ObjectArgs { get; set; }
        ViewInfo.IndicatorObjectInfoArgs info;
        /// <summary>What the indicator cell shows: its bounds and the image index (0 is the focus arrow).</summary>
        public ViewInfo.IndicatorObjectInfoArgs Info => info ??= new ViewInfo.IndicatorObjectInfoArgs(Cache, Bounds);
        public ViewInfo.IndicatorObjectPainter Painter { get; } = new ViewInfo.IndicatorObjectPainter(); }
    public delegate void CustomDrawNodeIndicatorEventHandler(object sender, CustomDrawNodeIndicatorEventArgs e);
    public class CustomDrawColumnHeaderEventArgs : CustomDrawEventArgs { public CustomDrawColumnHeaderEventArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject app, TreeListColumn column) : base(cache, bounds, app) { Column = column; } public TreeListColumn Column { get; } public string Caption { get; set; } }
    public delegate void CustomDrawColumnHeaderEventHandler(object sender, CustomDrawColumnHeaderEventArgs e);
    public class PopupMenuShowingEventArgs : EventArgs { public PopupMenuShowingEventArgs(DevExpress.XtraTreeList.Menu.TreeListMenu menu, Point point, TreeListHitInfo hitInfo) { Menu = menu; Point = point; HitInfo = hitInfo; } public DevExpress.XtraTreeList.Menu.TreeListMenu Menu { get; } public Point Point { get; } public TreeListHitInfo HitInfo { get; } public bool Allow { get; set; } = true; public TreeListMenuType MenuType { get; set; } public bool RestoreSelection { get; set; } }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);
    public enum TreeListMenuType { Column, Footer, Node, User, Row, AutoFilter, Summary }
    public class VirtualTreeGetChildNodesInfo { public VirtualTreeGetChildNodesInfo(object node) { Node = node; } public object Node { get; } public IEnumerable Children { get; set; } }
    public delegate void VirtualTreeGetChildNodesEventHandler(object sender, VirtualTreeGetChildNodesInfo e);
    public class VirtualTreeGetCellValueInfo { public VirtualTreeGetCellValueInfo(object node, TreeListColumn column) { Node = node; Column = column; } public object Node { get; } public TreeListColumn Column { get; } public object CellData { get; set; } public bool IsCheckState { get; set; } }
    public delegate void VirtualTreeGetCellValueEventHandler(object sender, VirtualTreeGetCellValueInfo e);
    public class VirtualTreeSetCellValueInfo { public VirtualTreeSetCellValueInfo(object old, object newValue, object node, TreeListColumn column) { OldCellData = old; NewCellData = newValue; Node = node; Column = column; } public object OldCellData { get; } public object NewCellData { get; } public object Node { get; } public TreeListColumn Column { get; } public bool Cancel { get; set; } }
    public delegate void VirtualTreeSetCellValueEventHandler(object sender, VirtualTreeSetCellValueInfo e);
    public interface IVirtualTreeListData { void VirtualTreeGetChildNodes(VirtualTreeGetChildNodesInfo info); void VirtualTreeGetCellValue(VirtualTreeGetCellValueInfo info); void VirtualTreeSetCellValue(VirtualTreeSetCellValueInfo info); }
    public class TreeListCustomColumnDataEventArgs : EventArgs { public TreeListCustomColumnDataEventArgs(TreeListColumn column, TreeListNode node, bool isGetData, object value) { Column = column; Node = node; IsGetData = isGetData; Value = value; } public TreeListColumn Column { get; } public TreeListNode Node { get; } public bool IsGetData { get; } public bool IsSetData => !IsGetData; public object Value { get; set; } public object Row => Node?.GetObject(); }
    public delegate void CustomColumnDataEventHandler(object sender, TreeListCustomColumnDataEventArgs e);
    public class CompareNodeValuesEventArgs : EventArgs { public TreeListNode Node1 { get; set; } public TreeListNode Node2 { get; set; } public object NodeValue1 { get; set; } public object NodeValue2 { get; set; } public TreeListColumn Column { get; set; } public SortOrder SortOrder { get; set; } public int Result { get; set; } }
    public class CustomRowFilterEventArgs : EventArgs
    {
        public CustomRowFilterEventArgs(TreeListNode node) { Node = node; Visible = node.Visible; }
        public TreeListNode Node { get; }
        public object Row => Node.TreeList?.GetDataRecordByNode(Node);
        public bool Visible { get; set; }
        public bool Handled { get; set; }
    }
    public delegate void CustomRowFilterEventHandler(object sender, CustomRowFilterEventArgs e);
    public class RowClickEventArgs : DevExpress.Utils.DXMouseEventArgs
    {
        public RowClickEventArgs(MouseEventArgs e, TreeListHitInfo hitInfo) : base(e.Button, e.Clicks, e.X, e.Y, e.Delta) { HitInfo = hitInfo; }
        public TreeListHitInfo HitInfo { get; }
        public TreeListNode Node => HitInfo.Node;
    }
    public delegate void RowClickEventHandler(object sender, RowClickEventArgs e);
    public class RowCellClickEventArgs : RowClickEventArgs
    {
        public RowCellClickEventArgs(MouseEventArgs e, TreeListHitInfo hitInfo) : base(e, hitInfo) { }
        public TreeListColumn Column => HitInfo.Column;
        public object CellValue => Node?.GetValue(Column);
    }
    public delegate void RowCellClickEventHandler(object sender, RowCellClickEventArgs e);
    public class FilterNodeEventArgs : NodeEventArgs { public FilterNodeEventArgs(TreeListNode node) : base(node) { } public bool Handled { get; set; } }
    public delegate void FilterNodeEventHandler(object sender, FilterNodeEventArgs e);
    public class CalcNodeHeightEventArgs : NodeEventArgs { public CalcNodeHeightEventArgs(TreeListNode node, int h) : base(node) { NodeHeight = h; } public int NodeHeight { get; set; } }
    public delegate void CalcNodeHeightEventHandler(object sender, CalcNodeHeightEventArgs e);
    public class NodeChangedEventArgs : NodeEventArgs { public NodeChangedEventArgs(TreeListNode node, NodeChangeTypeEnum type) : base(node) { ChangeType = type; } public NodeChangeTypeEnum ChangeType { get; } }
    public enum NodeChangeTypeEnum { Add, Remove, Expanded, Collapsed, CheckedState, User1, Tag, ImageIndex }
    public delegate void NodeChangedEventHandler(object sender, NodeChangedEventArgs e);
    public class ShowingEditorEventArgs2 : CancelEventArgs { }

    public class TreeListHitInfo
    {
        public HitInfoType HitInfoType { get; internal set; }
        public TreeListNode Node { get; internal set; }
        public TreeListColumn Column { get; internal set; }
        public Point MousePoint { get; internal set; }
        public bool InRow => Node != null;
        public bool InRowCell => Node != null && Column != null;
        public bool InColumn => HitInfoType == HitInfoType.Column;
        public bool InColumnPanel => HitInfoType is HitInfoType.Column or HitInfoType.ColumnEdge;
        public bool IsValid => HitInfoType != HitInfoType.None;
        public bool InRowIndicator => HitInfoType == HitInfoType.RowIndicator;
    }

    /// <summary>The tree list control: paints a header row and one row per visible node.</summary>
    public class TreeList : DevExpress.XtraEditors.BaseControl, ISupportInitialize, DevExpress.XtraEditors.ISearchControlClient
    {
        /// <summary>Padding around the cells' text (kept only).</summary>
        public Padding CellTextPadding { get; set; }
        /// <summary>
        /// This stub has only a vertical scroll bar, so columns wider than the client area are cut
        /// off. DevExpress shows a horizontal scroll bar when the columns do not fit.
        /// </summary>
        readonly VScrollBar vscroll = new VScrollBar { Dock = DockStyle.Right };
        TreeListNode focused; object dataSource; int nextId; int updating; TreeListColumn focusedColumn;
        public TreeList()
        {
            Columns = new TreeListColumnCollection(this);
            Nodes = new TreeListNodes(this, null);
            Selection = new TreeListMultiSelection(this);
            Controls.Add(vscroll);
            vscroll.Scroll += (s, e) => Invalidate();
            SetStyle(ControlStyles.Selectable | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = SystemColors.Window;
            Size = new Size(200, 150);
        }
        public TreeListColumnCollection Columns { get; }
        public TreeListNodes Nodes { get; }
        public TreeListMultiSelection Selection { get; }
        public RepositoryItemCollection RepositoryItems { get; } = new RepositoryItemCollection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsCustomization OptionsCustomization { get; } = new TreeListOptionsCustomization();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsFind OptionsFind { get; } = new TreeListOptionsFind();
        public TreeListOptionsFilter OptionsFilter { get; } = new TreeListOptionsFilter();
        public TreeListOptionsClipboard OptionsClipboard { get; } = new TreeListOptionsClipboard();
        public TreeListOptionsDragAndDrop OptionsDragAndDrop { get; } = new TreeListOptionsDragAndDrop();
        public TreeListOptionsPrint OptionsPrint { get; } = new TreeListOptionsPrint();
        public TreeListAppearanceCollection Appearance { get; } = new TreeListAppearanceCollection();
        /// <summary>
        /// The rules are stored only and never change painting in this stub. DevExpress applies its
        /// conditional formatting rules to cells and rows.
        /// </summary>
        public StyleFormatConditions.TreeListFormatRuleCollection FormatRules { get; } = new StyleFormatConditions.TreeListFormatRuleCollection();
        public object StateImageList { get; set; }
        public object SelectImageList { get; set; }
        public string KeyFieldName { get; set; } = "ID";
        public string ParentFieldName { get; set; } = "ParentID";
        /// <summary>For a list of records that hold their children: the property listing a record's children.</summary>
        public string ChildListFieldName { get; set; }
        public TreeListNodesIterator NodesIterator => new TreeListNodesIterator(this);
        public string CheckBoxFieldName { get; set; }
        public string ImageIndexFieldName { get; set; }
        public string PreviewFieldName { get; set; }
        public object RootValue { get; set; }
        public int TreeLevelWidth { get; set; } = 18;
        public int RowHeight { get; set; } = -1;
        public int ColumnPanelRowHeight { get; set; } = -1;
        public int LevelIndent { get; set; } = -1;
        public int IndicatorWidth { get; set; } = -1;
        public int FixedLineWidth { get; set; }
        public string Caption { get; set; }
        public int HorzScrollStep { get; set; }
        /// <summary>
        /// Both scroll visibility settings are stored only. Here the vertical bar shows exactly
        /// when the rows overflow the client area (see UpdateScroll), whereas DevExpress follows
        /// these settings.
        /// </summary>
        public DevExpress.XtraEditors.ScrollVisibility VertScrollVisibility { get; set; }
        public DevExpress.XtraEditors.ScrollVisibility HorzScrollVisibility { get; set; }
        public bool IsLoading2 => updating > 0;
        public DevExpress.Utils.Menu.IDXMenuManager MenuManager { get; set; }
        public DevExpress.Data.Filtering.CriteriaOperator ActiveFilterCriteria { get; set; }
        /// <summary>
        /// This stub's PassesFilter applies neither the filter string nor ActiveFilterCriteria.
        /// DevExpress hides the nodes that fail the active filter.
        /// </summary>
        public string ActiveFilterString { get; set; }
        public bool ActiveFilterEnabled { get; set; } = true;
        public string FindFilterText { get; private set; } = "";
        public TreeListColumn FocusedColumn { get => focusedColumn ?? VisibleColumns.FirstOrDefault(); set => focusedColumn = value; }
        public TreeListNode FocusedNode { get => focused; set => SetFocusedNode(value); }
        public object FocusedValue => focused?.GetValue(FocusedColumn);
        public int FocusedRowIndex => VisibleNodes.IndexOf(focused);
        public int TopVisibleNodeIndex { get => vscroll.Value; set => vscroll.Value = Math.Max(0, Math.Min(value, Math.Max(0, vscroll.Maximum))); }
        public TreeListNode TopVisibleNode => VisibleNodes.ElementAtOrDefault(TopVisibleNodeIndex);
        public int VisibleNodesCount => VisibleNodes.Count;
        public int AllNodesCount => AllNodes().Count();
        public DevExpress.XtraEditors.BaseEdit ActiveEditor { get; private set; }
        public DevExpress.XtraEditors.BaseEdit ActiveEditor2 => ActiveEditor;
        public object EditingValue => ActiveEditor?.EditValue;
        public bool IsEditing => ActiveEditor != null;
        public bool IsFindPanelVisible { get; private set; }
        public bool IsUnboundMode => dataSource == null;
        public bool IsVirtualMode => dataSource != null && (VirtualTreeGetChildNodes != null || dataSource is IVirtualTreeListData);
        public List<TreeListColumn> VisibleColumns => Columns.Where(c => c.Visible).OrderBy(c => c.VisibleIndex < 0 ? int.MaxValue : c.VisibleIndex).ToList();
        public string ViewInfo2 => null;
        ViewInfo.TreeListViewInfo viewInfo;
        public ViewInfo.TreeListViewInfo ViewInfo => viewInfo ??= CreateViewInfo();
        protected virtual ViewInfo.TreeListViewInfo CreateViewInfo() => new ViewInfo.TreeListViewInfo(this);
        /// <summary>Smallest width a column takes when it is sized (best fit, auto width).</summary>
        public int MinWidth { get; set; } = 20;
        /// <summary>Repaints the row of the node.</summary>
        public void InvalidateNode(TreeListNode node) { int i = VisibleNodes.IndexOf(node) - TopVisibleNodeIndex; if (i >= 0 && updating == 0) base.Invalidate(new Rectangle(0, HeaderHeight + i * RowH, ClientSize.Width, RowH)); }
        protected virtual bool RaiseBeforeExpand(TreeListNode node) { var e = new BeforeExpandEventArgs(node); BeforeExpand?.Invoke(this, e); return e.CanExpand; }
        protected virtual void RaiseCustomDrawNodeCheckBox(CustomDrawNodeCheckBoxEventArgs e) => CustomDrawNodeCheckBox?.Invoke(this, e);
        protected virtual void RaiseCustomDrawNodeImages(CustomDrawNodeImagesEventArgs e) => CustomDrawNodeImages?.Invoke(this, e);
        protected virtual void OnMouseWheelCore(MouseEventArgs e) { int v = vscroll.Value - Math.Sign(e.Delta) * 3; vscroll.Value = Math.Max(0, Math.Min(Math.Max(0, vscroll.Maximum - vscroll.LargeChange + 1), v)); Invalidate(); }
        public object DataSource { get => dataSource; set { dataSource = value; RefreshDataSource(); } }
        /// <summary>
        /// This stub ignores DataMember and reads the DataSource itself. DevExpress uses DataMember
        /// to pick the list inside the source, such as one table of a DataSet.
        /// </summary>
        public string DataMember { get; set; }
        public DevExpress.XtraTreeList.Menu.TreeListMenu2 Menu2 { get; }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;
        public event BeforeFocusNodeEventHandler BeforeFocusNode;
        public event EventHandler FocusedColumnChanged2;
        public event EventHandler SelectionChanged;
        public event BeforeExpandEventHandler BeforeExpand;
        public event NodeEventHandler AfterExpand;
        public event BeforeCollapseEventHandler BeforeCollapse;
        public event NodeEventHandler AfterCollapse;
        public event CheckNodeEventHandler BeforeCheckNode;
        public event NodeEventHandler AfterCheckNode;
        public event CellValueChangedEventHandler CellValueChanged;
        /// <summary>
        /// This stub never raises CellValueChanging. DevExpress raises it while the user changes a
        /// value in a cell editor.
        /// </summary>
        public event CellValueChangedEventHandler CellValueChanging;
        public event GetCustomNodeCellStyleEventHandler NodeCellStyle;
        public event GetStateImageEventHandler GetStateImage;
        public event GetSelectImageEventHandler GetSelectImage;
        public event CustomColumnDisplayTextEventHandler CustomColumnDisplayText;
        public event CustomDrawNodeCellEventHandler CustomDrawNodeCell;
        public event CustomDrawNodeImagesEventHandler CustomDrawNodeImages;
        public event CustomDrawNodeCheckBoxEventHandler CustomDrawNodeCheckBox;
        public event CustomDrawNodeIndicatorEventHandler CustomDrawNodeIndicator;
        public event CustomDrawColumnHeaderEventHandler CustomDrawColumnHeader;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event VirtualTreeGetChildNodesEventHandler VirtualTreeGetChildNodes;
        public event VirtualTreeGetCellValueEventHandler VirtualTreeGetCellValue;
        public event VirtualTreeSetCellValueEventHandler VirtualTreeSetCellValue;
        public event CustomColumnDataEventHandler CustomUnboundColumnData;
        public event FilterNodeEventHandler FilterNode;
        public event CustomRowFilterEventHandler CustomRowFilter;
        public event RowClickEventHandler RowClick;
        public event RowCellClickEventHandler RowCellClick;
        /// <summary>
        /// This stub never raises CalcNodeHeight, so every row keeps the height from RowH.
        /// DevExpress raises it so a handler can set each node's height.
        /// </summary>
        public event CalcNodeHeightEventHandler CalcNodeHeight;
        public event NodeChangedEventHandler NodeChanged;
        public event NodeEventHandler NodesReloaded2;
        public event EventHandler NodesReloaded;
        public event CancelEventHandler ShowingEditor;
        public event EventHandler ShownEditor;
        public event EventHandler HiddenEditor;
        public event EventHandler<CompareNodeValuesEventArgs> CompareNodeValues;
        public event EventHandler ColumnChanged;
        /// <summary>
        /// This stub never raises TopVisibleNodeIndexChanged, not even when the scroll bar or the
        /// wheel moves the rows. DevExpress raises it whenever the top visible node changes.
        /// </summary>
        public event EventHandler TopVisibleNodeIndexChanged;
        public event EventHandler LeftCoordChanged;
        public event EventHandler<DevExpress.XtraEditors.Controls.ChangingEventArgs> ValidatingEditor2;
        public event EventHandler StateChanged;
        public event EventHandler CustomizationFormShowing;
        /// <summary>
        /// This stub never raises ColumnWidthChanged: setting Width or a best fit only repaints.
        /// DevExpress raises it after a column's width changes.
        /// </summary>
        public event EventHandler ColumnWidthChanged;

        public void BeginInit() => updating++;
        public void EndInit() { if (--updating <= 0) { updating = 0; if (dataSource != null) RefreshDataSource(); Invalidate(); } }
        public void BeginUpdate() => updating++;
        public void EndUpdate() { if (--updating <= 0) { updating = 0; Invalidate(); } }
        public void BeginUnboundLoad() => updating++;
        public virtual void EndUnboundLoad() => EndUpdate();
        public void LockReloadNodes() => updating++;
        public void UnlockReloadNodes() => EndUpdate();
        public void BeginSort() => updating++;
        public void EndSort() => EndUpdate();
        public void BeginSelection() => updating++;
        public void EndSelection() { EndUpdate(); SelectionChanged?.Invoke(this, EventArgs.Empty); }

        /// <summary>Adds a node with the given column values under the parent (or at the root).</summary>
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode) => AppendNode(nodeData, parentNode, null);
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, object tag)
        {
            var owner = parentNode?.Nodes ?? Nodes;
            var n = new TreeListNode(nextId++, owner) { Tag = tag };
            if (nodeData is object[] arr) for (int i = 0; i < arr.Length; i++) n.values[i] = arr[i];
            else if (nodeData is System.Data.DataRow row) { foreach (DataColumnAlias c in DataColumnAlias.Of(row)) n.values[c.Index] = c.Value; }
            else if (nodeData != null) n.DataRecord = nodeData;
            owner.AddInternal(n);
            NodeChanged?.Invoke(this, new NodeChangedEventArgs(n, NodeChangeTypeEnum.Add));
            if (updating == 0) UpdateScroll();
            Invalidate();
            return n;
        }
        public TreeListNode AppendNode(object nodeData, int parentNodeId) => AppendNode(nodeData, FindNodeByID(parentNodeId));
        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode, CheckState checkState, object tag) { var n = AppendNode(nodeData, parentNode, tag); n.CheckState = checkState; return n; }
        public void DeleteNode(TreeListNode node) => node?.Remove();
        public void DeleteSelectedNodes() { foreach (var n in Selection.ToList()) n.Remove(); }
        public void ClearNodes() { Nodes.Clear(); focused = null; Selection.Clear(); Invalidate(); }
        public void MoveNode(TreeListNode node, TreeListNode parent) => MoveNode(node, parent, false);
        public void MoveNode(TreeListNode node, TreeListNode parent, bool moveToChildren) { node.owner?.Remove(node); (parent?.Nodes ?? Nodes).AddInternal(node); Invalidate(); }
        public void SetNodeIndex(TreeListNode node, int index) { var o = node.owner; if (o == null) return; o.Remove(node); o.InsertInternal(index, node); Invalidate(); }
        public int GetNodeIndex(TreeListNode node) => node?.Index ?? -1;
        internal void OnNodeRemoved(TreeListNode n)
        {
            Selection.Remove(n);
            if (focused == n || (focused != null && focused.HasAsParent(n))) SetFocusedNode(null);
            NodeChanged?.Invoke(this, new NodeChangedEventArgs(n, NodeChangeTypeEnum.Remove));
            Invalidate();
        }

        public IEnumerable<TreeListNode> GetNodeList() => AllNodes().ToList();
        public List<TreeListNode> GetNodeList2() => AllNodes().ToList();
        public IEnumerable<TreeListNode> GetAllCheckedNodes() => AllNodes().Where(n => n.Checked).ToList();
        public IEnumerable<TreeListNode> GetSelectedNodes2() => Selection.ToList();
        IEnumerable<TreeListNode> AllNodes() { foreach (var n in Nodes) foreach (var x in Walk(n)) yield return x; }
        static IEnumerable<TreeListNode> Walk(TreeListNode n) { yield return n; foreach (var c in n.Nodes) foreach (var x in Walk(c)) yield return x; }
        public TreeListNode FindNodeByID(int id) => AllNodes().FirstOrDefault(n => n.Id == id);
        public TreeListNode FindNodeByKeyID(object key) => AllNodes().FirstOrDefault(n => Equals(n.GetValue(KeyFieldName), key));
        public TreeListNode FindNodeByFieldValue(string fieldName, object value) => AllNodes().FirstOrDefault(n => Equals(n.GetValue(fieldName), value));
        public TreeListNode FindNode(Predicate<TreeListNode> match) => AllNodes().FirstOrDefault(n => match(n));
        public IEnumerable<TreeListNode> FindNodes(Predicate<TreeListNode> match) => AllNodes().Where(n => match(n)).ToList();
        public TreeListNode GetNodeByVisibleIndex(int index) => VisibleNodes.ElementAtOrDefault(index);
        public int GetVisibleIndexByNode(TreeListNode node) => VisibleNodes.IndexOf(node);
        public TreeListNode GetNodeAt(Point p) => CalcHitInfo(p).Node;
        public TreeListNode GetNodeAt(int x, int y) => GetNodeAt(new Point(x, y));
        public TreeListColumn GetColumnAt(Point p) => CalcHitInfo(p).Column;
        public object GetDataRecordByNode(TreeListNode node) => node?.DataRecord;
        public TreeListNode FindNodeByDataRecord(object record) => AllNodes().FirstOrDefault(n => Equals(n.DataRecord, record));
        public object GetRow(int nodeId) => FindNodeByID(nodeId)?.DataRecord;
        public object GetFocusedRow() => focused?.DataRecord;
        public object GetFocusedDisplayText() => focused?.GetDisplayText(FocusedColumn);
        public void ExpandAll() { BeginUpdate(); foreach (var n in Nodes) n.ExpandAll(); EndUpdate(); UpdateScroll(); }
        public void CollapseAll() { BeginUpdate(); foreach (var n in Nodes) n.CollapseAll(); EndUpdate(); UpdateScroll(); }
        public void ExpandToLevel(int level) { foreach (var n in AllNodes().ToList()) if (n.Level < level) n.Expanded = true; }
        public void MakeNodeVisible(TreeListNode node)
        {
            for (var p = node?.ParentNode; p != null; p = p.ParentNode) p.Expanded = true;
            UpdateScroll();
            int i = VisibleNodes.IndexOf(node), rows = Math.Max(1, (ClientSize.Height - HeaderHeight) / RowH);
            if (i < 0) return;
            if (i < vscroll.Value) vscroll.Value = i; else if (i >= vscroll.Value + rows) vscroll.Value = Math.Min(vscroll.Maximum, i - rows + 1);
            Invalidate();
        }
        public void SetFocusedNode(TreeListNode node)
        {
            if (focused == node) return;
            var before = new BeforeFocusNodeEventArgs(focused, node);
            BeforeFocusNode?.Invoke(this, before);
            if (!before.CanFocus) return;
            var old = focused; focused = node;
            if (!OptionsSelection.MultiSelect || !multiSelecting) { Selection.SetSilently(node); }
            if (node != null) MakeNodeVisible(node);
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, node));
            SelectionChanged?.Invoke(this, EventArgs.Empty);
            Invalidate();
        }
        bool multiSelecting;
        public void SelectNode(TreeListNode node) { Selection.Add(node); }
        public void SelectNodes(TreeListNode start, TreeListNode end) { var v = VisibleNodes; int a = v.IndexOf(start), b = v.IndexOf(end); if (a < 0 || b < 0) return; Selection.Clear(); for (int i = Math.Min(a, b); i <= Math.Max(a, b); i++) Selection.Add(v[i]); }
        public void SelectAll() { Selection.Clear(); foreach (var n in VisibleNodes) Selection.Add(n); }
        public void UnselectNode(TreeListNode node) => Selection.Remove(node);
        public void ClearSelection() => Selection.Clear();
        public void ClearFocusedColumn() => focusedColumn = null;
        internal void RaiseSelectionChanged() { if (updating == 0) SelectionChanged?.Invoke(this, EventArgs.Empty); Invalidate(); }
        public void CheckAll() { foreach (var n in AllNodes()) n.Checked = true; }
        public void UncheckAll() { foreach (var n in AllNodes()) n.Checked = false; }
        public void SetNodeCheckState(TreeListNode node, CheckState state) => node.CheckState = state;
        public void SetNodeCheckState(TreeListNode node, CheckState state, bool recursive) { node.CheckState = state; if (recursive) foreach (var c in node.Nodes) SetNodeCheckState(c, state, true); }
        internal bool RaiseBeforeCheckNode(TreeListNode n, CheckState old, CheckState state) { var e = new CheckNodeEventArgs(n, old, state); BeforeCheckNode?.Invoke(this, e); return e.CanCheck; }
        internal void RaiseAfterCheckNode(TreeListNode n) { AfterCheckNode?.Invoke(this, new NodeEventArgs(n)); NodeChanged?.Invoke(this, new NodeChangedEventArgs(n, NodeChangeTypeEnum.CheckedState)); }
        internal bool RaiseBeforeExpandCollapse(TreeListNode n, bool expand)
        {
            if (expand) return RaiseBeforeExpand(n);
            var c = new BeforeCollapseEventArgs(n); BeforeCollapse?.Invoke(this, c); return c.CanCollapse;
        }
        internal void RaiseAfterExpandCollapse(TreeListNode n, bool expand) { if (expand) AfterExpand?.Invoke(this, new NodeEventArgs(n)); else AfterCollapse?.Invoke(this, new NodeEventArgs(n)); if (updating == 0) UpdateScroll(); }
        internal void RaiseCellValueChanged(TreeListNode n, object column, object value) { var col = column as TreeListColumn ?? (column is int i && i >= 0 && i < Columns.Count ? Columns[i] : column is string s ? Columns[s] : null); CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(n, col, value)); }

        internal object GetNodeValue(TreeListNode n, object column)
        {
            var col = column as TreeListColumn ?? (column is int i && i >= 0 && i < Columns.Count ? Columns[i] : column is string s ? Columns[s] : null);
            if (col != null && col.UnboundDataType != null && CustomUnboundColumnData != null) { var e = new TreeListCustomColumnDataEventArgs(col, n, true, null); CustomUnboundColumnData(this, e); return e.Value; }
            if (n.DataRecord != null && IsVirtualMode && col != null)
            {
                var info = new VirtualTreeGetCellValueInfo(n.DataRecord, col);
                if (dataSource is IVirtualTreeListData vd && VirtualTreeGetCellValue == null) vd.VirtualTreeGetCellValue(info); else VirtualTreeGetCellValue?.Invoke(this, info);
                return info.CellData;
            }
            if (n.DataRecord != null)
            {
                var field = col?.FieldName ?? column as string;
                if (!string.IsNullOrEmpty(field)) return ReadField(n.DataRecord, field);
            }
            if (col != null && n.values.TryGetValue(col.AbsoluteIndex, out var v)) return v;
            if (column is string f && n.values.TryGetValue(f, out var v2)) return v2;
            if (column is int idx && n.values.TryGetValue(idx, out var v3)) return v3;
            return null;
        }
        static object ReadField(object record, string field)
        {
            if (record is System.Data.DataRow dr) return dr.Table.Columns.Contains(field) ? dr[field] : null;
            if (record is System.Data.DataRowView rv) return rv.Row.Table.Columns.Contains(field) ? rv[field] : null;
            var p = TypeDescriptor.GetProperties(record)[field];
            return p?.GetValue(record);
        }
        internal string GetDisplayText(TreeListNode n, object column)
        {
            var col = column as TreeListColumn ?? (column is int i && i >= 0 && i < Columns.Count ? Columns[i] : column is string s ? Columns[s] : null);
            var value = GetNodeValue(n, column);
            string text = col?.ColumnEdit != null ? col.ColumnEdit.GetDisplayText(value) : col != null && col.Format.FormatType != FormatType.None ? col.Format.GetDisplayText(value) : Convert.ToString(value);
            if (CustomColumnDisplayText != null && col != null) { var e = new CustomColumnDisplayTextEventArgs(n, col, value, text); CustomColumnDisplayText(this, e); text = e.DisplayText; }
            return text ?? "";
        }
        internal void EnsureChildren(TreeListNode n)
        {
            if (!IsVirtualMode || n.DataRecord == null || n.Nodes.Count > 0 || n.hasChildrenVirtual == false) return;
            LoadVirtualChildren(n.Nodes, n.DataRecord);
        }
        void LoadVirtualChildren(TreeListNodes target, object parentRecord)
        {
            var info = new VirtualTreeGetChildNodesInfo(parentRecord);
            if (dataSource is IVirtualTreeListData vd && VirtualTreeGetChildNodes == null) vd.VirtualTreeGetChildNodes(info); else VirtualTreeGetChildNodes?.Invoke(this, info);
            if (info.Children == null) { if (target.ParentNode != null) target.ParentNode.hasChildrenVirtual = false; return; }
            foreach (var child in info.Children)
            {
                var node = new TreeListNode(nextId++, target) { DataRecord = child };
                target.AddInternal(node);
                var probe = new VirtualTreeGetChildNodesInfo(child);
                if (dataSource is IVirtualTreeListData vd2 && VirtualTreeGetChildNodes == null) vd2.VirtualTreeGetChildNodes(probe); else VirtualTreeGetChildNodes?.Invoke(this, probe);
                node.hasChildrenVirtual = probe.Children != null && probe.Children.Cast<object>().Any();
            }
        }
        /// <summary>Rebuilds the nodes from the data source: virtual, parent/key fields, or a flat list.</summary>
        private void AddChildList(TreeListNode node, object record)
        {
            if (string.IsNullOrEmpty(ChildListFieldName) || !(ReadField(record, ChildListFieldName) is IEnumerable children) || children is string) return;
            foreach (var child in children) { var n = new TreeListNode(nextId++, node.Nodes) { DataRecord = child }; node.Nodes.AddInternal(n); AddChildList(n, child); }
        }
        public void RefreshDataSource()
        {
            if (dataSource == null) return;
            var focusedRecord = focused?.DataRecord;
            Nodes.Clear(); focused = null; Selection.Clear();
            if (IsVirtualMode) LoadVirtualChildren(Nodes, dataSource);
            else
            {
                var list = ToList(dataSource);
                if (Columns.Count == 0 && OptionsBehavior.AutoPopulateColumns && list.Count > 0) PopulateColumns();
                var first = list.Cast<object>().FirstOrDefault();
                bool hierarchical = first != null && ReadField(first, KeyFieldName) != null && HasField(first, ParentFieldName);
                var byKey = new Dictionary<object, TreeListNode>();
                var pending = new List<(object rec, object parent)>();
                foreach (var rec in list.Cast<object>())
                {
                    if (!hierarchical) { var n = new TreeListNode(nextId++, Nodes) { DataRecord = rec }; Nodes.AddInternal(n); AddChildList(n, rec); continue; }
                    pending.Add((rec, ReadField(rec, ParentFieldName)));
                }
                foreach (var (rec, _) in pending) { var n = new TreeListNode(nextId++, null) { DataRecord = rec }; var key = ReadField(rec, KeyFieldName); if (key != null) byKey[key] = n; }
                foreach (var (rec, parent) in pending)
                {
                    var key = ReadField(rec, KeyFieldName);
                    var n = key != null ? byKey[key] : new TreeListNode(nextId++, null) { DataRecord = rec };
                    if (parent != null && !Equals(parent, RootValue) && byKey.TryGetValue(parent, out var p) && p != n) p.Nodes.AddInternal(n); else Nodes.AddInternal(n);
                }
            }
            NodesReloaded?.Invoke(this, EventArgs.Empty);
            if (focusedRecord != null) { var f = FindNodeByDataRecord(focusedRecord); if (f != null) SetFocusedNode(f); }
            UpdateScroll(); Invalidate();
        }
        static bool HasField(object rec, string field) => rec is System.Data.DataRow dr ? dr.Table.Columns.Contains(field) : TypeDescriptor.GetProperties(rec)[field] != null;
        static IList ToList(object ds) => ds switch { IList l => l, System.Data.DataTable t => t.DefaultView, IListSource s => s.GetList(), IEnumerable e => e.Cast<object>().ToList(), _ => new object[] { ds } };
        public void PopulateColumns()
        {
            var list = ToList(dataSource);
            var first = list.Cast<object>().FirstOrDefault();
            if (first == null) return;
            var props = first is System.Data.DataRowView rv ? rv.Row.Table.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName) : TypeDescriptor.GetProperties(first).Cast<PropertyDescriptor>().Select(p => p.Name);
            foreach (var p in props) if (Columns[p] == null && p != KeyFieldName && p != ParentFieldName) Columns.AddField(p);
        }
        public void RefreshNode(TreeListNode node) => Invalidate();
        public void RefreshCell(TreeListNode node, TreeListColumn column) => Invalidate();
        public void LayoutChanged() { UpdateScroll(); Invalidate(); }
        /// <summary>
        /// ForceInitialize does nothing in this stub. DevExpress uses it to make the control finish
        /// its initialization at once.
        /// </summary>
        public void ForceInitialize() { }
        public void BestFitColumns() { foreach (var c in VisibleColumns) BestFitColumn(c); }
        public void BestFitColumns(bool applyAutoWidth) => BestFitColumns();
        internal void BestFitColumn(TreeListColumn c)
        {
            int w = TextRenderer.MeasureText(c.Caption ?? "", Font).Width + 16;
            foreach (var n in (OptionsView.BestFitNodes & TreeListBestFitNodes.All) != 0 ? AllNodes() : VisibleNodes) w = Math.Max(w, TextRenderer.MeasureText(n.GetDisplayText(c), Font).Width + 12 + (c == VisibleColumns.FirstOrDefault() ? (n.Level + 1) * TreeLevelWidth + 16 : 0));
            w = Math.Max(w, MinWidth);
            c.Width = Math.Min(w, 600);
        }
        public void PostEditor() { if (ActiveEditor != null && editNode != null && editColumn != null) SetCellValue(editNode, editColumn, ActiveEditor.EditValue); }
        public void CloseEditor() { PostEditor(); HideEditor(); }
        public void CancelCurrentEdit() => HideEditor();
        public void HideEditor() { if (ActiveEditor == null) return; var e = ActiveEditor; ActiveEditor = null; Controls.Remove(e); e.Dispose(); HiddenEditor?.Invoke(this, EventArgs.Empty); Focus(); }
        TreeListNode editNode; TreeListColumn editColumn;
        public void ShowEditor()
        {
            var col = FocusedColumn; var n = focused;
            if (n == null || col == null || !OptionsBehavior.Editable || OptionsBehavior.ReadOnly || !col.OptionsColumn.AllowEdit || col.OptionsColumn.ReadOnly) return;
            var ce = new CancelEventArgs(); ShowingEditor?.Invoke(this, ce); if (ce.Cancel) return;
            HideEditor();
            var r = GetCellBounds(n, col); if (r.IsEmpty) return;
            var ed = (col.ColumnEdit ?? new RepositoryItemTextEdit()).CreateEditor();
            ed.EditValue = n.GetValue(col); ed.Bounds = r;
            editNode = n; editColumn = col; ActiveEditor = ed;
            ed.KeyDown += (s, e) => { if (e.KeyCode == Keys.Enter) CloseEditor(); else if (e.KeyCode == Keys.Escape) HideEditor(); };
            ed.Leave += (s, e) => { if (OptionsBehavior.CloseEditorOnLostFocus) CloseEditor(); };
            Controls.Add(ed); ed.BringToFront(); ed.Focus();
            ShownEditor?.Invoke(this, EventArgs.Empty);
        }
        public void SetCellValue(TreeListNode node, TreeListColumn column, object value)
        {
            if (node.DataRecord != null && IsVirtualMode) { var info = new VirtualTreeSetCellValueInfo(node.GetValue(column), value, node.DataRecord, column); VirtualTreeSetCellValue?.Invoke(this, info); if (dataSource is IVirtualTreeListData vd) vd.VirtualTreeSetCellValue(info); if (!info.Cancel) RaiseCellValueChanged(node, column, value); Invalidate(); return; }
            if (node.DataRecord != null) { var p = TypeDescriptor.GetProperties(node.DataRecord)[column.FieldName]; if (p != null && !p.IsReadOnly) { p.SetValue(node.DataRecord, value); RaiseCellValueChanged(node, column, value); Invalidate(); return; } }
            node.SetValue(column, value);
        }
        /// <summary>
        /// ShowFindPanel only sets IsFindPanelVisible in this stub, and no panel appears.
        /// DevExpress shows the Find Panel above the nodes. Here, find text can come in only
        /// through ApplyFindFilter.
        /// </summary>
        public void ShowFindPanel() { IsFindPanelVisible = true; }
        public void HideFindPanel() { IsFindPanelVisible = false; ApplyFindFilter(""); }
        public void ApplyFindFilter(string text) { FindFilterText = text ?? ""; UpdateScroll(); Invalidate(); }
        public void ClearFindFilter() => ApplyFindFilter("");
        public void FilterNodes() { UpdateScroll(); Invalidate(); }
        /// <summary>
        /// This stub clears the find text instead, because it has no column filters. DevExpress
        /// clears the filters set on columns.
        /// </summary>
        public void ClearColumnsFilter() => ApplyFindFilter("");
        public void ClearSorting() { foreach (var c in Columns) c.SortOrder = SortOrder.None; Invalidate(); }
        /// <summary>
        /// ShowCustomization is empty in this stub. DevExpress opens the Customization Form, which
        /// lists the hidden columns.
        /// </summary>
        public void ShowCustomization() { }
        /// <summary>
        /// DestroyCustomization is empty in this stub. DevExpress closes the Customization Form.
        /// </summary>
        public void DestroyCustomization() { }
        public void CopyToClipboard() { var text = string.Join(Environment.NewLine, Selection.Select(n => string.Join("\t", VisibleColumns.Select(c => n.GetDisplayText(c))))); if (!string.IsNullOrEmpty(text)) Clipboard.SetText(text); }
        /// <summary>
        /// SaveLayoutToXml is empty in this stub and writes nothing. DevExpress saves the tree
        /// list's layout, such as its columns and their settings, to the XML file.
        /// </summary>
        public void SaveLayoutToXml(string path) { }
        /// <summary>
        /// RestoreLayoutFromXml is empty in this stub and reads nothing. DevExpress applies a
        /// layout saved to an XML file.
        /// </summary>
        public void RestoreLayoutFromXml(string path) { }
        /// <summary>
        /// Both stream methods do nothing in this stub. DevExpress writes the layout to the stream
        /// and reads it back from it.
        /// </summary>
        public void SaveLayoutToStream(System.IO.Stream s) { }
        public void RestoreLayoutFromStream(System.IO.Stream s) { }
        public void MoveFirst() => SetFocusedNode(VisibleNodes.FirstOrDefault());
        public void MoveLast() => SetFocusedNode(VisibleNodes.LastOrDefault());
        public void MoveNext() { var v = VisibleNodes; int i = v.IndexOf(focused); if (i + 1 < v.Count) SetFocusedNode(v[i + 1]); }
        public void MovePrev() { var v = VisibleNodes; int i = v.IndexOf(focused); if (i > 0) SetFocusedNode(v[i - 1]); }
        public void MoveNextVisible() => MoveNext();
        public void MovePrevVisible() => MovePrev();

        bool PassesFilter(TreeListNode n)
        {
            if (CustomRowFilter != null) { var rf = new CustomRowFilterEventArgs(n); CustomRowFilter(this, rf); if (rf.Handled) return rf.Visible; }
            if (FilterNode != null) { var e = new FilterNodeEventArgs(n); FilterNode(this, e); if (e.Handled) return n.Visible; }
            if (!n.Visible) return false;
            if (string.IsNullOrEmpty(FindFilterText)) return true;
            return Walk(n).Any(x => VisibleColumns.Any(c => x.GetDisplayText(c).IndexOf(FindFilterText, StringComparison.OrdinalIgnoreCase) >= 0));
        }
        /// <summary>Nodes shown in order: roots, then each expanded node's children.</summary>
        public List<TreeListNode> VisibleNodes
        {
            get
            {
                var r = new List<TreeListNode>();
                void Add(TreeListNodes nodes) { foreach (var n in SortedNodes(nodes)) { if (!PassesFilter(n)) continue; r.Add(n); if (n.Expanded || (!string.IsNullOrEmpty(FindFilterText) && OptionsFind.ExpandNodesOnSearch)) Add(n.Nodes); } }
                Add(Nodes);
                return r;
            }
        }
        IEnumerable<TreeListNode> SortedNodes(TreeListNodes nodes)
        {
            // Only the first column in collection order that has a sort order is used, and
            // SortIndex is ignored. DevExpress can sort by several columns in the order of their
            // SortIndex.
            var sortCol = Columns.FirstOrDefault(c => c.SortOrder != SortOrder.None);
            if (sortCol == null) return nodes;
            int Cmp(TreeListNode a, TreeListNode b)
            {
                if (CompareNodeValues != null) { var e = new CompareNodeValuesEventArgs { Node1 = a, Node2 = b, NodeValue1 = a.GetValue(sortCol), NodeValue2 = b.GetValue(sortCol), Column = sortCol, SortOrder = sortCol.SortOrder }; e.Result = Comparer.Default.Compare(e.NodeValue1 as IComparable == null ? Convert.ToString(e.NodeValue1) : e.NodeValue1, e.NodeValue2 as IComparable == null ? Convert.ToString(e.NodeValue2) : e.NodeValue2); CompareNodeValues(this, e); return e.Result; }
                var x = a.GetValue(sortCol); var y = b.GetValue(sortCol);
                try { return Comparer.Default.Compare(x, y); } catch { return string.Compare(Convert.ToString(x), Convert.ToString(y), StringComparison.CurrentCulture); }
            }
            var list = nodes.ToList();
            list.Sort(Cmp);
            if (sortCol.SortOrder == SortOrder.Descending) list.Reverse();
            return list;
        }

        internal int RowH => RowHeight > 0 ? RowHeight : Font.Height + 6;
        internal int HeaderHeight => OptionsView.ShowColumns ? (ColumnPanelRowHeight > 0 ? ColumnPanelRowHeight : Font.Height + 8) : 0;
        int IndicatorW => OptionsView.ShowIndicator ? (IndicatorWidth > 0 ? IndicatorWidth : 12) : 0;
        int Indent => LevelIndent >= 0 ? LevelIndent : TreeLevelWidth;
        void UpdateScroll()
        {
            int rows = Math.Max(1, (ClientSize.Height - HeaderHeight) / Math.Max(1, RowH));
            int total = VisibleNodes.Count;
            vscroll.Visible = total > rows;
            vscroll.Maximum = Math.Max(0, total - 1);
            vscroll.LargeChange = rows;
            if (vscroll.Value > Math.Max(0, total - rows)) vscroll.Value = Math.Max(0, total - rows);
        }
        List<(TreeListColumn col, int x, int w)> ColumnLayout()
        {
            var cols = VisibleColumns; var r = new List<(TreeListColumn, int, int)>();
            int avail = ClientSize.Width - IndicatorW - (vscroll.Visible ? vscroll.Width : 0);
            int total = cols.Sum(c => c.Width);
            int x = IndicatorW;
            foreach (var c in cols)
            {
                int w = OptionsView.AutoWidth && total > 0 ? (int)(c.Width * (double)avail / total) : c.Width;
                r.Add((c, x, w)); x += w;
            }
            return r;
        }
        public Rectangle GetCellBounds(TreeListNode node, TreeListColumn column)
        {
            int i = VisibleNodes.IndexOf(node) - vscroll.Value;
            if (i < 0) return Rectangle.Empty;
            var l = ColumnLayout().FirstOrDefault(c => c.col == column);
            if (l.col == null) return Rectangle.Empty;
            int x = l.x, w = l.w;
            if (column == VisibleColumns.FirstOrDefault()) { int off = (node.Level + 1) * Indent + (OptionsView.ShowCheckBoxes ? 16 : 0); x += off; w -= off; }
            return new Rectangle(x, HeaderHeight + i * RowH, Math.Max(10, w), RowH);
        }
        /// <summary>
        /// This stub reports only None, Column, Empty, RowIndicator, Button, NodeCheckBox or Cell.
        /// DevExpress also tells apart hits such as column edges and the node's state and select
        /// images.
        /// </summary>
        public TreeListHitInfo CalcHitInfo(Point p)
        {
            var hi = new TreeListHitInfo { MousePoint = p };
            var layout = ColumnLayout();
            var colHit = layout.FirstOrDefault(c => p.X >= c.x && p.X < c.x + c.w);
            hi.Column = colHit.col;
            if (p.Y < HeaderHeight) { hi.HitInfoType = colHit.col != null ? HitInfoType.Column : HitInfoType.None; return hi; }
            int row = (p.Y - HeaderHeight) / RowH + vscroll.Value;
            var v = VisibleNodes;
            if (row < 0 || row >= v.Count) { hi.HitInfoType = HitInfoType.Empty; return hi; }
            var n = v[row]; hi.Node = n;
            if (p.X < IndicatorW) { hi.HitInfoType = HitInfoType.RowIndicator; return hi; }
            int bx = IndicatorW + n.Level * Indent;
            if (p.X >= bx && p.X < bx + Indent && n.HasChildren) hi.HitInfoType = HitInfoType.Button;
            else if (OptionsView.ShowCheckBoxes && p.X >= bx + Indent && p.X < bx + Indent + 16) hi.HitInfoType = HitInfoType.NodeCheckBox;
            else hi.HitInfoType = HitInfoType.Cell;
            return hi;
        }
        public TreeListHitInfo CalcHitInfo(int x, int y) => CalcHitInfo(new Point(x, y));

        protected override void OnResize(EventArgs e) { base.OnResize(e); UpdateScroll(); Invalidate(); }
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); OnMouseWheelCore(e); }
        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            var hi = CalcHitInfo(e.Location);
            if (hi.HitInfoType == HitInfoType.Column && e.Button == MouseButtons.Left && hi.Column != null && OptionsCustomization.AllowSort && hi.Column.OptionsColumn.AllowSort)
            {
                var c = hi.Column; var next = c.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
                foreach (var o in Columns) o.SortOrder = SortOrder.None; c.SortOrder = next; Invalidate();
            }
            if (hi.Node != null)
            {
                if (hi.HitInfoType == HitInfoType.Button) hi.Node.Expanded = !hi.Node.Expanded;
                else if (hi.HitInfoType == HitInfoType.NodeCheckBox) hi.Node.Checked = !hi.Node.Checked;
                if (e.Button == MouseButtons.Left || OptionsSelection.SelectNodesOnRightClick || !Selection.Contains(hi.Node))
                {
                    if (OptionsSelection.MultiSelect && (ModifierKeys & Keys.Control) != 0) { multiSelecting = true; if (Selection.Contains(hi.Node)) Selection.Remove(hi.Node); else Selection.Add(hi.Node); SetFocusedNode(hi.Node); multiSelecting = false; }
                    else if (OptionsSelection.MultiSelect && (ModifierKeys & Keys.Shift) != 0 && focused != null) { multiSelecting = true; var from = focused; SetFocusedNode(hi.Node); SelectNodes(from, hi.Node); multiSelecting = false; }
                    else SetFocusedNode(hi.Node);
                }
                if (hi.Column != null) focusedColumn = hi.Column;
                if (hi.HitInfoType == HitInfoType.Cell)
                {
                    RowClick?.Invoke(this, new RowClickEventArgs(e, hi));
                    if (hi.Column != null) RowCellClick?.Invoke(this, new RowCellClickEventArgs(e, hi));
                }
            }
            base.OnMouseDown(e);
        }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button != MouseButtons.Right) return;
            var hi = CalcHitInfo(e.Location);
            // The menu starts empty in this stub, so it is shown only if a PopupMenuShowing
            // handler adds items. DevExpress fills its column and node menus with built-in items.
            var menu = new DevExpress.XtraTreeList.Menu.TreeListMenu(this);
            var args = new PopupMenuShowingEventArgs(menu, e.Location, hi) { MenuType = hi.InColumnPanel ? TreeListMenuType.Column : hi.Node != null ? TreeListMenuType.Node : TreeListMenuType.User };
            PopupMenuShowing?.Invoke(this, args);
            if (args.Allow && menu.Items.Count > 0) menu.ShowPopup(this, e.Location);
        }
        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            var hi = CalcHitInfo(e.Location);
            if (hi.Node != null && hi.HitInfoType == HitInfoType.Cell && OptionsBehavior.AllowExpandOnDblClick && hi.Node.HasChildren) hi.Node.Expanded = !hi.Node.Expanded;
            else if (hi.Node != null && hi.HitInfoType == HitInfoType.Cell && OptionsBehavior.Editable && !OptionsBehavior.ReadOnly) ShowEditor();
            base.OnMouseDoubleClick(e);
        }
        protected override bool IsInputKey(Keys keyData) => (keyData & Keys.KeyCode) is Keys.Up or Keys.Down or Keys.Left or Keys.Right or Keys.Home or Keys.End or Keys.PageUp or Keys.PageDown || base.IsInputKey(keyData);
        /// <summary>
        /// IsInputKey lets PageUp and PageDown reach this handler, but they move nothing in this
        /// stub. In DevExpress they move the focus by a page of rows.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Handled) return;
            var v = VisibleNodes; int i = v.IndexOf(focused);
            switch (e.KeyCode)
            {
                case Keys.Down: if (i + 1 < v.Count) SetFocusedNode(v[i + 1]); break;
                case Keys.Up: if (i > 0) SetFocusedNode(v[i - 1]); break;
                case Keys.Home: if (v.Count > 0) SetFocusedNode(v[0]); break;
                case Keys.End: if (v.Count > 0) SetFocusedNode(v[v.Count - 1]); break;
                case Keys.Right: if (focused != null) { if (!focused.Expanded && focused.HasChildren) focused.Expanded = true; else if (focused.Nodes.Count > 0) SetFocusedNode(focused.Nodes[0]); } break;
                case Keys.Left: if (focused != null) { if (focused.Expanded) focused.Expanded = false; else if (focused.ParentNode != null) SetFocusedNode(focused.ParentNode); } break;
                case Keys.Space: if (focused != null && OptionsView.ShowCheckBoxes) focused.Checked = !focused.Checked; break;
                case Keys.F2: ShowEditor(); break;
                case Keys.C when e.Control: CopyToClipboard(); break;
                case Keys.A when e.Control && OptionsSelection.MultiSelect: SelectAll(); break;
            }
        }
        protected override void OnPaint(PaintEventArgs e)
        {
            var g = e.Graphics; var cache = new GraphicsCache(e);
            g.Clear(Appearance.Empty.Options.UseBackColor ? Appearance.Empty.BackColor : BackColor);
            var layout = ColumnLayout();
            int hh = HeaderHeight;
            if (hh > 0)
            {
                g.FillRectangle(SystemBrushes.Control, 0, 0, ClientSize.Width, hh);
                foreach (var (col, x, w) in layout)
                {
                    var r = new Rectangle(x, 0, w, hh);
                    var args = new CustomDrawColumnHeaderEventArgs(cache, r, col.AppearanceHeader, col) { Caption = col.Caption };
                    CustomDrawColumnHeader?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        g.DrawRectangle(SystemPens.ControlDark, x, 0, w - 1, hh - 1);
                        var cap = args.Caption + (col.SortOrder == SortOrder.Ascending ? " ▲" : col.SortOrder == SortOrder.Descending ? " ▼" : "");
                        TextRenderer.DrawText(g, cap, col.AppearanceHeader.IsFontSet ? col.AppearanceHeader.Font : Font, Rectangle.Inflate(r, -3, 0), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left);
                    }
                }
            }
            var v = VisibleNodes; int rh = RowH; ViewInfo.RowsInfo.Clear();
            var firstCol = layout.FirstOrDefault().col;
            for (int row = vscroll.Value, y = hh; row < v.Count && y < ClientSize.Height; row++, y += rh)
            {
                var n = v[row];
                bool sel = Selection.Contains(n), foc = n == focused;
                var rowApp = new AppearanceObject(Appearance.Row);
                if (sel) { rowApp.BackColor = Focused ? SystemColors.Highlight : SystemColors.ControlLight; rowApp.ForeColor = Focused ? SystemColors.HighlightText : SystemColors.ControlText; }
                if (IndicatorW > 0)
                {
                    var ir = new Rectangle(0, y, IndicatorW, rh);
                    var ia = new CustomDrawNodeIndicatorEventArgs(cache, ir, new AppearanceObject(), n) { ImageIndex = foc ? 0 : -1 };
                    CustomDrawNodeIndicator?.Invoke(this, ia);
                    if (!ia.Handled) ia.Painter.DrawObject(ia.Info);
                }
                foreach (var (col, x, w) in layout)
                {
                    var cell = new Rectangle(x, y, w, rh);
                    var app = new AppearanceObject(col.AppearanceCell);
                    if (rowApp.Options.UseBackColor) app.BackColor = rowApp.BackColor;
                    if (rowApp.Options.UseForeColor) app.ForeColor = rowApp.ForeColor;
                    NodeCellStyle?.Invoke(this, new GetCustomNodeCellStyleEventArgs(col, n, app));
                    var textRect = cell;
                    if (col == firstCol)
                    {
                        int bx = x + n.Level * Indent;
                        if (app.Options.UseBackColor) using (var b = new SolidBrush(app.BackColor)) g.FillRectangle(b, cell);
                        if (n.HasChildren && OptionsView.ShowButtons) TextRenderer.DrawText(g, n.Expanded ? "▾" : "▸", Font, new Rectangle(bx, y, Indent, rh), SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
                        int cx = bx + Indent;
                        if (OptionsView.ShowCheckBoxes)
                        {
                            var cr = new Rectangle(cx + 1, y + (rh - 13) / 2, 13, 13);
                            var ri = new ViewInfo.RowInfo { Node = n, Bounds = new Rectangle(IndicatorW, y, ClientSize.Width - IndicatorW, rh) }; ViewInfo.CalcCheckBoxBoundsCore(ri, new Rectangle(bx, y, cx - bx, rh), cr); cr = ri.CheckBounds;
                            var ca = new CustomDrawNodeCheckBoxEventArgs(cache, cr, app, n); if (!cr.IsEmpty) RaiseCustomDrawNodeCheckBox(ca);
                            if (!cr.IsEmpty && !ca.Handled) ControlPaint.DrawCheckBox(g, cr, n.CheckState == CheckState.Checked ? ButtonState.Checked : n.CheckState == CheckState.Indeterminate ? ButtonState.Checked | ButtonState.Inactive : ButtonState.Normal);
                            cx += 16;
                        }
                        var gi = new GetStateImageEventArgs(n, n.StateImageIndex); GetStateImage?.Invoke(this, gi);
                        var si = new GetSelectImageEventArgs(n, n.ImageIndex, foc); GetSelectImage?.Invoke(this, si);
                        var imgs = new CustomDrawNodeImagesEventArgs(cache, new Rectangle(cx, y, 16, rh), app, n) { StateImageIndex = gi.NodeImageIndex, SelectImageIndex = si.NodeImageIndex };
                        RaiseCustomDrawNodeImages(imgs);
                        // At most one image is drawn here: the state image, or the select image
                        // only when there is no state image. DevExpress draws both images side by
                        // side.
                        var img = !imgs.Handled ? ImageFrom(StateImageList, imgs.StateImageIndex) ?? ImageFrom(SelectImageList, imgs.SelectImageIndex) : null;
                        if (img != null) { g.DrawImage(img, new Rectangle(cx, y + (rh - 16) / 2, 16, 16)); cx += 18; }
                        textRect = new Rectangle(cx, y, Math.Max(0, x + w - cx), rh);
                    }
                    var text = n.GetDisplayText(col);
                    var cellInfo = new ViewInfo.CellInfo { Node = n, Column = col, Bounds = textRect, TextBounds = textRect }; ViewInfo.RowsInfo.Add(n, cellInfo);
                    var font = app.IsFontSet ? app.Font : Font;
                    if (app.FontStyleDelta != FontStyle.Regular) font = new Font(font, font.Style | app.FontStyleDelta);
                    var fore = app.Options.UseForeColor ? app.ForeColor : ForeColor;
                    var cd = new CustomDrawNodeCellEventArgs(cache, textRect, app, n, col, text, n.GetValue(col)) { Focused = foc, Selected = sel, Info = cellInfo };
                    cd.DefaultDrawAction = () => TextRenderer.DrawText(g, cd.CellText, font, Rectangle.Inflate(cellInfo.TextBounds, -2, 0), fore, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    CustomDrawNodeCell?.Invoke(this, cd);
                    if (cd.Handled) continue;
                    if (col != firstCol && app.Options.UseBackColor) using (var b = new SolidBrush(app.BackColor)) g.FillRectangle(b, cell);
                    TextRenderer.DrawText(g, cd.CellText, font, Rectangle.Inflate(textRect, -2, 0), app.Options.UseForeColor ? app.ForeColor : ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.Left | TextFormatFlags.NoPrefix);
                    if (OptionsView.ShowVertLines) g.DrawLine(SystemPens.ControlLight, x + w - 1, y, x + w - 1, y + rh);
                }
                if (OptionsView.ShowHorzLines) g.DrawLine(SystemPens.ControlLight, IndicatorW, y + rh - 1, ClientSize.Width, y + rh - 1);
                if (foc && Focused && OptionsView.ShowFocusedFrame) ControlPaint.DrawFocusRectangle(g, new Rectangle(IndicatorW, y, ClientSize.Width - IndicatorW - (vscroll.Visible ? vscroll.Width : 0), rh));
            }
        }
        static Image ImageFrom(object list, int index)
        {
            if (index < 0 || list == null) return null;
            if (list is ImageList il) return index < il.Images.Count ? il.Images[index] : null;
            if (list is SvgImageCollection sc) return sc.GetImage(index);
            if (list is DevExpress.Utils.ImageCollection ic) return index < ic.Images.Count ? ic.Images[index] : null;
            return null;
        }
        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        public new void Invalidate() { if (updating == 0) base.Invalidate(); }
    }

    /// <summary>The selected nodes; changing it raises the tree's SelectionChanged.</summary>
    public class TreeListMultiSelection : IEnumerable<TreeListNode>
    {
        readonly List<TreeListNode> list = new(); readonly TreeList tree;
        internal TreeListMultiSelection(TreeList tree) { this.tree = tree; }
        public int Count => list.Count;
        public TreeListNode this[int index] => list[index];
        public void Add(TreeListNode node) { if (node != null && !list.Contains(node)) { if (!tree.OptionsSelection.MultiSelect) list.Clear(); list.Add(node); tree.RaiseSelectionChanged(); } }
        public void Add(IEnumerable<TreeListNode> nodes) { foreach (var n in nodes) Add(n); }
        public void Remove(TreeListNode node) { if (list.Remove(node)) tree.RaiseSelectionChanged(); }
        public void Clear() { if (list.Count == 0) return; list.Clear(); tree.RaiseSelectionChanged(); }
        public void Set(TreeListNode node) { list.Clear(); if (node != null) list.Add(node); tree.RaiseSelectionChanged(); }
        internal void SetSilently(TreeListNode node) { list.Clear(); if (node != null) list.Add(node); }
        public bool Contains(TreeListNode node) => list.Contains(node);
        public void SelectAll() => tree.SelectAll();
        public void UnselectAll() => Clear();
        public IEnumerator<TreeListNode> GetEnumerator() => list.ToList().GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
    static class DataColumnAlias2 { }
    class DataColumnAlias { public int Index; public object Value; public static IEnumerable<DataColumnAlias> Of(System.Data.DataRow row) { for (int i = 0; i < row.ItemArray.Length; i++) yield return new DataColumnAlias { Index = i, Value = row.ItemArray[i] }; } }
}

namespace DevExpress.XtraTreeList.Menu
{
    /// <summary>A tree list context menu; the tree shows it after PopupMenuShowing.</summary>
    public class TreeListMenu : DevExpress.Utils.Menu.DXPopupMenu
    {
        public TreeListMenu(TreeList tree) { TreeList = tree; }
        public TreeList TreeList { get; }
    }
    public class TreeListNodeMenu : TreeListMenu { public TreeListNodeMenu(TreeList tree) : base(tree) { } public Nodes.TreeListNode Node { get; set; } }
    public class TreeListColumnMenu : TreeListMenu { public TreeListColumnMenu(TreeList tree) : base(tree) { } public Columns.TreeListColumn Column { get; set; } }
    public class TreeListMenu2 { }
    public enum TreeListMenuItemId { }
}

namespace DevExpress.XtraTreeList.ViewInfo
{
    public class CellInfo
    {
        public Rectangle Bounds { get; set; } public Nodes.TreeListNode Node { get; set; } public Columns.TreeListColumn Column { get; set; }
        /// <summary>Where the cell's text goes: the bounds less the padding given to SetBounds.</summary>
        public Rectangle TextBounds { get; set; }
        public void SetBounds(Rectangle bounds, Padding padding) { Bounds = bounds; TextBounds = new Rectangle(bounds.X + padding.Left, bounds.Y + padding.Top, Math.Max(0, bounds.Width - padding.Horizontal), Math.Max(0, bounds.Height - padding.Vertical)); }
        public void CalcViewInfo(DevExpress.Utils.Drawing.GraphicsCache cache) { if (TextBounds.IsEmpty) TextBounds = Bounds; }
    }
    /// <summary>The row indicator cell: its bounds and image (0 draws the focus arrow, -1 none).</summary>
    public class IndicatorObjectInfoArgs
    {
        public IndicatorObjectInfoArgs(DevExpress.Utils.Drawing.GraphicsCache cache, Rectangle bounds) { Cache = cache; Bounds = bounds; }
        public DevExpress.Utils.Drawing.GraphicsCache Cache { get; }
        public Rectangle Bounds { get; }
        public int ImageIndex { get; set; } = -1;
        public bool IsRowIndicator { get; set; } = true;
    }
    public class IndicatorObjectPainter
    {
        public void DrawObject(IndicatorObjectInfoArgs info)
        {
            var g = info.Cache.Graphics;
            g.FillRectangle(SystemBrushes.Control, info.Bounds);
            g.DrawLine(SystemPens.ControlDark, info.Bounds.Right - 1, info.Bounds.Top, info.Bounds.Right - 1, info.Bounds.Bottom);
            if (info.ImageIndex >= 0) TextRenderer.DrawText(g, "▸", SystemFonts.DefaultFont, info.Bounds, SystemColors.ControlText, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }
    /// <summary>The cells laid out at the last paint, by node.</summary>
    public class RowsInfoCollection
    {
        readonly Dictionary<Nodes.TreeListNode, RowInfo> rows = new();
        public RowInfo this[Nodes.TreeListNode node] => rows.TryGetValue(node, out var r) ? r : null;
        public int Count => rows.Count;
        internal void Clear() => rows.Clear();
        internal void Add(Nodes.TreeListNode node, CellInfo cell) { if (!rows.TryGetValue(node, out var r)) rows[node] = r = new RowInfo { Node = node }; r.Cells.Add(cell); }
    }
    public class EditorViewInfo2 { }
    public class IndicatorObjectInfoArgs2 { }
    public class RowInfo { public Nodes.TreeListNode Node { get; set; } public Rectangle Bounds { get; set; } public List<CellInfo> Cells { get; } = new(); public Rectangle CheckBounds { get; set; } }
    public class TreeListViewInfo
    {
        readonly TreeList tree;
        public TreeListViewInfo(TreeList tree) { this.tree = tree; }
        public TreeList TreeList => tree;
        public RowsInfoCollection RowsInfo { get; } = new RowsInfoCollection();
        /// <summary>How many rows fit in the client area.</summary>
        public int VisibleRowCount => Math.Max(0, Math.Min(tree.VisibleNodesCount - tree.TopVisibleNodeIndex, (tree.ClientSize.Height - tree.HeaderHeight + tree.RowH - 1) / Math.Max(1, tree.RowH)));
        Rectangle defaultCheck;
        internal void CalcCheckBoxBoundsCore(RowInfo rInfo, Rectangle indentBounds, Rectangle checkBounds) { defaultCheck = checkBounds; CalcCheckBoxBounds(rInfo, indentBounds); }
        /// <summary>Places the node's check box; an empty CheckBounds hides it.</summary>
        protected virtual void CalcCheckBoxBounds(RowInfo rInfo, Rectangle indentBounds) => rInfo.CheckBounds = defaultCheck;
        public Rectangle ViewRects2 => tree.ClientRectangle;
        public RowInfo GetRowInfoByPoint(Point p) { var hi = tree.CalcHitInfo(p); return hi.Node == null ? null : new RowInfo { Node = hi.Node }; }
        public int RowHeight => tree.RowH;
        public CellInfo GetCellInfo(Nodes.TreeListNode node, Columns.TreeListColumn column) => new CellInfo { Node = node, Column = column, Bounds = tree.GetCellBounds(node, column) };
    }
}

namespace DevExpress.XtraTreeList.StyleFormatConditions
{
    public class TreeListFormatRule { public Columns.TreeListColumn Column { get; set; } public Columns.TreeListColumn ColumnApplyTo { get; set; } public bool ApplyToRow { get; set; } public object Rule { get; set; } public string Name { get; set; } public bool Enabled { get; set; } = true; }
    public class TreeListFormatRuleCollection : Collection<TreeListFormatRule> { public TreeListFormatRule Add(Columns.TreeListColumn column, object rule) { var r = new TreeListFormatRule { Column = column, Rule = rule }; Add(r); return r; } }
}

namespace DevExpress.XtraTreeList.Localization { }
