/*
 * An image list box whose Selectable style is switched off, so it does not take input focus.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace WelriTia.UI.Views.Editors
{
    public class ImageListBoxControlExtended : ImageListBoxControl
    {
        public ImageListBoxControlExtended()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
