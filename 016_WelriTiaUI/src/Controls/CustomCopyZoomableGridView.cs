/*
 * Adds three things to a DevExpress grid view: Ctrl+wheel zooming of the row and header fonts, a
 * cancellable hook that runs before a clipboard copy, and an optional message drawn on the
 * empty-view foreground. The wheel handler keeps a running zoom step and, if enabled, scales the
 * column widths by how much the font grew.
 */
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelriTia.UI.Controls
{
    public class CustomCopyZoomableGridView : GridView
    {
        public event EventHandler<CancelEventArgs> CustomCopyToClipboard;
        public bool AdjustColumnWidthsOnZoom { get; set; } = true;
        /// <summary>
        /// Net count of Ctrl+wheel steps, applied as a font size delta; it is never left below -3.
        /// </summary>
        private int zoomFactor;

        public CustomCopyZoomableGridView() : base()
        {
            MouseWheel += CustomCopyGridView_MouseWheel;
        }

        private void CustomCopyGridView_MouseWheel(object sender, MouseEventArgs e)
        {
            // Only Ctrl on its own counts; a plain wheel or Ctrl+Shift is ignored by this handler.
            if (Control.ModifierKeys == Keys.Control)
            {
                ((HandledMouseEventArgs)e).Handled = true;
                
                var origSize = Appearance.Row.Font.Size;
                zoomFactor += e.Delta > 0 ? 1 : -1;
                // A step past -3 is undone, and the handler exits before any font or width change.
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
                    foreach (GridColumn col in Columns)
                        col.Width = (int)(col.Width * newSize / origSize);
                }
                EndUpdate();
            }
        }

        private bool suspendCustomCopy;
        public override void CopyToClipboard()
        {
            // The flag sends a copy started from inside a CustomCopyToClipboard handler straight
            // to the base copy, without raising the event again.
            if(!suspendCustomCopy)
            {
                var args = new CancelEventArgs(false);
                suspendCustomCopy = true;
                CustomCopyToClipboard?.Invoke(this, args);
                suspendCustomCopy = false;

                // If a handler sets Cancel, the default copy does not run.
                if (args.Cancel) return;
            }

            base.CopyToClipboard();
        }

        public string EmptyMessage { get; set; }

        protected override void RaiseCustomDrawEmptyForeground(CustomDrawEventArgs e)
        {
            base.RaiseCustomDrawEmptyForeground(e);
            if (!string.IsNullOrEmpty(EmptyMessage))
            {
                // The message is drawn after the base painting, within the empty-area bounds,
                // using a default StringFormat.
                e.Appearance.DrawString(e.Cache, EmptyMessage, e.Bounds, new StringFormatInfo(new StringFormat()));
            }
        }
    }
}
