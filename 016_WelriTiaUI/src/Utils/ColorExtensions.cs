namespace WelriTia.UI.Utils
{
    internal static class ColorExtensions
    {
        /// <summary>
        /// The contrast ratio of two colors as WCAG 2 defines it, (L1 + 0.05) / (L2 + 0.05) with L1 the lighter
        /// relative luminance: 1 for equal colors, 21 for black on white.
        /// </summary>
        public static double ContrastRatio(this Color color, Color other)
        {
            var a = RelativeLuminance(color);
            var b = RelativeLuminance(other);
            return (Math.Max(a, b) + 0.05) / (Math.Min(a, b) + 0.05);
        }

        /// <summary>The color an HTML color text names ("#RRGGBB" or a color name).</summary>
        public static Color FromHtml(string html) => ColorTranslator.FromHtml(html);

        /// <summary>"#RRGGBB", as the HTML-like color tags of the labels take it.</summary>
        [System.ComponentModel.Localizable(false)]
        public static string ToHex(this Color color) => $"#{color.R:X2}{color.G:X2}{color.B:X2}";

        /// <summary>
        /// The link color itself when it reads well on the background (contrast 4.5 or more), else the
        /// color moved towards white on a dark background, or towards black on a light one, until it does.
        /// </summary>
        public static Color GetReadableLinkColor(this Color link, Color background)
        {
            var target = RelativeLuminance(background) < 0.5 ? Color.White : Color.Black;
            var color = link;
            for (var step = 1; step <= 10 && color.ContrastRatio(background) < 4.5; step++)
                color = Color.FromArgb(link.A, link.R + (target.R - link.R) * step / 10, link.G + (target.G - link.G) * step / 10, link.B + (target.B - link.B) * step / 10);
            return color;
        }

        private static double RelativeLuminance(Color color)
            => 0.2126 * Linear(color.R) + 0.7152 * Linear(color.G) + 0.0722 * Linear(color.B);

        private static double Linear(byte channel)
        {
            var c = channel / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }
    }
}
