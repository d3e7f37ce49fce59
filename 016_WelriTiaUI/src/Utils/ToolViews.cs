using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Views;

namespace WelriTia.UI.Utils
{
    /// <summary>
    /// One tool window as the tool view manager keeps it: its type and caption, the View menu button
    /// that shows it, and, once created, the view and the dock panel that hosts it.
    /// </summary>
    public class ToolViewInfo(ToolViewType type, BarButtonItem viewButton)
    {
        public ToolViewType Type { get; } = type;
        public string Caption => Strings.ResourceManager.GetString("ToolView" + Type) ?? Type.ToString();
        public bool IsDebug => Type is ToolViewType.DebugLocals or ToolViewType.DebugWatch or ToolViewType.DebugCallStack or ToolViewType.DebugCallTree;
        public BarButtonItem ViewButton { get; } = viewButton;
        public DockPanel ParentPanel { get; internal set; }
        public IToolView View { get; internal set; }
    }

    /// <summary>
    /// Keeps the tool windows: creates each view once, docks it in a panel of the main form's dock
    /// manager, registers it with the view service, and shows it from the View menu.
    /// </summary>
    internal class ToolViewManager : IToolViewManager
    {
        private readonly IBarManagerProvider barManagerProvider;
        private readonly Dictionary<ToolViewType, ToolViewInfo> infos = new();

        public ToolViewManager(IBarManagerProvider barManagerProvider)
        {
            this.barManagerProvider = barManagerProvider;
            foreach (ToolViewType type in Enum.GetValues(typeof(ToolViewType)))
            {
                var info = new ToolViewInfo(type, new BarButtonItem { Name = "View" + type });
                info.ViewButton.Caption = info.Caption;
                info.ViewButton.ItemClick += (_, _) => GotoView(type);
                infos.Add(type, info);
            }
        }

        public ToolViewInfo this[ToolViewType index] => infos[index];

        public IEnumerable<ToolViewInfo> ToolViews => infos.Values;

        public T Get<T>(IViewService viewService) where T : class, IToolView
        {
            var existing = infos.Values.Select(i => i.View).OfType<T>().FirstOrDefault();
            if (existing != null) return existing;

            var view = Activator.CreateInstance<T>();
            var info = infos[view.Type];
            var control = (BaseUIView)(object)view;
            var dockManager = barManagerProvider.BarManager.DockManager;
            var panel = dockManager.AddPanel(info.IsDebug ? DockingStyle.Bottom : DockingStyle.Right);
            panel.Text = info.Caption;
            control.Dock = DockStyle.Fill;
            panel.ControlContainer.Controls.Add(control);
            info.ParentPanel = panel;
            info.View = view;
            info.ViewButton.Visibility = BarItemVisibility.Always;
            viewService.RegisterView(control);
            return view;
        }

        public void AddToViewMenu(BarSubItem viewMenu, BarSubItem viewDebugMenu)
        {
            // One entry per tool view (some were added where they are linked); a view the program has not made stays hidden.
            foreach (var info in infos.Values.Where(i => !barManagerProvider.BarManager.Items.Contains(i.ViewButton)))
            {
                if (info.View == null) info.ViewButton.Visibility = BarItemVisibility.Never;
                barManagerProvider.BarManager.Items.Add(info.ViewButton);
                (info.IsDebug ? viewDebugMenu : viewMenu).AddItem(info.ViewButton);
            }
        }

        public void GotoView(ToolViewType type)
        {
            var panel = infos[type].ParentPanel;
            if (panel == null || panel.IsDisposed) return;
            panel.Show();
            panel.Select();
        }

        /// <summary>A tool view can be shown once it has been created and its panel still exists.</summary>
        public bool IsToolViewEnabled(ToolViewType type) => infos[type].ParentPanel is { IsDisposed: false };

        public BarButtonItem GetViewButton(ToolViewType type) => infos[type].ViewButton;
    }
}
