using WelriTia.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    /// <summary>The find and replace dialog of the Edit menu.</summary>
    public interface IFindReplaceDialogService
    {
        void ShowFind();
        void ShowReplace();
        /// <summary>True while there is something to search: a code editor document or a model.</summary>
        bool CanShow();
    }

    /// <summary>Shows the one find and replace dialog, owned by the main form, on its Find or Replace page.</summary>
    internal class FindReplaceDialogService(IFindReplaceService findReplace, IViewService viewService, WelriTia.Shared.Services.IModelHandlerProvider modelHandlerProvider) : IFindReplaceDialogService
    {
        private FindReplaceDialog dialog;

        public bool CanShow() => viewService.CurrentDocument is ICodeEditorView || modelHandlerProvider.IsModelLoaded;
        public void ShowFind() => Show(false);
        public void ShowReplace() => Show(true);

        private void Show(bool replace)
        {
            if (dialog == null || dialog.IsDisposed)
                dialog = new FindReplaceDialog(findReplace, viewService, Program.DI<IMessageDialogService>(), Program.DI<IStatusService>());
            dialog.ShowPage(replace);
            if (!dialog.Visible) dialog.Show(Main.Singleton);
            dialog.Activate();
        }
    }
}
