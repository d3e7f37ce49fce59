// Stands in for DevExpress (GridControl.PaintEx): the grid's paint event with the suite's graphics cache.
using System.Windows.Forms;
using DevExpress.Utils.Drawing;

namespace DevExpress.XtraGrid
{
    public class PaintExEventArgs : PaintEventArgs
    {
        public PaintExEventArgs(PaintEventArgs e) : base(e.Graphics, e.ClipRectangle) { Cache = new GraphicsCache(e); }
        public GraphicsCache Cache { get; }
    }
    public delegate void PaintExEventHandler(object sender, PaintExEventArgs e);

    public partial class GridControl
    {
        public event PaintExEventHandler PaintEx;
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintEx?.Invoke(this, new PaintExEventArgs(e));
        }
    }
}
