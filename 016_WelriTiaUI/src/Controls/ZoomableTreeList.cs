using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using System.Windows.Forms;

namespace WelriTia.UI.DxExtensions
{
    public class TreeListZoomable : DevExpress.XtraTreeList.TreeList
    {
        /// <summary>
        /// Unlike the grid view, this defaults to false, so columns keep their widths unless it is
        /// set.
        /// </summary>
        public bool AdjustColumnWidthsOnZoom { get; set; }

        /// <summary>Space around the text of a cell (-1 sides keep the default).</summary>
        public Padding CellTextPadding { get; set; } = new Padding(-1);

        private int zoomFactor;

        /// <summary>The font size steps the user zoomed by (Ctrl+wheel); ZoomFactorChanged follows each change.</summary>
        public int ZoomFactor => zoomFactor;
        public event System.EventHandler ZoomFactorChanged;

        /// <summary>Whether children are loaded as their parent expands (this tree holds all of its nodes: off).</summary>
        public bool EnableDynamicLoading { get; set; }

        /// <summary>Whether a wheel turn the tree can't scroll any further scrolls its parent (kept only: the tree scrolls itself).</summary>
        public bool SendScrollToParent { get; set; }

        /// <summary>Whether Left and Right collapse and expand the focused node.</summary>
        public bool UseArrowsForExpandCollapse { get; set; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (UseArrowsForExpandCollapse && FocusedNode is { HasChildren: true } node && e.KeyCode is Keys.Left or Keys.Right)
            {
                node.Expanded = e.KeyCode == Keys.Right;
                e.Handled = true;
            }
            base.OnKeyDown(e);
        }

        protected override void OnMouseWheelCore(MouseEventArgs e)
        {
            if (Control.ModifierKeys == Keys.Control)
            {
                ((HandledMouseEventArgs)e).Handled = true;
                
                var origSize = Appearance.Row.Font.Size;
                // Each Ctrl+wheel turn changes the font delta by one step, never below -3; there
                // is no upper limit.
                zoomFactor += e.Delta > 0 ? 1 : -1;
                if (zoomFactor < -3)
                {
                    zoomFactor = -3;
                    return;
                }

                BeginUpdate();
                Appearance.Row.FontSizeDelta = zoomFactor;
                Appearance.HeaderPanel.FontSizeDelta = zoomFactor;
                var newSize = Appearance.Row.Font.Size;

                if (AdjustColumnWidthsOnZoom)
                {
                    foreach (TreeListColumn col in Columns)
                        col.Width = (int)(col.Width * newSize / origSize);
                }
                EndUpdate();
                ZoomFactorChanged?.Invoke(this, System.EventArgs.Empty);
            }
            else
                base.OnMouseWheelCore(e);
        }
    }
}
