using DevExpress.XtraBars;
using WelriTia.Shared;
using WelriTia.TOMWrapper;

namespace WelriTia.UI
{
    /// <summary>The main form as the services see it.</summary>
    internal interface IMainForm
    {
        Utils.IUILinker UILinker { get; }
        string GetShortcutString(string actionName);
        bool HasShortcut(string actionName);
    }

    /// <summary>Gives services the main form's bar manager (shortcuts, menus).</summary>
    internal interface IBarManagerProvider
    {
        BarManager BarManager { get; }
    }

    /// <summary>The application state plus the loaded model handler.</summary>
    internal interface IUiApp : IApp
    {
        ITabularModelHandler ModelHandler { get; }
    }
}
