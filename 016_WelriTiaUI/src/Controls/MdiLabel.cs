using DevExpress.XtraEditors;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// A label that shows the HTML-like tags of its text (bold, color, links: see HtmlStringHelper).
    /// </summary>
    internal class MdiLabel : LabelControl
    {
        public MdiLabel()
        {
            AllowHtmlString = true;
        }
    }
}
