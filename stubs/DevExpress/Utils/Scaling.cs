// Stands in for DevExpress (DevExpress.Utils.Paint, .Utils.Drawing, .LookAndFeel): DPI scaling helpers and
// the skin colours, which resolve to the system colours (no skins here).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils.Paint
{
    public static class XPaint
    {
        /// <summary>The font scaled from 96 DPI to the given DPI.</summary>
        public static Font ScaleFont(Font font, int dpi) => dpi == 96 || dpi <= 0 ? font : new Font(font.FontFamily, font.Size * dpi / 96f, font.Style, font.Unit);
    }
}

namespace DevExpress.Utils.Drawing
{
    public static class ScaleDPI
    {
        static SizeF Dpi { get { using var g = Graphics.FromHwnd(IntPtr.Zero); return new SizeF(g.DpiX, g.DpiY); } }
        /// <summary>A horizontal length given at 96 DPI, scaled to the screen's DPI (rounded up when roundUp).</summary>
        public static int ScaleHorizontal(int value, bool roundUp) { var v = value * Dpi.Width / 96f; return roundUp ? (int)Math.Ceiling(v) : (int)Math.Round(v); }
        public static int ScaleVertical(int value, bool roundUp) { var v = value * Dpi.Height / 96f; return roundUp ? (int)Math.Ceiling(v) : (int)Math.Round(v); }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>Named skin colours; with no skins they are fixed colours close to the system ones.</summary>
    public static class DXSkinColors
    {
        public static class ForeColors { public static Color Critical => Color.Firebrick; public static Color Warning => Color.DarkOrange; public static Color Information => Color.SteelBlue; public static Color Question => Color.SteelBlue; public static Color DisabledText => SystemColors.GrayText; public static Color WindowText => SystemColors.WindowText; public static Color ControlText => SystemColors.ControlText; public static Color Hyperlink => Color.RoyalBlue; public static Color Success => Color.ForestGreen; }
        public static class FillColors { public static Color Danger => Color.Firebrick; public static Color Warning => Color.DarkOrange; public static Color Primary => SystemColors.Highlight; public static Color Success => Color.ForestGreen; public static Color Question => Color.SteelBlue; }
        public static class IconColors { public static Color Red => Color.Firebrick; public static Color Yellow => Color.Goldenrod; public static Color Green => Color.ForestGreen; public static Color Blue => Color.SteelBlue; public static Color Black => Color.Black; public static Color White => Color.White; }
    }
    public static class DXSkinColorHelper
    {
        /// <summary>The colour a skin colour takes under the look and feel (the colour itself here).</summary>
        public static Color GetDXSkinColor(Color color, UserLookAndFeel lookAndFeel) => color;
    }
}
