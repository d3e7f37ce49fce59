using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The editors' commands: the expression editor tool window (accept or cancel its edit, back and
        /// forward through the objects it showed), the serialization settings of a model saved as a
        /// folder; the watcher of the model's files; the Messages and the Perspectives tool windows.
        /// </summary>
        private void LinkEditorsCommands()
        {
            var quickEditor = toolViewManager.Get<QuickEditorView>(viewService);
            UILinker.Link(QuickEditorAccept, quickEditor.Commit, () => quickEditor.IsDirty);
            UILinker.Link(QuickEditorCancel, quickEditor.Revert, () => quickEditor.IsDirty);
            UILinker.Link(QuickEditorBack, quickEditor.Controller.NavigateBack, () => quickEditor.Controller.CanNavigateBack);
            UILinker.Link(QuickEditorForward, quickEditor.Controller.NavigateForward, () => quickEditor.Controller.CanNavigateForward);
            quickEditor.DirtyChanged += (s, e) => UILinker.Invalidate();
            quickEditor.Controller.PropertyChanged += (s, e) => UILinker.Invalidate();

            var models = Program.DI<IModelManagerService>();
            UILinker.Link(ModelSerializeOptions, () => models.ShowSerializeOptions(), models.CanShowSerializeOptions);

            // the model's files are watched for changes made outside the program
            Program.DI<IModelFileWatcherService>();

            toolViewManager.Get<MessagesView>(viewService);
            toolViewManager.Get<PerspectiveEditorView>(viewService);
        }
    }
}
