using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraLayout;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;

// Helpers the preferences pages call: measuring localized captions, the UI languages, and the display
// names of the model source detail.
namespace WelriTia.PropertyGridUI
{
    /// <summary>Measures localized captions, whose length differs from language to language.</summary>
    internal static class Localization
    {
        /// <summary>The longest of the texts (the first of equal length); null when there are none.</summary>
        public static string GetLongestString(this IEnumerable<string> texts) =>
            texts.Aggregate((string)null, (longest, t) => t != null && (longest == null || t.Length > longest.Length) ? t : longest);

        /// <summary>The width the text takes in the caption font of the layout item.</summary>
        public static int Measure(this string text, BaseLayoutItem item) =>
            TextRenderer.MeasureText(text ?? "", item.AppearanceItemCaption.Font ?? Control.DefaultFont).Width;
    }
}

namespace WelriTia.UI.Utils
{
    /// <summary>Font sizes as the UI shows them.</summary>
    internal static class FontDisplayExtensions
    {
        /// <summary>The font at the UI font size the user chose (the preferences' font scale).</summary>
        public static Font SizedForDisplay(this Font font)
        {
            var scale = WelriTia.UI.Services.UiPreferences.Current.UiFontSizeScale;
            return scale == 1f ? font : new Font(font.FontFamily, font.Size * scale, font.Style);
        }

        /// <summary>How many pixels taller than the default UI font the font is at <paramref name="dpi"/>; never negative.</summary>
        public static int TotalAdditionalHeight(this Font font, int dpi)
        {
            static int Pixels(Font f, int d) => (int)System.Math.Ceiling(f.SizeInPoints * d / 72f);
            return System.Math.Max(0, Pixels(font, dpi) - Pixels(Control.DefaultFont, dpi));
        }
    }

    /// <summary>The languages the UI can be shown in (those the installer sets up); an empty code follows the system.</summary>
    internal static class LanguageHelper
    {
        private static readonly string[] CultureCodes = ["", "en-US", "de-DE", "es-ES", "fr-FR", "zh-CN", "ja-JP"];

        public static string[] GetCultureCodes() => CultureCodes.ToArray();

        public static string[] GetDisplayNames() =>
            CultureCodes.Select(c => c == "" ? Strings.Default : CultureInfo.GetCultureInfo(c).NativeName).ToArray();
    }
}

namespace WelriTia.UI.Dialogs
{
    internal static class ModalDialog
    {
        /// <summary>Display names of how much of the model source the title shows.</summary>
        internal static class ModelSourceDetailHelpers
        {
            public static string ToDisplayString(ModelSourceDetail detail) => detail switch
            {
                ModelSourceDetail.NameOnly => Strings.ModelSourceDetailNameOnly,
                ModelSourceDetail.Hidden => Strings.ModelSourceDetailHidden,
                _ => Strings.ModelSourceDetailFullPath
            };
        }
    }
}
