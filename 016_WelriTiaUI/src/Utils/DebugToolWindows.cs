/*
 * Hides the dock panels of the four debug tool views and later restores them to their earlier
 * visibility. Hide collects each view's parent panel and climbs from each shown one to the
 * outermost group made only of debug panels. It records that group with its current visibility,
 * then hides it. Show restores the recorded entries in reverse order, skipping disposed panels,
 * and clears the record; if nothing was restored, it shows the Locals panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars.Docking;

namespace WelriTia.UI.Utils
{
    /// <summary>Hides / restores the Locals / Watch / Call Stack / Call Tree dock panels.</summary>
    internal sealed class DebugToolWindows
    {
        private static readonly ToolViewType[] Types =
            { ToolViewType.DebugLocals,
              ToolViewType.DebugWatch,
              ToolViewType.DebugCallStack,
              ToolViewType.DebugCallTree };

        private IToolViewManager toolViewManager;

        /// <summary>Hidden dock area plus its prior visibility.</summary>
        private IReadOnlyList<(DockPanel Panel, DockVisibility Visibility)> hidden;

        public DebugToolWindows(IToolViewManager toolViews)
        {
            toolViewManager = toolViews;
            // Starting empty means a Show before any Hide restores nothing and falls back to
            // showing Locals.
            hidden = System.Array.Empty<(DockPanel, DockVisibility)>();
        }

        /// <summary>
        /// A panel counts as shown only when neither it nor its root panel is hidden.
        /// </summary>
        internal static bool IsShown(DockPanel panel) => panel.Visibility != DockVisibility.Hidden && panel.RootPanel.Visibility != DockVisibility.Hidden;

        public void Hide()
        {
            // Views the manager lacks, and panels already disposed, are left out of the set.
            System.Collections.Generic.HashSet<DockPanel> debugPanels = Types.Select(t => toolViewManager[t]?.ParentPanel)
                .Where(p => p is not null && !p.IsDisposed)
                .ToHashSet();

            // A tab group holding only Locals and Watch is hidden as one unit, while a group that
            // also holds another view keeps it visible; Distinct keeps a group reached from two of
            // its panels only once.
            hidden = debugPanels.Where(IsShown)
                .Select(p => PanelToHide(p, debugPanels))
                .Distinct()
                .Select(p => (p, p.Visibility))
                .ToList();

            foreach ((DockPanel p, _) in hidden)
            {
                p.Visibility = DockVisibility.Hidden;
            }
        }

        public void Show()
        {
            var stillHidden = false;

            foreach ((DockPanel p, DockVisibility d) in hidden.Reverse().Where(h => !h.Panel.IsDisposed))
            {
                p.Visibility = d;
                stillHidden = true;
            }

            // Clearing the record makes a second Show without a new Hide restore nothing and bring
            // up Locals again.
            hidden = System.Array.Empty<(DockPanel, DockVisibility)>();

            // Nothing restored: bring up Locals.
            if (!stillHidden)
            {
                toolViewManager[ToolViewType.DebugLocals]?.ParentPanel?.Show();
            }
        }

        /// <summary>Outermost group around the panel whose leaves are all debug panels.</summary>
        private static DockPanel PanelToHide(DockPanel panel, System.Collections.Generic.ISet<DockPanel> debugPanels)
        {
            while (panel.ParentPanel is { } parent && Leaves(parent).All(debugPanels.Contains)) panel = parent;
            return panel;
        }

        /// <summary>All leaves of a (potentially nested) dock group.</summary>
        private static IEnumerable<DockPanel> Leaves(DockPanel panel) =>
            panel.Count == 0 ? new[] { panel } : Enumerable.Range(0, panel.Count).SelectMany(i => Leaves(panel[i]));
    }
}
