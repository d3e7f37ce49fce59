using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;
using WelriTia.Properties;
using WelriTia.PropertyGridUI;
using static WelriTia.PropertyGridUI.CustomEditors;
using WelriTia.Shared.Scripting;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    #region Navigation service
    /// <summary>
    /// Service responsible for navigating between views in the UI.
    /// </summary>
    internal interface INavigationService
    {
        /// <summary>
        /// Navigates to the specified UI view.
        /// </summary>
        void GoTo(BaseUIView view);

        /// <summary>
        /// Navigates to the given tabular object, using default navigation behavior.
        /// </summary>
        void GoTo(ITabularObject obj, GotoBehavior gotoBehavior = null);

        /// <summary>
        /// Exposes the explorer view itself, apart from the GoTo methods.
        /// </summary>
        ITabularExplorerView TabularExplorerView { get; }
    }
    #endregion
}
