using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Reflection;
using DevExpress.Utils.Animation;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraSplashScreen;
using WelriTia.Properties;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;

namespace WelriTia;

/// <summary>
/// Custom splash screen for WelriTia with branded logo and loading animation.
/// </summary>
public class WelriTiaSplashScreen : FluentSplashScreen
{
    private const double logoWidth = 0.8;             // Logo width relative to screen width
    private const double logoVPos = 0.35;             // Logo vertical position relative to screen height
    private const double logoAspectRatio = 0.1805;    // Logo aspect ratio (height/width)
    private const int dotsCount = 4;                  // Number of loading dots
    private const int dotsSize = 22;                  // Size of each dot in pixels
    private const int dotsSpacing = 22;               // Spacing between dots in pixels
    private const double dotsVPos = 0.65;             // Dots vertical position relative to screen height
    private const int textBorderPadding = 25;

    private FluentPointAnimator animator;

    /// <summary>
    /// Initializes a new instance of the <see cref="WelriTiaSplashScreen"/> class.
    /// </summary>
    public WelriTiaSplashScreen()
    {
        // Swaps the base class's private animator for one using this class's dot count and size.
        // If no field by that name exists, the base animator stays in place and the local field
        // stays null.
        var aField = typeof(FluentSplashScreen).GetField("animator", BindingFlags.Instance | BindingFlags.NonPublic);
        if (aField != null)
        {
            animator = new FluentPointAnimator(dotsCount, dotsSize, new(dotsSize, dotsSize));
            // Each animation frame repaints the whole splash screen.
            animator.Invalidate += Animator_Invalidate;
            aField.SetValue(this, animator);
        }
    }

    /// <summary>
    /// Releases the resources used by the splash screen.
    /// </summary>
    /// <param name="disposing">True if disposing managed resources.</param>
    protected override void Dispose(bool disposing)
    {
        animator.Dispose();
        base.Dispose(disposing);
    }

    private void Animator_Invalidate(object? sender, EventArgs e) => Invalidate();

    /// <summary>
    /// Creates configuration options for the fluent splash screen.
    /// </summary>
    /// <returns>Configured splash screen options with WelriTia branding.</returns>
    protected override FluentSplashScreenOptions CreateFluentSplashScreenOptions()
    {
        return new FluentSplashScreenOptions()
        {
            Title = "",
            Subtitle = "",
            LogoImageOptions = {
                SvgImage = Resources.logo_white,
                SvgImageSize = new Size(600, 108),
            },
            LeftFooter = string.Format(Strings.FooterText, DateTime.Today.Year),
            AppearanceLeftFooter = {ForeColor = Color.FromArgb(200, 205, 210) },
            RightFooter = string.Format(Strings.BuildNumberFooter, PublicVersion.DisplayBuild),
            AppearanceRightFooter = {ForeColor = Color.FromArgb(200, 205, 210) },
            LoadingIndicatorType = FluentLoadingIndicatorType.PointsScale,
            Opacity = 255,
            OpacityColor = Color.Black,
        };
    }

    /// <summary>
    /// Positions the logo, loading indicator and footers before drawing the splash screen.
    /// </summary>
    /// <param name="cache">Graphics cache used for drawing.</param>
    protected override void DrawCore(GraphicsCache cache)
    {
        // Scales only the dot height with DPI, using integer division: at 144 DPI, 22 * 144 / 96 =
        // 33.
        var dotSize = dotsSize * DeviceDpi / 96;
        // Uses the unscaled size: 4 * 22 + 3 * 22 = 154 px at any DPI.
        var loadingIndicatorWidth = dotsCount * dotsSize + (dotsCount - 1) * dotsSpacing;

        // The local name hides the constant, so the constant is reached through the class name. At
        // 1000 px wide the logo is 800 px wide and (int)(800 * 0.1805) = 144 px high.
        var logoWidth = (int)(ViewInfo.Bounds.Width * WelriTiaSplashScreen.logoWidth);
        var logoHeight = (int)(logoWidth * logoAspectRatio);

        // Centres the dots horizontally, with their middle at 65% of the height.
        ViewInfo.LoadingIndicatorBounds = new Rectangle(
            (ViewInfo.Bounds.Width - loadingIndicatorWidth) / 2,
            (int)(ViewInfo.Bounds.Height * dotsVPos - dotSize / 2),
            loadingIndicatorWidth,
            dotSize);

        // Footers keep the size the base already measured and only move to the bottom corners, 25
        // px in.
        var lfb = ViewInfo.LeftFooterBounds;
        ViewInfo.LeftFooterBounds = new(textBorderPadding, ViewInfo.Bounds.Height - lfb.Height - textBorderPadding, lfb.Width, lfb.Height);

        var rfb = ViewInfo.RightFooterBounds;
        ViewInfo.RightFooterBounds = new(ViewInfo.Bounds.Width - rfb.Width - textBorderPadding, ViewInfo.Bounds.Height - rfb.Height - textBorderPadding, rfb.Width, rfb.Height);

        ViewInfo.LogoBounds = new(
            (ViewInfo.Bounds.Width - logoWidth) / 2,
            (int)(ViewInfo.Bounds.Height * WelriTiaSplashScreen.logoVPos) - logoHeight / 2,
            logoWidth,
            logoHeight);

        // The bounds must be set before the base draws, because the base draws from them.
        base.DrawCore(cache);
    }

    /// <summary>
    /// Creates the view information for the fluent splash screen.
    /// </summary>
    /// <returns>Base implementation as no customization is required.</returns>
    protected override FluentSplashScreenViewInfo CreateViewInfo() => base.CreateViewInfo();
}
