using System.Linq;
using DevExpress.XtraBars;
using WelriTia.UI.Services;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// Tools > Preferences opens the preferences dialog, File > Import metric view the metric view
        /// import; the keyboard shortcuts saved in the preferences are put on the commands.
        /// </summary>
        private void LinkPreferencesCommands()
        {
            var preferencesDialog = Program.DI<IPreferencesDialogService>();
            UILinker.Link(ToolsPreferences, () => preferencesDialog.Show());
            UILinker.Link(FileOpenImportMetricView, metricViewImportService.ExecuteImport, metricViewImportService.CanExecuteImport);

            AssignMenuCategories();
            Program.DI<IShortcutService>().InitCustomizations();
        }

        /// <summary>
        /// Each command of a main menu belongs to the category named like its menu (File, Edit, Tools,
        /// ...), as the shortcut list groups and stores them.
        /// </summary>
        private void AssignMenuCategories()
        {
            foreach (var menu in barMainMenu.ItemLinks.Select(l => l.Item).OfType<BarSubItem>())
            {
                var category = barManager.Categories[menu.Caption];
                if (category == null) barManager.Categories.Add(category = new BarManagerCategory(menu.Caption));
                foreach (var item in menu.ItemLinks.Select(l => l.Item).Where(i => i.Category == null))
                    item.Category = category;
            }
        }
    }
}
