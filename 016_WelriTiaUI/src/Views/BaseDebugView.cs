using System;
using Dax.Debugger;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The base of the debugger's tool windows: follows the debug service's session while the view is
    /// open. A started or stopped session is reported through DebugActiveChanged, and a started one as a
    /// reset of its context; the session's own changes come through DebugContextChanged.
    /// </summary>
    public class BaseDebugView : BaseUIView
    {
        private IDebugService debugService;

        internal IDebugSession DebugSession => debugService?.DebugSession;

        /// <summary>
        /// The screen's DPI: Mono's WinForms has no Control.DeviceDpi (the call tree's drawing of its tags
        /// failed with a missing method, which ended the program), so the debug views bind to this one.
        /// </summary>
        internal new int DeviceDpi => (int)Math.Round(ScaledSizeConstraints.ScreenDpi);

        internal override void RegisterView()
        {
            debugService = Program.DI<IDebugService>();
            debugService.DebugActiveChanged += DebugService_DebugActiveChanged;
            debugService.DebugContextChanged += DebugService_DebugContextChanged;
            DebugService_DebugActiveChanged(debugService, EventArgs.Empty);
        }

        internal override void UnregisterView()
        {
            if (debugService == null) return;
            debugService.DebugActiveChanged -= DebugService_DebugActiveChanged;
            debugService.DebugContextChanged -= DebugService_DebugContextChanged;
        }

        private void DebugService_DebugActiveChanged(object sender, EventArgs e)
        {
            DebugActiveChanged(debugService.Active);
            if (debugService.Active) DebugContextChanged(new DebugContextChangedEventArgs(DebugContextChangeType.Reset));
        }

        private void DebugService_DebugContextChanged(object sender, DebugContextChangedEventArgs e) => DebugContextChanged(e);

        internal virtual void DebugActiveChanged(bool isActive) { }

        internal virtual void DebugContextChanged(DebugContextChangedEventArgs e) { }
    }
}
