// Stands in for DevExpress (DevExpress.Utils.Frames.FrameHelper): tells dark skins from light ones by
// the active skin and palette names the look-and-feel stand-in keeps.
using DevExpress.LookAndFeel;

namespace DevExpress.Utils.Frames
{
    public static class FrameHelper
    {
        static readonly string[] darkWords = ["Dark", "Black", "Darkness"];

        public static bool IsDarkSkin(UserLookAndFeel lookAndFeel)
        {
            var active = lookAndFeel.GetActiveLookAndFeel();
            return IsDark(active.ActiveSkinName) || IsDark(active.ActiveSvgPaletteName);
        }

        static bool IsDark(string name) => name != null && System.Array.Exists(darkWords, w => name.IndexOf(w, System.StringComparison.OrdinalIgnoreCase) >= 0);
    }
}
