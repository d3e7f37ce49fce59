using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using IDocumentView = WelriTia.Shared.Services.Documents.IDocumentView;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The document commands of File through the view service (save the current document, save all,
        /// close the current document, open a document file) and Edit's model undo/redo through the edit
        /// service, on the model's undo manager; the editor status of the code editors.
        /// </summary>
        private void LinkCommandsCommands()
        {
            var models = Program.DI<IModelManagerService>();
            // the view service gives the save item its caption ("Save <document>") and state
            UILinker.Link(FileSave, viewService.Save, () => { viewService.UpdateSave(FileSave); return FileSave.Enabled; });
            var saveAll = UILinker.Link(FileSaveAll, () => { if (!models.IsDirty || models.Save()) viewService.SaveAll(); }, () => models.IsDirty || viewService.CanSaveAll());
            UILinker.Link(FileCloseDocument, viewService.CloseDocument, viewService.CanCloseDocument);
            UILinker.Link(FileOpenOtherFile, viewService.Open);
            // a code editor's caret and text changes update the status bar's line/column and the edit commands
            var editorStatus = Program.DI<IEditorStatusService>();
            viewService.ViewCreated += (s, e) =>
            {
                if (e.View is IDocumentView document) document.DirtyChanged += (_, _) => saveAll.Invalidate();
                if (e.View is ICodeEditorView { Editor: { } editor } code)
                {
                    editor.SelectionChanged += (_, _) => editorStatus.InvalidateEditorStatus(code);
                    editor.ContentChanged += (_, _) => editorStatus.InvalidateEditorStatus(code);
                }
            };
            viewService.CurrentDocumentChanged += (s, e) => editorStatus.InvalidateEditorStatus(viewService.CurrentDocument as ICodeEditorView);

            var undo = UILinker.Link(menuEditModelUndo, es.ModelUndo, () => { menuEditModelUndo.Caption = es.GetModelUndoText(); return es.CanModelUndo(); });
            var redo = UILinker.Link(menuEditModelRedo, es.ModelRedo, () => { menuEditModelRedo.Caption = es.GetModelRedoText(); return es.CanModelRedo(); });
            models.ModelLoaded += (s, e) => e.ModelHandler.UndoManager.UndoStateChanged += (_, _) => { undo.Invalidate(); redo.Invalidate(); };
        }

        /// <summary>
        /// The start offers the settings of WelriTia 2 once the main window shows, once per installation (as
        /// <see cref="WelriTia2SettingsImport"/> decides); a licence state reached while the user answers is
        /// shown afterwards.
        /// </summary>
        internal void OfferWelriTia2Settings()
        {
            if (licenseInvalidCloseRequest) return;
            suspendActivationStateChange = true;
            try
            {
                Program.DI<WelriTia2SettingsPrompt>().Run();
            }
            finally
            {
                suspendActivationStateChange = false;
            }
            if (!IsDisposed && activationFlow.State != ActivationState.NotChecked) OnActivationStateChanged();
        }
    }
}
