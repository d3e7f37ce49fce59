/*
 * Holds shared drawing settings for diagram items: header and column fonts built once from the
 * first item passed to Init, and a header height measured once and then cached. Init must run
 * before measuring, because the measurement uses HeaderFont.
 */
using DevExpress.XtraDiagram;
using DevExpress.XtraDiagram.Base;
using Microsoft.WindowsAPICodePack.Shell;
using System.Drawing;
using WelriTia.TOMWrapper.Diagram;

namespace WelriTia.UI.Views
{
    static class DiagramItemHelper
    {
        private static bool initialized = false;
        private static bool headerSizeInitialized = false;
        /// <summary>
        /// Default height, returned until a graphics cache is supplied for measuring.
        /// </summary>
        private static float headerSize = 30;

        public static PointF Center(this RectangleF rect)
        {
            return new PointF(rect.X + rect.Width/2f, rect.Y + rect.Height/2f);
        }

        public static Font HeaderFont { get; private set; }
        public static Font ColumnFont { get; private set; }
        public static void Init(DiagramItem item)
        {
            if (initialized) return;

            // Both fonts are 80% of the item's font size, so 10pt becomes 8pt; later calls keep
            // these fonts.
            HeaderFont = new Font(item.Appearance.Font.FontFamily, item.Appearance.Font.Size * 0.8f, FontStyle.Bold);
            ColumnFont = new Font(item.Appearance.Font.FontFamily, item.Appearance.Font.Size * 0.8f);
            initialized = true;
        }

        public static float GetHeaderSize(DevExpress.Utils.Drawing.GraphicsCache graphics = null)
        {
            // Without a graphics cache this returns the cached value, or the default 30 if nothing
            // has been measured yet.
            if (graphics == null) return headerSize;

            if (!headerSizeInitialized)
            {
                headerSize = graphics.CalcTextSize("This is a test", HeaderFont).Height;
                headerSizeInitialized = true;
            }

            return headerSize;
        }

    }
}
