/*
 * Shows a debug session's call tree in a read-only DevExpress tree list whose nodes are
 * CallTreeNode records. The tree binds to a one-element list holding the root, and children come
 * from each record's Children field. Draw and style handlers add annotation badges, mark inactive
 * nodes, put a marker on the current node and choose an icon per node type. DebugContextChanged
 * rebinds on reset, focuses and expands to the session's current node on a position change, and
 * repaints on a status change. Double-clicking a row makes its record the session's current node.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SydeLor;
using WelriTia.UI.Resources;
using Dax.Debugger;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.ViewInfo;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Views {
    public class DebugCallTreeView : BaseDebugView, IToolView {
        private IContainer components;
        ToolViewType IToolView.Type => ToolViewType.DebugCallTree;
        /// <summary>
        /// The row-context and context-transition badges share one green, so they differ only by
        /// their label text.
        /// </summary>
        private static readonly Color rowContextTagColor = Utils.ColorExtensions.FromHtml("#42B273");
        private static readonly Color iteratorTagColor = Utils.ColorExtensions.FromHtml("#B24281");
        private static readonly Color contextTransitionTagColor = Utils.ColorExtensions.FromHtml("#42B273");
        private static readonly Font tagFont = FontProvider.Singleton.GetScaledUIFont(6.5f, FontStyle.Bold);
        /// <summary>
        /// Starts as the base tag font and is replaced on each zoom change; the draw handler also
        /// scales it for the control's DPI.
        /// </summary>
        private Font actualTagFont = tagFont;

        public DebugCallTreeView() {
            InitializeComponent();
            // In the designer the handlers are not attached and the column setup below is skipped,
            // so only the layout from InitializeComponent applies.
            if (Program.DesignMode) {
                return;
            }

            treeCalls.ShowingEditor += TreeCalls_ShowingEditor;
            treeCalls.GetStateImage += TreeCalls_GetStateImage;
            treeCalls.CustomDrawNodeIndicator += TreeCalls_CustomDrawNodeIndicator;
            treeCalls.DoubleClick += TreeCalls_DoubleClick;
            treeCalls.CustomDrawNodeCell += TreeCalls_CustomDrawNodeCell;
            treeCalls.NodeCellStyle += TreeCalls_NodeCellStyle;
            treeCalls.ZoomFactorChanged += TreeCalls_ZoomFactorChanged;

            colLine.AppearanceCell.TextOptions.HAlignment = HorzAlignment.Near;

            foreach (var column in treeCalls.Columns) {
                column.OptionsColumn.AllowEdit = false;
            }

            // colName shows the hypertext produced by NameWithDetail, so it gets a hypertext label
            // editor and wraps long text with an ellipsis.
            var repColName = new RepositoryItemHypertextLabel();
            colName.AppearanceCell.TextOptions.WordWrap = WordWrap.Wrap;
            colName.AppearanceCell.TextOptions.Trimming = Trimming.EllipsisCharacter;
            treeCalls.RepositoryItems.Add(repColName);
            colName.ColumnEdit = repColName;

            treeCalls.CustomUnboundColumnData += TreeCalls_CustomUnboundColumnData;
        }

        private void TreeCalls_CustomUnboundColumnData(object sender, TreeListCustomColumnDataEventArgs e) {
            if (e.Column == colName && e.IsGetData) {
                var node = treeCalls.GetDataRecordByNode(e.Node) as CallTreeNode;
                if (node != null) {
                    e.Value = DebugUIHelper.NameWithDetail(node.Name, node.Detail);
                }
            }
        }

        private void TreeCalls_ZoomFactorChanged(object sender, EventArgs e) {
            // Adds 0.7 points per zoom unit to the base size, so a zoom factor of 2 adds 1.4
            // points. The font family comes from the control's own Font, not from tagFont.
            actualTagFont = new Font(Font.FontFamily, tagFont.Size + treeCalls.ZoomFactor * 0.7f, FontStyle.Bold);
        }

        private void TreeCalls_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e) {
            if (DebugSession == null) {
                return;
            }

            // Inactive nodes get a silver, struck-out name. Refreshing on a CallTreeStatus change
            // reapplies this style.
            if (e.Column == colName && (treeCalls.GetDataRecordByNode(e.Node) as CallTreeNode).IsInactive) {
                e.Appearance.ForeColor = Color.Silver;
                e.Appearance.FontStyleDelta = FontStyle.Strikeout;
            }
        }

        private void TreeCalls_CustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e) {
            if (DebugSession == null) {
                return;
            }

            if (e.Column == colName) {
                var node = treeCalls.GetDataRecordByNode(e.Node) as CallTreeNode;
                if (node.Annotation != AnnotationType.None) {
                    var text = node.Annotation == AnnotationType.RowContext ? Strings.TagRowContext
                            : node.Annotation == AnnotationType.Iterator ? Strings.TagIterator
                            : Strings.TagContextTransition;

                    // Inactive nodes get a silver badge whatever their annotation, which matches
                    // the silver name text.
                    var color = node.IsInactive ? Color.Silver : node.Annotation == AnnotationType.RowContext ? rowContextTagColor
                            : node.Annotation == AnnotationType.Iterator ? iteratorTagColor
                            : contextTransitionTagColor;

                    var font = XPaint.ScaleFont(actualTagFont, DeviceDpi);

                    // Calculate the size of the text
                    var textSize = e.Cache.CalcTextSize(text, font);
                    var textWidth = (int)textSize.Width;
                    var textHeight = (int)textSize.Height;

                    // Calculate vertical center and adjust rectangle
                    var verticalCenter = e.Bounds.Y + (e.Bounds.Height - textHeight) / 2;
                    // The badge starts 2 px into the cell and is 8 px wider than its label.
                    // Because the label is drawn at X+6, it has 4 px of padding on each side.
                    var rectangle = new Rectangle(e.Bounds.X + 2, verticalCenter, textWidth + 8, textHeight);
                    // Clips to the cell, so a badge wider than a narrow column does not paint over
                    // the next cell.
                    var clipState = e.Cache.SaveAndSetClip(e.Bounds);

                    // Draw the rounded rectangle
                    e.Cache.FillRoundedRectangle(color, rectangle, new CornerRadius(3 + treeCalls.ZoomFactor));

                    // Draw the text with adjusted position
                    e.Cache.DrawString(text, font, Brushes.White, e.Bounds.X + 6, verticalCenter);

                    // Adjust the text bounds
                    var textOffset = textWidth + 10;
                    var cellInfo = e.Node.TreeList.ViewInfo.RowsInfo[e.Node].Cells.Find(c => c.Column == colName);
                    // Pads the cell's view info on the left and recalculates it, so the default
                    // drawing below puts the name after the badge instead of under it.
                    cellInfo.SetBounds(e.Info.Bounds, new Padding(textOffset, 0, 0, 0));
                    cellInfo.CalcViewInfo(e.Cache);
                    e.Cache.ClipInfo.RestoreClip(clipState);

                    // After the default drawing has painted the padded name, Handled stops the
                    // tree from drawing the cell a second time.
                    e.DefaultDraw();
                    e.Handled = true;
                }
            }
        }

        private void TreeCalls_DoubleClick(object sender, EventArgs e) {
            if (DebugSession == null) {
                return;
            }

            var me = e as DXMouseEventArgs;
            var info = treeCalls.CalcHitInfo(me.Location);
            if (info.Node != null && info.InRowCell) {
                var item = (CallTreeNode)treeCalls.GetDataRecordByNode(info.Node);
                // A double-click on a row that is already current does nothing and leaves the
                // event unhandled.
                if (item != DebugSession.CallTree.Current) {
                    DebugSession.CallTree.Current = item;
                    me.Handled = true;
                }
            }
        }

        protected override void InitView() {
            base.InitView();

            // The shared image list scales with this control's DPI and also supplies the state
            // images chosen in TreeCalls_GetStateImage.
            sharedResources1.DpiControl = this;
            treeCalls.StateImageList = sharedResources1;
        }

        private void TreeCalls_CustomDrawNodeIndicator(object sender, CustomDrawNodeIndicatorEventArgs e) {
            if (DebugSession == null) {
                return;
            }

            if (e.Info.IsRowIndicator) {
                if (DebugSession.CallTree.Current == treeCalls.GetDataRecordByNode(e.Node)) {
                    // Image 0 marks the session's current node in the row indicator, and -1 leaves
                    // every other row's indicator blank.
                    e.Info.ImageIndex = 0;
                }
                else {
                    e.Info.ImageIndex = -1;
                }

                e.Painter.DrawObject(e.Info);
                e.Handled = true;
            }
        }

        private void TreeCalls_GetStateImage(object sender, GetStateImageEventArgs e) {
            var node = (CallTreeNode)treeCalls.GetDataRecordByNode(e.Node);
            if (node == null) {
                return;
            }

            // Each index selects an image in sharedResources1. Node types not listed here get the
            // same icon as Variable (78).
            switch (node.Type) {
                case CallTreeNodeType.UserDefinedFunction:
                    e.NodeImageIndex = 9;
                    break;

                case CallTreeNodeType.Measure:
                    e.NodeImageIndex = 28;
                    break;

                case CallTreeNodeType.Table:
                    e.NodeImageIndex = 34;
                    break;

                case CallTreeNodeType.Column:
                    e.NodeImageIndex = 6;
                    break;

                case CallTreeNodeType.Variable:
                    e.NodeImageIndex = 78;
                    break;

                case CallTreeNodeType.Function:
                    e.NodeImageIndex = 131;
                    break;

                case CallTreeNodeType.Arithmetic:
                    e.NodeImageIndex = 79;
                    break;

                default:
                    e.NodeImageIndex = 78;
                    break;
            }
        }

        private void TreeCalls_ShowingEditor(object sender, CancelEventArgs e) {
            // Cancels every editor, so cells stay display-only even though colName has an editor
            // assigned.
            e.Cancel = true;
        }

        internal override void DebugActiveChanged(bool isActive) {
            // An inactive session disables the tree and unbinds it, so stale nodes are not left on
            // screen.
            treeCalls.Enabled = isActive;
            if (!isActive) {
                treeCalls.DataSource = null;
            }
        }

        /// <summary>
        /// Finds the on-screen node for a record by walking GetPath in order, matching each entry
        /// against one tree level at a time, starting from the top-level nodes. It returns null if
        /// an entry is not found at its level. If a matched node has no child nodes, it stops there
        /// and returns that node, even when the path goes deeper.
        /// </summary>
        private TreeListNode FindTreeListNode(CallTreeNode item) {
            var parentCollection = item.GetPath();

            var nodes = treeCalls.Nodes;
            TreeListNode targetNode = null;

            foreach (var breadcrumb in parentCollection) {
                targetNode = nodes.FirstOrDefault(n => treeCalls.GetDataRecordByNode(n) == breadcrumb);
                if (targetNode == null)
                    break;
                if (targetNode.Nodes == null)
                    break;
                if (targetNode.Nodes.Count == 0)
                    break;

                nodes = targetNode.Nodes;
            }

            return targetNode;
        }

        internal override void DebugContextChanged(DebugContextChangedEventArgs e) {
            if (e.Type.HasFlag(DebugContextChangeType.Reset)) {
                // Clearing the data source first makes the tree rebind fully, even when the new
                // list holds the same root.
                treeCalls.DataSource = null;
                treeCalls.DataSource = DebugSession != null ? new System.Collections.Generic.List<CallTreeNode> {
                    DebugSession.CallTree.Root
                } : null;

                // Writes the total number of tree nodes to the console.
                Console.WriteLine(treeCalls.NodesIterator.All.Count());

                treeCalls.ExpandToLevel(1);

                // When the current node is not the root, a CallTreePosition event is raised
                // through a recursive call, so the position block below focuses the current node.
                if (DebugSession != null && DebugSession.CallTree.Root != DebugSession.CallTree.Current) {
                    // Fake a new contextchangedevent for the CallStackChanged
                    DebugContextChanged(new DebugContextChangedEventArgs(DebugContextChangeType.CallTreePosition));
                }
            }

            // sets focus to the current item
            if (e.Type.HasFlag(DebugContextChangeType.CallTreePosition)) {
                // Collects the found node and all its ancestors, then expands them from the top
                // down, leaving the target itself collapsed, so the focused node is reachable and
                // scrolled into view.
                var node = FindTreeListNode(DebugSession.CallTree.Current);
                var nodes = new System.Collections.Generic.List<TreeListNode>();
                for (TreeListNode parent = node; parent != null; parent = parent.ParentNode) {
                    nodes.Add(parent);
                }
                for (var i = nodes.Count - 1; i >= 0; i--) {
                    var n = nodes[i];
                    if (n != node) {
                        n.Expand(false);
                    }
                }
                treeCalls.SetFocusedNode(node);
                treeCalls.MakeNodeVisible(node);
            }

            if (e.Type.HasFlag(DebugContextChangeType.CallTreeStatus)) {
                // A status change leaves the structure as it is, so a repaint is enough to reapply
                // the inactive styling, badges and current-node marker.
                treeCalls.Refresh();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            treeCalls = new TreeListZoomable();
            colName = new TreeListColumn();
            colLine = new TreeListColumn();
            sharedResources1 = new SharedResources(components);
            ((ISupportInitialize)treeCalls).BeginInit();
            SuspendLayout();
            // 
            // treeCalls
            // 
            treeCalls.AdjustColumnWidthsOnZoom = false;
            treeCalls.CellTextPadding = new Padding(0);
            treeCalls.ChildListFieldName = "Children";
            treeCalls.Columns.AddRange(new TreeListColumn[] { colName, colLine });
            treeCalls.Dock = DockStyle.Fill;
            treeCalls.Location = new System.Drawing.Point(0, 0);
            treeCalls.MinWidth = 17;
            treeCalls.Name = "treeCalls";
            treeCalls.OptionsBehavior.AllowExpandAnimation = DefaultBoolean.False;
            treeCalls.OptionsBehavior.ReadOnly = true;
            treeCalls.OptionsSelection.EnableAppearanceFocusedCell = false;
            treeCalls.OptionsView.ShowFirstLines = false;
            treeCalls.OptionsView.ShowHorzLines = false;
            treeCalls.OptionsView.ShowRoot = false;
            treeCalls.OptionsView.ShowVertLines = false;
            treeCalls.EnableDynamicLoading = false;
            treeCalls.SendScrollToParent = false;
            treeCalls.Size = new System.Drawing.Size(428, 236);
            treeCalls.TabIndex = 0;
            treeCalls.TreeLevelWidth = 15;
            treeCalls.UseArrowsForExpandCollapse = true;
            // 
            // colName
            // 
            colName.Caption = DesignerStrings.DebugCallTreeView_colName_Caption;
            colName.MinWidth = 17;
            colName.Name = "colName";
            colName.Visible = true;
            colName.VisibleIndex = 0;
            colName.Width = 321;
            colName.FieldName = "NameHtml";
            colName.UnboundDataType = typeof(string);
            // 
            // colLine
            // 
            colLine.Caption = DesignerStrings.DebugCallTreeView_colLine_Caption;
            colLine.FieldName = "Line";
            colLine.MinWidth = 17;
            colLine.Name = "colLine";
            colLine.Visible = true;
            colLine.VisibleIndex = 1;
            colLine.Width = 84;
            // 
            // sharedResources1
            // 
            this.sharedResources1.DpiControl = null;
            // 
            // DebugCallTreeView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(treeCalls);
            Name = "DebugCallTreeView";
            Size = new System.Drawing.Size(428, 236);
            ((ISupportInitialize)treeCalls).EndInit();
            ResumeLayout(false);

        }

        #endregion
        /// <summary>
        /// A tree list subclass that raises ZoomFactorChanged, which the handler above uses to
        /// resize the badge font.
        /// </summary>
        private TreeListZoomable treeCalls;
        private TreeListColumn colName;
        private TreeListColumn colLine;
        private SharedResources sharedResources1;
    }
}
