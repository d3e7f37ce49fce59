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

        private static Size Scale(Control owner, int width, int height)
        {
            // The DPI of the owner's screen, read from its graphics (Mono's WinForms has no Control.DeviceDpi).
            float factor;
            using (var graphics = owner.CreateGraphics()) factor = graphics.DpiX / 96f;
            return new Size((int)(width * factor), (int)(height * factor));
        }
    }
}
