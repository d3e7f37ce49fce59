using System.ComponentModel;
using DevExpress.XtraBars;

namespace WelriTia.UI
{
    /// <summary>
    /// The image list the main form's bars, dock panels and documents share (items pick images by
    /// ImageIndex). DpiControl is the control whose DPI the images are scaled for.
    /// </summary>
    public partial class SharedResources : DevExpress.Utils.SvgImageCollection
    {
        public SharedResources() { }
        public SharedResources(IContainer container) : base(container) { }

        public Control DpiControl { get; set; }
    }
}

namespace WelriTia.UI.Utils
{
    /// <summary>The theme (skin) menu of the Window menu.</summary>
    internal class CustomSkinBarSubItem : SkinBarSubItem { }

    /// <summary>The UI language menu of the Window menu.</summary>
    internal class CustomLanguageBarSubItem : BarSubItem { }

    /// <summary>The context menu of the recent-files lists (pin / remove an entry).</summary>
    internal class PinDeleteItemPopupMenu : PopupMenu
    {
        public PinDeleteItemPopupMenu() { }
        public PinDeleteItemPopupMenu(IContainer container) : base(container) { }
    }

    /// <summary>
    /// Colours the main form's status bar; the main form holds one for its status bar.
    /// </summary>
    internal class StatusBarColorizer
    {
        private readonly Bar statusBar;

        public StatusBarColorizer(Bar statusBar)
        {
            this.statusBar = statusBar;
        }
    }
}
