// Stands in for DevExpress (DevExpress.Utils.FlyoutPanel): a panel that stays hidden until shown over
// its owner control, placed by its anchor (or beside the owner's bottom edge as a beak panel).
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils.Win;
using DevExpress.XtraEditors;

namespace DevExpress.Utils
{
    public class FlyoutPanelOptions
    {
        public PopupToolWindowAnchor AnchorType { get; set; } = PopupToolWindowAnchor.TopCenter;
        /// <summary>
        /// Kept only: nothing in this stub hides the panel on an outer click or when the owner
        /// hides, unlike DevExpress, which closes the flyout in those cases.
        /// </summary>
        public bool CloseOnHidingOwner { get; set; } = true;
        public bool CloseOnOuterClick { get; set; }
    }
    public class FlyoutPanelBeakPanelOptions
    {
        public BeakPanelBeakLocation BeakLocation { get; set; }
        public bool CloseOnOuterClick { get; set; } = true;
    }
    public class FlyoutPanelButtonOptions { public int ButtonPanelHeight { get; set; } = 30; }

    public class FlyoutPanel : PanelControl
    {
        public FlyoutPanel() { Visible = false; }
        /// <summary>
        /// Stored but unused: the panel appears and disappears at once, unlike DevExpress, which
        /// animates it.
        /// </summary>
        public int AnimationRate { get; set; }
        public FlyoutPanelOptions Options { get; } = new FlyoutPanelOptions();
        public FlyoutPanelBeakPanelOptions OptionsBeakPanel { get; } = new FlyoutPanelBeakPanelOptions();
        public FlyoutPanelButtonOptions OptionsButtonPanel { get; } = new FlyoutPanelButtonOptions();
        public Control OwnerControl { get; set; }
        public bool IsPopupOpen => Visible;

        public bool ShowPopup() => Show(Options.AnchorType);
        public bool ShowBeakForm() => Show(OptionsBeakPanel.BeakLocation is BeakPanelBeakLocation.BottomLeft or BeakPanelBeakLocation.Bottom or BeakPanelBeakLocation.BottomRight
            ? PopupToolWindowAnchor.BottomRight : PopupToolWindowAnchor.TopRight);
        public bool HidePopup() { Visible = false; return true; }
        public bool HideBeakForm() => HidePopup();

        bool Show(PopupToolWindowAnchor anchor)
        {
            var owner = OwnerControl ?? Parent;
            if (owner == null) return false;
            if (Parent == null) owner.Controls.Add(this);
            var size = AutoSize ? GetPreferredSize(Size.Empty) : Size;
            var area = owner.ClientRectangle;
            int x = anchor switch
            {
                PopupToolWindowAnchor.TopLeft or PopupToolWindowAnchor.Left or PopupToolWindowAnchor.BottomLeft => 0,
                PopupToolWindowAnchor.TopRight or PopupToolWindowAnchor.Right or PopupToolWindowAnchor.BottomRight => area.Width - size.Width,
                _ => (area.Width - size.Width) / 2,
            };
            int y = anchor switch
            {
                PopupToolWindowAnchor.TopLeft or PopupToolWindowAnchor.Top or PopupToolWindowAnchor.TopCenter or PopupToolWindowAnchor.TopRight => 0,
                PopupToolWindowAnchor.BottomLeft or PopupToolWindowAnchor.Bottom or PopupToolWindowAnchor.BottomCenter or PopupToolWindowAnchor.BottomRight => area.Height - size.Height,
                _ => (area.Height - size.Height) / 2,
            };
            if (Parent == owner) Location = new Point(System.Math.Max(0, x), System.Math.Max(0, y));
            Visible = true;
            BringToFront();
            return true;
        }
    }
}
