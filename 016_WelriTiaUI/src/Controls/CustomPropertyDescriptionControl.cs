/*
 * A description panel for a vertical property grid that hides itself when the focused row is null
 * or has no property descriptor, and shows itself otherwise. It also swaps in a view-info class
 * that adjusts the layout: a DPI-scaled offset, the caption pinned to the top edge, and the
 * description stretched two pixels upward.
 */
using System.ComponentModel;
using DevExpress.Utils.Drawing;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.ViewInfo;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Custom <see cref="PropertyDescriptionControl"/> that is hidden when no property descriptor is available for the focused row.
    /// </summary>
    public class CustomPropertyDescriptionControl : PropertyDescriptionControl
    {
        protected PropertyDescriptor CurrentDescriptor { get; private set; }

        /// <summary>
        /// The base handler runs first. If PropertyGrid is null while the row is not, both Visible
        /// and CurrentDescriptor keep their values from the previous row.
        /// </summary>
        protected override void OnPropertyGridFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            base.OnPropertyGridFocusedRowChanged(sender, e);
            if (e.Row == null)
            {
                Visible = false;
                return;
            }
            if (PropertyGrid != null)
            {
                CurrentDescriptor = PropertyGrid.GetPropertyDescriptor(e.Row);
                if (CurrentDescriptor == null)
                {
                    Visible = false;
                    return;
                }
                Visible = true;
            }
        }

        protected override DevExpress.XtraVerticalGrid.ViewInfo.PropertyDescriptionViewInfo CreateViewInfo()
        {
            return new CustomPropertyDescriptionViewInfo(this);
        }
    }

    internal class CustomPropertyDescriptionViewInfo : PropertyDescriptionViewInfo
    {
        /// <summary>
        /// Two pixels, scaled horizontally for the current DPI.
        /// </summary>
        public override int Offset => ScaleDPI.ScaleHorizontal(2, false);


        public CustomPropertyDescriptionViewInfo(PropertyDescriptionControl owner) : base(owner) { }

        protected override void CalcCaptionBounds(GraphicsCache cache, DevExpress.XtraVerticalGrid.Rows.EditorRow row)
        {
            base.CalcCaptionBounds(cache, row);
            // The caption keeps its X, width and height from the base layout, but Y is forced to
            // 0.
            CaptionBounds = new System.Drawing.Rectangle(CaptionBounds.X, 0, CaptionBounds.Width, CaptionBounds.Height);
        }

        protected override void CalcDescriptionBounds(GraphicsCache cache, DevExpress.XtraVerticalGrid.Rows.EditorRow row)
        {
            base.CalcDescriptionBounds(cache, row);
            // Grows the description upward while its bottom edge stays put. For example, Y 20 with
            // height 40 becomes Y 18 with height 42, and the bottom stays at 60.
            DescriptionBounds = new System.Drawing.Rectangle(DescriptionBounds.X, DescriptionBounds.Y - 2, DescriptionBounds.Width, DescriptionBounds.Height + 2);
        }
    }
}
