using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;

namespace WelriTia
{
    public partial class Main
    {
        private CsharpScriptView CurrentCSharpScript => viewService.CurrentDocument as CsharpScriptView;

        /// <summary>
        /// The C# script commands: a new script document; run it on the open model (changes of a
        /// failing script rolled back when auto rollback is checked), or with a preview of its
        /// changes; record model changes as script; save it as a new macro or into its macro.
        /// </summary>
        private void LinkCSharpScriptCommands()
        {
            var models = Program.DI<IModelManagerService>();
            UILinker.Link(FileNewCSharpScript, () => viewService.New<CsharpScriptView>(WorkDocumentType.CSharpScript.GetCaption()), viewService.CanCreateCSharpScript);
            UILinker.Link(CSharpRunScript, () => _ = CurrentCSharpScript.RunAsync(CSharpAutoRollback.Checked),
                () => models.IsModelLoaded && CurrentCSharpScript is { CanRun: true });
            UILinker.Link(CSharpRunScriptWithPreview, () => _ = CurrentCSharpScript.RunWithPreviewAsync(true),
                () => models.IsModelLoaded && CurrentCSharpScript is { CanRun: true });
            UILinker.Link(CSharpSaveAsMacro, () => CurrentCSharpScript.SaveAsMacro(), () => CurrentCSharpScript?.CanSaveAsMacro() == true);
            UILinker.Link(CSharpEditMacro, () => CurrentCSharpScript.EditMacro(), () => CurrentCSharpScript?.CanEditMacro() == true);
            // The record check item follows the current script: enabled when it may toggle, checked while it records.
            void UpdateRecordItem()
            {
                CSharpRecordScript.Enabled = CurrentCSharpScript?.CanToggleRecording == true;
                CSharpRecordScript.Checked = CurrentCSharpScript?.IsRecording == true;
            }
            CSharpRecordScript.ItemClick += (s, e) =>
            {
                CurrentCSharpScript?.ToggleRecording();
                UpdateRecordItem();
            };
            viewService.CurrentDocumentChanged += (s, e) => { UILinker.Invalidate(); UpdateRecordItem(); };
            models.ModelLoaded += (s, e) => UpdateRecordItem();
            models.ModelUnloaded += (s, e) => UpdateRecordItem();
            UpdateRecordItem();
        }
    }
}
