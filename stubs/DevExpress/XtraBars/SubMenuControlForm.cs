// Stands in for DevExpress (DevExpress.XtraBars.Forms.SubMenuControlForm): the form an open bar menu
// shows in. The stand-in's menus open as ContextMenuStrips, which are no forms, so none is ever open.
using System.Windows.Forms;

namespace DevExpress.XtraBars.Forms
{
    public class SubMenuControlForm : Form
    {
        internal SubMenuControlForm() { }
    }
}
