// Stand-in for the Windows.Win32.PInvoke class that CsWin32 generates (SendMessage, GetFocus,
// IsChild, WM_SETREDRAW). On Windows the calls go to user32 as the generated code does; under Mono
// they go through Mono's WinForms message layer (XplatUI), which plays the part of user32 there.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Windows.Win32.Foundation;

namespace Windows.Win32
{
    public static class PInvoke
    {
        public const uint WM_SETREDRAW = 0x000B;

        private static readonly bool OnWindows = Environment.OSVersion.Platform == PlatformID.Win32NT;
        private static readonly Type XplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");

        public static LRESULT SendMessage(HWND hWnd, uint Msg, WPARAM wParam, LPARAM lParam)
        {
            if (OnWindows)
                return new LRESULT(NativeMethods.SendMessageW(hWnd, Msg, (IntPtr)(long)(ulong)wParam.Value, lParam.Value));

            var send = XplatUI?.GetMethod("SendMessage", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null,
                new[] { typeof(IntPtr), typeof(Control).Assembly.GetType("System.Windows.Forms.Msg"), typeof(IntPtr), typeof(IntPtr) }, null);
            if (send != null)
            {
                var msg = Enum.ToObject(send.GetParameters()[1].ParameterType, (int)Msg);
                return new LRESULT((IntPtr)send.Invoke(null, new object[] { hWnd.Value, msg, (IntPtr)(long)(ulong)wParam.Value, lParam.Value }));
            }

            // No message layer found: hand the message to the control's own window procedure.
            var control = Control.FromHandle(hWnd.Value);
            if (control == null) return default;
            var m = Message.Create(hWnd.Value, (int)Msg, (IntPtr)(long)(ulong)wParam.Value, lParam.Value);
            var args = new object[] { m };
            typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, args);
            return new LRESULT(((Message)args[0]).Result);
        }

        public static HWND GetFocus()
        {
            if (OnWindows)
                return new HWND(NativeMethods.GetFocus());

            var getFocus = XplatUI?.GetMethod("GetFocus", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (getFocus != null)
                return new HWND((IntPtr)getFocus.Invoke(null, null));
            return default;
        }

        public static BOOL IsChild(HWND hWndParent, HWND hWnd)
        {
            if (OnWindows)
                return NativeMethods.IsChild(hWndParent, hWnd);

            // A window is a child of another when the parent appears among its ancestors.
            for (var control = Control.FromChildHandle(hWnd.Value)?.Parent ?? Control.FromHandle(hWnd.Value)?.Parent; control != null; control = control.Parent)
            {
                if (control.IsHandleCreated && control.Handle == hWndParent.Value)
                    return true;
            }
            return false;
        }

        private static class NativeMethods
        {
            [DllImport("user32.dll")]
            public static extern IntPtr SendMessageW(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

            [DllImport("user32.dll")]
            public static extern IntPtr GetFocus();

            [DllImport("user32.dll")]
            [return: MarshalAs(UnmanagedType.Bool)]
            public static extern bool IsChild(IntPtr hWndParent, IntPtr hWnd);
        }
    }
}
