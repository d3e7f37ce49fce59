/*
 * Builds bold header and plain column fonts at 80% of a diagram item's font size, and caches the
 * height of one line of header text. The fonts are fixed by the first Init call. Init must run
 * before GetHeaderSize is given a GraphicsCache, because the measurement uses HeaderFont.
 */
using System.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraDiagram;

namespace WelriTia.UI.Views;
public class DiagramFontScaler
{
    private bool initialized;
    public Font HeaderFont { get; private set; }
    public Font ColumnFont { get; private set; }

    /// <summary>
    /// Only the first call has effect, so later items never change the fonts. A 10pt item font
    /// gives 8pt fonts.
    /// </summary>
    public void Init(DiagramItem item)
    {
        if (initialized)
        {
            return;
        }

        HeaderFont = new Font(item.Appearance.Font.FontFamily, item.Appearance.Font.Size * 0.8f, FontStyle.Bold);
        ColumnFont = new Font(item.Appearance.Font.FontFamily, item.Appearance.Font.Size * 0.8f);
        initialized = true;
    }

    private float _headerSize = 30; // Seeded value - this should be accurate for x96 DPI.
    private bool headerSizeInitialized;

    public float GetHeaderSize(GraphicsCache graphics = null)
    {
        if (graphics == null)
        {
            return _headerSize;
        }

        if (!headerSizeInitialized)
        {
            // Height of one line in HeaderFont; the sample text only serves to get a line height.
            _headerSize = graphics.CalcTextSize("This is a test", HeaderFont).Height;
            headerSizeInitialized = true;
        }

        return _headerSize;
    }

    public void ResetDpi()
    {
        // Only clears the flag. The next call that passes a GraphicsCache measures again, while
        // calls without one keep returning the old value.
        headerSizeInitialized = false;
    }
}
