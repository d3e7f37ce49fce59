namespace WelriTia.UI.Dialogs
{
    /// <summary>The Help menu's About window (the main form keeps one instance).</summary>
    internal class AboutForm : DevExpress.XtraEditors.XtraForm { }
}
