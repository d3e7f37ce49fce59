using DevExpress.XtraBars;
using WelriTia.Shared.Services;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// File > Recent models and Recent files, at the end of File: filled from the most-recently-used manager when
        /// they open; a click reopens the entry as the Open commands do (a model through the model manager,
        /// after asking about unsaved changes; another file through the view service).
        /// </summary>
        private void LinkMruCommands()
        {
            var models = Program.DI<IModelManagerService>();
            menuFile.AddItem(menuFileRecentModels).BeginGroup = true;
            menuFile.AddItem(menuFileRecent);
            menuFileRecentModels.Popup += (s, e) => FillRecent(menuFileRecentModels, mruManager.RecentModels, path =>
            {
                if (models.UnsavedModelCheck()) models.OpenFromFile(path, true);
            });
            menuFileRecent.Popup += (s, e) => FillRecent(menuFileRecent, mruManager.RecentFiles, viewService.Open);
        }

        /// <summary>One item per path, in the list's order; the click runs once the menu has closed.</summary>
        private void FillRecent(BarSubItem menu, IReadOnlyList<string> paths, Action<string> open)
        {
            foreach (var link in menu.ItemLinks) link.Item.Dispose();
            foreach (var path in paths)
            {
                var item = new BarButtonItem(barManager, path);
                item.ItemClick += (s, e) => BeginInvoke(new Action(() =>
                {
                    open(path);
                    UILinker.Invalidate();
                }));
                menu.AddItem(item);
            }
        }
    }
}
