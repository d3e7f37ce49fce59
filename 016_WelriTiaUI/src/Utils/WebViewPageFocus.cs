using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using DevExpress.XtraBars.Forms;
using Microsoft.Web.WebView2.WinForms;
using WelriTia.Utils;
using Windows.Win32;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// Moves keyboard focus into a WebView2 control when the page within it takes focus, but its frame didn't.
    ///
    /// WebView2 hosts the browser out-of-process and doesn't reliably forward its in-page focus to the host.
    /// The Monaco editor reports an in-page focus while its content area has focus, but neither the host
    /// control nor its internal renderer gets focus, so Ctrl+C/Ctrl+V keep going to the editor's native
    /// <c>ScintillaControl</c> and paste into the wrong document.
    ///
    /// The WebView2 renderer only receives keyboard input once it has Win32 focus, so detect the in-page focus
    /// and focus the control. This mirrors mouse behavior, where a click inside the control gives it focus.
    /// </summary>
    internal static class WebViewPageFocus
    {
        /// <summary>
        /// Called once for each browser control. Each call adds its own idle handler, which stays
        /// until that control is disposed.
        /// </summary>
        public static void Attach(WebView2 webView)
        {
            // Win32.SetFocus only actually moves focus while the control's app has Win32 focus, so poll
            // until it can (for example when the control is opened with another application in front)
            // instead of depending on a one-shot check that may run while another app still has focus.
            Application.Idle += OnIdle;
            webView.Disposed += Detach; // And don't keep the control alive, or leave its host polling, once it's gone.

            void Detach(object _, System.EventArgs _2) => Application.Idle -= OnIdle;
            void OnIdle(object _, System.EventArgs _2)
            {
                if (Activate(webView))
                {
                    // Runs only when focus actually moved, so idle polling does not refresh the
                    // edit commands on every pass.
                    Program.DI<IUILinker>().InvalidateEdit();
                }
            }
        }

        public static bool Activate(WebView2 webView)
        {
            // Idle can still fire before the handle exists or after disposal. Reading Handle on
            // such a control would create or touch a window that is no longer valid.
            if (webView.IsDisposed || !webView.IsHandleCreated)
            {
                return false;
            }

            var hwnd = (Windows.Win32.Foundation.HWND)webView.Handle;
            var focus = PInvoke.GetFocus();

            // Focus must already have reached a window in this control.
            if (focus.IsNull || focus == hwnd || !PInvoke.IsChild(hwnd, focus))
            {
                return false;
            }

            // Don't take focus while one of the sibling rows/browsers (rendered over this control)
            // is the one in focus, or while a menu from those other rows is open.
            if (IsActiveControl(webView) || MenuOpen())
            {
                return false;
            }

            // Where the control can't take focus yet, later polls retry once it can.
            if (!webView.CanFocus)
            {
                return false;
            }

            webView.Focus();
            return true;
        }

        /// <summary>
        /// True when this control is, or contains, the active control of its form, so focus has already
        /// been where it should be and re-focusing would be both unnecessary and unwelcome.
        /// </summary>
        private static bool IsActiveControl(Control control)
        {
            Control active = control.FindForm();
            // Follows nested containers down to the innermost active control. For example, form,
            // then split panel, then this browser.
            while (active is ContainerControl container && container.ActiveControl is not null)
            {
                active = container.ActiveControl;
            }

            return ReferenceEquals(active, control);
        }

        /// <summary>True when a menu is showing, whatever it belongs to, so moving focus away from it wouldn't leave it.</summary>
        private static bool MenuOpen() => CollectionSnapshot.CopyOfType<SubMenuControlForm>(Application.OpenForms).Any(f => f.Visible);
    }
}
