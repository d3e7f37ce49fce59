using System.Drawing;
using System.Windows.Forms;
using WelriTia;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The start's first screen: the splash screen reads its footers from the generated string resources
/// and lays out logo, loading dots and footers relative to its size before drawing.
/// </summary>
public class SplashScreenTests
{
    private sealed class Probe : WelriTiaSplashScreen
    {
        public Rectangle Logo => ViewInfo.LogoBounds;
        public Rectangle Dots => ViewInfo.LoadingIndicatorBounds;
        public Rectangle RightFooter => ViewInfo.RightFooterBounds;
    }

    [Fact]
    public void Splash_lays_out_logo_dots_and_footers_when_drawn()
    {
        using var splash = new Probe { ClientSize = new Size(1000, 600) };
        using var bitmap = new Bitmap(1000, 600);

        splash.DrawToBitmap(bitmap, new Rectangle(0, 0, 1000, 600));

        // Footers come from the Strings resource (each key returns its own name and format slots): the year and the build number.
        Assert.Equal("FooterText " + System.DateTime.Today.Year, splash.Options.LeftFooter);
        Assert.Equal("BuildNumberFooter 0.0.0.0", splash.Options.RightFooter);
        // Logo: 80% of the width, height from the aspect ratio, centred, its middle at 35% of the height.
        Assert.Equal(new Rectangle(100, 210 - 144 / 2, 800, 144), splash.Logo);
        // Four 22 px dots with 22 px gaps, centred, their middle at 65% of the height (at 96 DPI).
        Assert.Equal(new Rectangle((1000 - 154) / 2, 390 - 11, 154, 22), splash.Dots);
        // The right footer keeps its measured size and sits 25 px from the bottom-right corner.
        Assert.Equal(1000 - 25, splash.RightFooter.Right);
        Assert.Equal(600 - 25, splash.RightFooter.Bottom);
    }
}
