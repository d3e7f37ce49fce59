using WelriTia.UI.Utils;
using WelriTia.UI.Views;

namespace WelriTia
{
    public partial class Main
    {
        /// <summary>
        /// The Properties tool window: created and docked at start (it shows what the TOM Explorer
        /// selects), and its View menu button, which brings it forward.
        /// </summary>
        private void LinkPropertyGridCommands()
        {
            toolViewManager.Get<PropertyGridView>(viewService);
            var viewButton = toolViewManager.GetViewButton(ToolViewType.PropertyGrid);
            barManager.Items.Add(viewButton);
            menuView.AddItem(viewButton);
        }
    }
}
