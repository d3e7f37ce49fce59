using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WelriTia.UI
{
    /// <summary>Opens a link or file with the program the system associates with it.</summary>
    internal static class Proc
    {
        public static void Start(string target) => Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
    }

    /// <summary>Size limits of a control given at 96 DPI and scaled to the DPI of the control that holds it.</summary>
    internal static class ScaledSizeConstraints
    {
        public static void SetScaledMinimumSize(Control owner, Control control, int width, int height) => control.MinimumSize = Scale(owner, width, height);
        /// <summary>0 leaves that dimension unlimited.</summary>
        public static void SetScaledMaximumSize(Control owner, Control control, int width, int height) => control.MaximumSize = Scale(owner, width, height);
        /// <summary>Limits the width only.</summary>
        public static void SetScaledMaximumSize(this Control owner, Control control, int width) => SetScaledMaximumSize(owner, control, width, 0);

        /// <summary>The screen's DPI (Control.DeviceDpi is missing under Mono); the program runs on one monitor's DPI.</summary>
        public static float ScreenDpi
        {
            get
            {
                using var graphics = Graphics.FromHwnd(IntPtr.Zero);
                return graphics.DpiX;
            }
        }

        private static Size Scale(Control owner, int width, int height)
        {
            var factor = ScreenDpi / 96f;
            return new Size((int)(width * factor), (int)(height * factor));
        }
    }
}
