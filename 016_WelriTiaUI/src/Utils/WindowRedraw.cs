using System.Windows.Forms;
using Windows.Win32;
using Windows.Win32.Foundation;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// Temporarily stops Windows from repainting a control's window. While suspended the window is not
    /// marked dirty, so nothing is painted and pending paint messages are dropped; resuming repaints
    /// the control in one go.
    /// </summary>
    internal static class WindowRedraw
    {
        public static void Suspend(Control control) => SetRedraw(control, redraw: false);
        public static void Resume(Control control) => SetRedraw(control, redraw: true);

        private static void SetRedraw(Control control, bool redraw)
        {
            // The control may not have a window yet; the handle is created lazily.
            if (control.IsHandleCreated)
            {
                // Only affects the window of this handle. A control whose handle is created later
                // starts out redrawing normally.
                PInvoke.SendMessage((HWND)control.Handle, PInvoke.WM_SETREDRAW, (WPARAM)(nuint)(redraw ? 1 : 0), (LPARAM)(nint)0);
                if (redraw)
                {
                    // Refresh is needed because redraw-suspended paints were dropped rather than
                    // queued, so nothing repaints by itself once redraw is turned back on.
                    control.Refresh();
                }
            }
        }
    }
}
