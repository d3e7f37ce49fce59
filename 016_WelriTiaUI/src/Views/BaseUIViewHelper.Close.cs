using System.Windows.Forms;
using DevExpress.XtraBars.Docking2010;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views;

internal static class BaseUIViewCloseHelper
{
    /// <summary>
    /// Closes a view: its document when it is one (through the document manager, as the user closes
    /// it), else it is unregistered and taken off its parent.
    /// </summary>
    public static void CloseView(this BaseUIView view)
    {
        for (Control control = view; control != null; control = control.Parent)
        {
            if (control is IDocumentsHostWindow host && host.DocumentManager.GetDocument(view) is { } document)
            {
                host.DocumentManager.View.Controller.Close(document);
                return;
            }
        }
        Program.DI<IViewService>().UnregisterView(view);
        view.Parent?.Controls.Remove(view);
    }
}
