namespace WelriTia.UI.Controls
{
    /// <summary>
    /// The strip under the main form's toolbars that shows a one-line message; hidden until it has one.
    /// </summary>
    internal class MessageBar : DevExpress.XtraEditors.PanelControl
    {
    }
}
