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

        private static double RelativeLuminance(Color color)
            => 0.2126 * Linear(color.R) + 0.7152 * Linear(color.G) + 0.0722 * Linear(color.B);

        private static double Linear(byte channel)
        {
            var c = channel / 255.0;
            return c <= 0.03928 ? c / 12.92 : Math.Pow((c + 0.055) / 1.055, 2.4);
        }
    }
}
