using DevExpress.LookAndFeel;
using DevExpress.Utils.Frames;

namespace WelriTia.UI.Views;

public partial class DiagramPalette
{
    /// <summary>The palette that suits the skin: Dark for a dark skin, else Light.</summary>
    public static DiagramPalette ForSkin(UserLookAndFeel lookAndFeel) => FrameHelper.IsDarkSkin(lookAndFeel) ? Dark : Light;
}
