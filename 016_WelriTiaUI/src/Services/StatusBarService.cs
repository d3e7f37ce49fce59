using WelriTia.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Provides a bridge between <see cref="WelriTia.UI.Views"/> and <see cref="WelriTia.Main"/>.
    /// Typically, this self-contained module should call a specific API of the stateful Main form, to update its status bar accordingly.
    /// </summary>
    internal class StatusBarService : IEditorStatusService, IStatusService
    {
        /// <summary>
        /// No state is kept here; every value is read from and written to the main form.
        /// </summary>
        public string Status { get => Main.Singleton.Status; set => Main.Singleton.Status = value; }
        public string StatusSelection { get => Main.Singleton.StatusSelection; set => Main.Singleton.StatusSelection = value; }
        public string StatusConnection { get => Main.Singleton.StatusConnection; set => Main.Singleton.StatusConnection = value; }
        public string StatusEditor { get => Main.Singleton.StatusEditor; set => Main.Singleton.StatusEditor = value; }
        /// <summary>
        /// Write-only. It is queued through BeginInvoke so callers off the UI thread can set it,
        /// and it returns without waiting.
        /// </summary>
        public string StatusBpa { set => Main.Singleton.BeginInvoke(() => Main.Singleton.StatusBpa = value); }

        public void InvalidateEditorStatus(ICodeEditorView editorView)
        {
            if(editorView == null)
            {
                StatusEditor = "";
            }
            else
            {
                var editor = editorView.Editor;
                this.StatusEditor = string.Format(Strings.StatusEditorMessage, editor.CurrentLine, editor.CurrentColumn, editor.Overtype ? Strings.StatusEditorOvertype : Strings.StatusEditorInsert);
            }

            // Runs in both branches so edit commands update even when no editor is active.
            Main.Singleton.UILinker.InvalidateEdit();
        }
    }
}
