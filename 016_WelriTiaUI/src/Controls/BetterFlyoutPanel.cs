using DevExpress.Utils;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The flyout panel the views show their notices on (loading, error, copied): a flyout that is
    /// hidden again when its owner is hidden, unless its options say otherwise.
    /// </summary>
    public class BetterFlyoutPanel : FlyoutPanel
    {
        protected override void OnParentVisibleChanged(EventArgs e)
        {
            base.OnParentVisibleChanged(e);
            if (Options.CloseOnHidingOwner && Parent is { Visible: false }) HidePopup();
        }
    }
}
