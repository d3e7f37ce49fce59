/*
 * A label control whose Selectable style is switched off, so it does not take input focus.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace WelriTia.UI.Views.Editors
{
    public class LabelControlExtended : LabelControl
    {
        public LabelControlExtended()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
