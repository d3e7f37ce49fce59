using System.Drawing;
using DevExpress.Utils;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Utils
{
    /// <summary>How the lists of model objects draw an object: hidden objects grayed (and in italics when a font is given).</summary>
    internal static class TabularObjectAppearanceHelper
    {
        public static void ApplyAppearance(ITabularObject obj, AppearanceObject appearance, Font font)
        {
            if (obj is not IHideableObject { IsVisible: false }) return;
            appearance.ForeColor = SystemColors.GrayText;
            if (font != null) appearance.Font = new Font(font, FontStyle.Italic);
        }
    }
}
