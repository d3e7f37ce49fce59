using DevExpress.XtraBars;
using WelriTia.Shared.Mcp;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Services
{
    /// <summary>The MCP server's state as the main form's status bar shows it.</summary>
    internal interface IMcpServerUiService
    {
        /// <summary>
        /// Puts <paramref name="statusItem"/> on <paramref name="statusBar"/>, links it and <paramref name="detailsItem"/>
        /// (Tools > MCP server details) through <paramref name="linker"/>, and starts the server once
        /// <paramref name="form"/> loads when the preferences ask for it.
        /// </summary>
        void Join(Form form, Bar statusBar, BarButtonItem statusItem, BarButtonItem detailsItem, UILinker linker);
    }

    /// <summary>
    /// The status bar item shows whether the server is started or stopped (its tooltip says the same); its menu
    /// starts or stops the server and shows its details, the URL and the token, as Tools > MCP server details does.
    /// The server can be used while the AI module, which registers it, is loaded and the preferences enable it
    /// (Mcp.Enabled); it starts with the program when they also set Mcp.AutoStart.
    /// </summary>
    internal class McpServerUiService(IMcpServerService server, IPreferencesProvider preferencesProvider, IPolicies policies,
        IMessageDialogService messageDialogService, ITelemetry telemetry) : IMcpServerUiService
    {
        private readonly McpUiTelemetry uiTelemetry = new(telemetry);
        private BarButtonItem status;

        private bool CanUse => WelriTiaModule.IsAIModuleLoaded && preferencesProvider.Current.Mcp.Enabled;
        private bool IsRunning => server.State == McpServerState.Running;

        public void Join(Form form, Bar statusBar, BarButtonItem statusItem, BarButtonItem detailsItem, UILinker linker)
        {
            status = statusItem;
            var startStop = new BarButtonItem(statusBar.Manager, Strings.McpMenuStartServer);
            var details = new BarButtonItem(statusBar.Manager, Strings.McpMenuDetails);
            var menu = new PopupMenu(statusBar.Manager);
            menu.AddItems([startStop, details]);
            menu.BeforePopup += (_, _) => startStop.Caption = IsRunning ? Strings.McpMenuStopServer : Strings.McpMenuStartServer;
            menu.Popup += (_, _) => uiTelemetry.DialogOpened(McpUiTrigger.StatusBar);
            statusItem.ButtonStyle = BarButtonStyle.DropDown;
            statusItem.ActAsDropDown = true;
            statusItem.DropDownControl = menu;
            statusItem.Alignment = BarItemLinkAlignment.Right;
            statusBar.AddItem(statusItem);

            linker.Link(statusItem, () => menu.ShowPopup(Control.MousePosition), () => CanUse);
            linker.Link(startStop, () => { if (IsRunning) Stop(McpUiTrigger.StatusBar); else Start(McpUiTrigger.StatusBar); }, () => CanUse);
            linker.Link(details, () => ShowDetails(McpUiTrigger.StatusBar), () => IsRunning);
            linker.Link(detailsItem, () => ShowDetails(McpUiTrigger.Menu), () => IsRunning);
            // the server raises StateChanged on the thread that started or stopped it
            server.StateChanged += (_, _) =>
            {
                if (form.IsHandleCreated) form.BeginInvoke(new Action(() => { ShowState(); linker.Invalidate(); }));
            };
            form.Load += (_, _) =>
            {
                if (CanUse && server.AutoStart) Start(McpUiTrigger.AutoStart);
            };
            ShowState();
        }

        private void ShowState()
        {
            status.Caption = IsRunning ? Strings.McpStatusStarted : Strings.McpStatusStopped;
            status.Hint = IsRunning ? Strings.McpStatusTooltipRunning : Strings.McpStatusTooltipStopped;
        }

        /// <summary>Starts the server on the port of the preferences (or the one the policy pins); a port in use is reported.</summary>
        private void Start(McpUiTrigger trigger)
        {
            try
            {
                server.Start();
                uiTelemetry.ServerStarted(trigger, UserActionOutcome.Success, portConflict: false);
            }
            catch (McpPortInUseException ex)
            {
                uiTelemetry.ServerStarted(trigger, UserActionOutcome.Failure, portConflict: true);
                var message = policies.McpPort.HasValue ? Strings.McpServerPortLockedInUseError : Strings.McpServerPortInUseError;
                messageDialogService.ShowError(Strings.McpServerDialogTitle, string.Format(message, ex.Port));
            }
            catch (InvalidOperationException ex)
            {
                // disabled by policy, or AI blocked without a licence
                uiTelemetry.ServerStarted(trigger, UserActionOutcome.Failure, portConflict: false);
                messageDialogService.ShowError(Strings.McpServerDialogTitle, ex.Message);
            }
        }

        private async void Stop(McpUiTrigger trigger)
        {
            uiTelemetry.ServerStopped(trigger);
            await server.StopAsync();
        }

        private void ShowDetails(McpUiTrigger trigger)
        {
            uiTelemetry.DialogOpened(trigger);
            using var dialog = new McpServerDetailsDialog(server.ServerUrl, server.EnsureToken());
            messageDialogService.ShowCustomDialog(Strings.McpServerDialogTitle, dialog);
        }
    }
}
