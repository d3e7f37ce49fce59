/*
 * Connects the main form's model commands to the model manager: each File and Tools button gets an
 * action and a check that decides when it applies. The manager's model events then refresh that
 * button state and the window title. The explorer's display check items are bound to view-model
 * properties by name, and Collapse all is linked to the explorer tree.
 */
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The model commands: new, open (file, folder, database), save, save to folder, revert,
        /// close and Tools > Deploy through the model manager; the explorer's view toggles through its view model; the
        /// model actions of the context menu; and the TOM Explorer tool window.
        /// </summary>
        private void LinkModelCommands()
        {
            var models = Program.DI<IModelManagerService>();
            UILinker.Link(FileNewModel, models.NewModel, models.CanNewModel);
            UILinker.Link(FileOpenModelFromFile, models.OpenFromFile, models.CanOpenFromFile);
            UILinker.Link(FileOpenModelFromFolder, models.OpenFromFolder, models.CanOpenFromFolder);
            UILinker.Link(FileOpenModelFromDatabase, models.OpenFromDB, models.CanOpenFromDb);
            UILinker.Link(FileSaveModel, () => models.Save(), models.CanSave);
            UILinker.Link(FileSaveAs, () => models.SaveAs(), models.CanSaveAs);
            // The preference is read inside the lambda on each click, so a changed TMDL setting
            // takes effect without relinking.
            UILinker.Link(FileSaveAsFolder, () => models.SaveAsFolder(Program.DI<IPreferencesProvider>().Current.SaveToFolder_UseTmdl), models.CanSaveAsFolder);
            UILinker.Link(FileRevert, models.Revert, models.CanRevert);
            UILinker.Link(FileCloseModel, models.CloseModel, () => models.IsModelLoaded);
            UILinker.Link(ToolsDeploy, models.Deploy, models.CanDeploy);
            // Loading, unloading or a dirty change can alter which commands apply and the title's
            // "*" mark, so both are refreshed.
            models.ModelLoaded += (s, e) => { UILinker.Invalidate(); UpdateTitle(); };
            models.ModelUnloaded += (s, e) => { UILinker.Invalidate(); UpdateTitle(); };
            models.ModelDirtyChanged += (s, e) => { UILinker.Invalidate(); UpdateTitle(); };
            // A save refreshes only the title here.
            models.ModelSaved += (s, e) => UpdateTitle();

            var explorer = Program.DI<TabularExplorerViewModel>();
            LinkToggle(TomExplorerToggleMeasures, explorer, nameof(explorer.ShowMeasures));
            LinkToggle(TomExplorerToggleColumns, explorer, nameof(explorer.ShowColumns));
            LinkToggle(TomExplorerToggleHierarchies, explorer, nameof(explorer.ShowHierarchies));
            LinkToggle(TomExplorerTogglePartitions, explorer, nameof(explorer.ShowPartitions));
            LinkToggle(TomExplorerToggleCalendars, explorer, nameof(explorer.ShowCalendars));
            LinkToggle(TomExplorerToggleFolders, explorer, nameof(explorer.ShowFolders));
            LinkToggle(TomExplorerToggleHidden, explorer, nameof(explorer.ShowHidden));
            LinkToggle(TomExplorerToggleInfoColumns, explorer, nameof(explorer.ShowInfoColumns));
            LinkToggle(TomExplorerToggleTableGroups, explorer, nameof(explorer.ShowTableGroups));
            LinkToggle(TomExplorerToggleChangedOnly, explorer, nameof(explorer.ShowChangedOnly));

            actionManager.CreateStandardActions();
            // Get returns the explorer tool window, creating it on first request as it does for
            // the other tool views.
            var explorerView = toolViewManager.Get<TabularExplorerView>(viewService);
            UILinker.Link(TomExplorerCollapseAll, explorerView.TreeList.CollapseAll, () => models.IsModelLoaded);
        }

        /// <summary>A check item that shows and sets one of the explorer's Show* options.</summary>
        private static void LinkToggle(BarCheckItem item, TabularExplorerViewModel explorer, string property)
        {
            // Set before the handler is attached, so this initial copy is not written back to the
            // view model.
            item.Checked = explorer.GetValue<bool>(property);
            // The binding runs one way only: a later change of the view-model property made
            // elsewhere does not update the check item.
            item.CheckedChanged += (s, e) => explorer.SetValue(item.Checked, property);
        }
    }
}
