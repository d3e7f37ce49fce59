using WelriTia.UI.Utils;
using WelriTia.UI.Views;

namespace WelriTia
{
    /// <summary>
    /// The DAX Optimizer, DAX package manager and What's new tool windows: each is created the first
    /// time its View menu button is clicked, then shown.
    /// </summary>
    public partial class Main
    {
        private void LinkOptimizerCommands()
        {
            LinkToolView<DaxOptimizerView>(ToolViewType.DaxOptimizer);
            LinkToolView<DaxPackageManagerView>(ToolViewType.DaxPackageManager);
            LinkToolView<WhatsNewView>(ToolViewType.WhatsNew);
        }

        private void LinkToolView<T>(ToolViewType type) where T : class, IToolView
        {
            var button = toolViewManager.GetViewButton(type);
            barManager.Items.Add(button);
            menuView.AddItem(button);
            // The manager's own click handler shows the view once it exists; this one creates it first.
            button.ItemClick += (_, _) =>
            {
                if (toolViewManager.IsToolViewEnabled(type)) return;
                toolViewManager.Get<T>(viewService);
                toolViewManager.GotoView(type);
            };
        }
    }
}
