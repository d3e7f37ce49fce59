/*
 * Builds fonts from an IFontProvider's UI and editor families, and scales design-time point sizes
 * by how far the configured sizes differ from the reference sizes of 9 pt for the UI and 10 pt for
 * the editor. The overloads chain down to the two that take both size and style, which are the
 * only ones that construct a Font; the rest fill in the provider's current size or the Regular
 * style. Each call returns a new Font, which the caller must dispose.
 */
using System.Drawing;
using System.Runtime.CompilerServices;

namespace SydeLor
{
    public static class FontProviderExtensions
    {
        public const float ReferenceUIFontSize = 9f;
        public const float ReferenceEditorFontSize = 10f;
        /// <summary>
        /// With a UIFontSize of 12 the factor is 12 / 9 ≈ 1.33, so GetScaledUIFont(9) yields a 12
        /// pt font and GetScaledUIFont(6) yields an 8 pt one.
        /// </summary>
        public static float UIScaleFactor(this IFontProvider fontProvider) => fontProvider.UIFontSize / ReferenceUIFontSize;
        public static float EditorScaleFactor(this IFontProvider fontProvider) => fontProvider.EditorFontSize / ReferenceEditorFontSize;

        public static Font GetScaledUIFont(this IFontProvider fontProvider, float designSizeInPoints, FontStyle style = FontStyle.Regular) => GetUIFont(fontProvider, designSizeInPoints * fontProvider.UIScaleFactor(), style);
        public static Font GetScaledEditorFont(this IFontProvider fontProvider, float designSizeInPoints, FontStyle style = FontStyle.Regular) => GetEditorFont(fontProvider, designSizeInPoints * fontProvider.EditorScaleFactor(), style);

        public static Font GetUIFont(this IFontProvider fontProvider) => fontProvider.GetUIFont(fontProvider.UIFontSize);

        public static Font GetUIFont(this IFontProvider fontProvider, FontStyle style) => fontProvider.GetUIFont(fontProvider.UIFontSize, style);

        public static Font GetUIFont(this IFontProvider fontProvider, float sizeInPoints) => fontProvider.GetUIFont(sizeInPoints, FontStyle.Regular);

        public static Font GetUIFont(this IFontProvider fontProvider, float sizeInPoints, FontStyle style) => new Font(fontProvider.UIFontFamily, sizeInPoints, style);

        // Same for editor font

        public static Font GetEditorFont(this IFontProvider fontProvider) => fontProvider.GetEditorFont(fontProvider.EditorFontSize);

        public static Font GetEditorFont(this IFontProvider fontProvider, FontStyle style) => fontProvider.GetEditorFont(fontProvider.EditorFontSize, style);

        public static Font GetEditorFont(this IFontProvider fontProvider, float sizeInPoints) => fontProvider.GetEditorFont(sizeInPoints, FontStyle.Regular);

        public static Font GetEditorFont(this IFontProvider fontProvider, float sizeInPoints, FontStyle style) => new Font(fontProvider.EditorFontFamily, sizeInPoints, style);
    }

}
