using System.ComponentModel;
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;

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

    /// <summary>
    /// The UI language menu of the Window menu: the languages the installer sets up, the one in the UI
    /// preferences checked. A click stores the chosen one (the start applies it) and tells the user that it
    /// takes effect after a restart.
    /// </summary>
    internal class CustomLanguageBarSubItem : BarSubItem
    {
        public CustomLanguageBarSubItem() { Popup += (s, e) => CreateItems(); }

        private void CreateItems()
        {
            foreach (var link in ItemLinks.ToList()) link.Item.Dispose();
            var codes = LanguageHelper.GetCultureCodes();
            var names = LanguageHelper.GetDisplayNames();
            for (var i = 0; i < codes.Length; i++)
            {
                var code = codes[i];
                var item = new BarCheckItem { Caption = names[i], Checked = code == UiPreferences.Current.Language };
                item.ItemClick += (s, e) => SetLanguage(code);
                ItemLinks.Add(item);
            }
        }

        private static void SetLanguage(string code)
        {
            var preferences = UiPreferences.Current;
            if (preferences.Language == code) return;
            preferences.Language = code;
            preferences.Save(Program.DI<IPreferencesService>());
            Program.DI<IMessageDialogService>().ShowInformation(Strings.LanguageChangeRestartCaption, Strings.LanguageChangeRestartMessage);
        }
    }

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
