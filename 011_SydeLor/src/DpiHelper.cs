/*
 * Scales sizes and paddings by the ratio of a control's screen DPI to the 96-DPI baseline, and
 * converts Vector2 results to System.Drawing types. Each scale lookup creates and disposes a
 * Graphics object for the control.
 */
using System.Numerics;
using System.Windows.Forms;
using System.Drawing;

namespace SydeLor
{
    public static class DpiHelper
    {
        public static Vector2 ApplyDpiScale(this Control control, float x, float y)
        => ApplyDpiScale(control, new Vector2(x, y));

        public static Vector2 ApplyDpiScale(this Control control, Vector2 size)
        => size * control.GetDpiScaleFactor();

        public static Padding ApplyDpiScale(this Control control, Padding padding)
        {
            var scale = control.GetDpiScaleFactor();
            // Each side is scaled, and the cast truncates toward zero: at 144 DPI the factor is
            // 1.5, so a left of 5 becomes 7.
            return new(left: (int)(padding.Left * scale.X), top: (int)(padding.Top * scale.Y), right: (int)(padding.Right * scale.X), bottom: (int)(padding.Bottom * scale.Y));
        }

        public static Vector2 GetDpiScaleFactor(this Control control)
        {
            using (Graphics graphics = control.CreateGraphics())
            {
                return graphics.GetDpiScaleFactor();
            }
        }

        public static Vector2 GetDpiScaleFactor(this Graphics graphics) => new Vector2(graphics.DpiX / 96f, graphics.DpiY / 96f);

        public static SizeF ToSizeF(this Vector2 vector) => new SizeF(vector.X, vector.Y);

        /// <summary>
        /// The casts truncate, so a vector of (10.9, 3.2) becomes a Size of (10, 3).
        /// </summary>
        public static Size ToSize(this Vector2 vector) => new Size((int)vector.X, (int)vector.Y);

        public static PointF ToPointF(this Vector2 vector) => new PointF(vector.X, vector.Y);

        public static Point ToPoint(this Vector2 vector) => new Point((int) vector.X, (int)vector.Y);
    }
}
