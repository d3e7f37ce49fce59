using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Frames;
using WelriTia.Shared.ModelDiff;

namespace WelriTia.UI.Controls.ModelDiff;

/// <summary>
/// The colours that mark a changed row: green for added, red for deleted, amber for modified, as
/// pale backgrounds in a light skin and deep ones in a dark skin.
/// </summary>
internal static class ModelDiffPalette
{
    public static (Color BackColor, Color ForeColor) GetRowColors(UserLookAndFeel lookAndFeel, Diff diff)
    {
        var dark = FrameHelper.IsDarkSkin(lookAndFeel);
        if (diff.HasFlag(Diff.Deleted))
            return dark ? (Color.FromArgb(90, 30, 30), Color.FromArgb(255, 200, 200)) : (Color.FromArgb(255, 225, 225), Color.FromArgb(140, 0, 0));
        if (diff.HasFlag(Diff.Added))
            return dark ? (Color.FromArgb(30, 80, 40), Color.FromArgb(200, 255, 210)) : (Color.FromArgb(225, 250, 225), Color.FromArgb(0, 100, 20));
        if (diff.HasFlag(Diff.Modified))
            return dark ? (Color.FromArgb(85, 70, 20), Color.FromArgb(255, 235, 180)) : (Color.FromArgb(255, 244, 205), Color.FromArgb(120, 80, 0));
        return (Color.Empty, Color.Empty);
    }

    public static void ApplyRowAppearance(AppearanceObject appearance, UserLookAndFeel lookAndFeel, Diff diff)
    {
        var (back, fore) = GetRowColors(lookAndFeel, diff);
        if (back.IsEmpty) return;
        appearance.BackColor = back;
        appearance.ForeColor = fore;
    }
}
