/*
 * Extension methods walk up a control's Parent chain, starting at the control itself, to find the
 * nearest enclosing view, dock panel or DevExpress document, returning null when the chain ends
 * unmatched; GetView maps a dock panel to the view it hosts.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;
using DevExpress.XtraBars.Docking2010.Views;

namespace WelriTia.UI.Views;

internal static class BaseUIViewHelper
{
    public static BaseUIView GetParentView(this Control control)
    {
        while (control != null)
        {
            if (control is BaseUIView res) return res;
            control = control.Parent;
        }
        return null;
    }

    public static BaseDocument GetParentDocument(this Control control)
    {
        var lastControl = control;
        while (control != null)
        {
            // lastControl trails one step behind, so the document is looked up by the host's
            // direct child; if the starting control is itself the host, that control is passed.
            if (control is DevExpress.XtraBars.Docking2010.IDocumentsHostWindow host) return host.DocumentManager.GetDocument(lastControl);
            lastControl = control;
            control = control.Parent;
        }
        return null;
    }

    public static DockPanel GetParentPanel(this Control control)
    {
        while (control != null)
        {
            if (control is DockPanel res) return res;
            control = control.Parent;
        }
        return null;
    }

    public static BaseUIView GetView(this DockPanel panel)
    {
        // Only direct children of the container are searched.
        return panel.ControlContainer?.Controls.OfType<BaseUIView>().FirstOrDefault();
    }
}
