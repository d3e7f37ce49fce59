using System;
using System.ComponentModel;
using System.Linq;
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.ViewModels
{
    /// <summary>
    /// Lets a view follow the TOM Explorer's selection: while started and enabled, each time the
    /// selection is one object of the tracked type the view's handler gets it. Replay hands the current
    /// selection over again (after the view rebuilt what it highlights).
    /// </summary>
    internal sealed class TomExplorerSelectionTracker
    {
        private readonly ITabularExplorerViewModel explorer;
        private readonly Action<Selection> onSelection;
        private bool started, enabled = true;

        private TomExplorerSelectionTracker(ITabularExplorerViewModel explorer, Action<Selection> onSelection)
        {
            this.explorer = explorer;
            this.onSelection = onSelection;
        }

        public static TomExplorerSelectionTracker ForSingle<T>(ITabularExplorerViewModel explorer, Action<T> handler) where T : class, ITabularNamedObject
            => new(explorer, s => { if (s?.DirectCount == 1 && s.Direct.First() is T one) handler(one); });

        /// <summary>Turning tracking on applies the current selection at once.</summary>
        public bool Enabled
        {
            get => enabled;
            set
            {
                if (enabled == value) return;
                enabled = value;
                Replay();
            }
        }

        public void Start()
        {
            if (started || explorer == null) return;
            started = true;
            explorer.PropertyChanged += Explorer_PropertyChanged;
        }

        public void Stop()
        {
            if (!started) return;
            started = false;
            explorer.PropertyChanged -= Explorer_PropertyChanged;
        }

        public void Replay()
        {
            if (started && enabled) onSelection(explorer.Selection);
        }

        private void Explorer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ITabularExplorerViewModel.Selection)) Replay();
        }
    }
}
