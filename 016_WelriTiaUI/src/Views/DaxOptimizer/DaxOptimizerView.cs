/*
 * Shows the optimizer service's navigation view model in a tool window. A top bar holds an options
 * menu, refresh, the workspace, model and version selectors, upload and a status label, above
 * either a welcome panel or a tabbed model page. Service calls go through RunAsync, which shows
 * failures in an error dialog and then redraws. While the view is registered, view model changes
 * also redraw through UpdateView on the UI thread. UpdateView refills the selectors under the
 * updating flag, so only the user's own picks are written back to the view model.
 */
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.UI.Extensions;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.Views.DaxOptimizer;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The DAX Optimizer tool window: connects to the optimizer service, picks a workspace, model and
    /// model version, uploads the open model as a new model or version, and shows the analysis of the
    /// version on its pages. Before a connection it shows the welcome page.
    /// </summary>
    public class DaxOptimizerView : BaseUIView, IToolView, IDaxOptimizerView
    {
        /// <summary>The analysis pages (tabs) of a model version.</summary>
        public enum Page { Overview, Measures, Issues, CalcItems, Rls }

        private readonly IDaxOptimizerService service;
        private readonly IModelHandlerProvider modelHandlerProvider;
        private readonly IMessageDialogService messages;
        private FlowLayoutPanel bar;
        private DropDownButton btnOptions;
        private ToolStripMenuItem btnReconnect, btnManageAccount;
        private SimpleButton btnRefresh, btnUpload;
        private ComboBoxEdit barWorkspaceSelector, barModelSelector, barVersionSelector;
        private LabelControl barStatus;
        private PanelControl pageWelcome;
        private HyperlinkLabelControl lblWelcome, lblFreeRedemption;
        private XtraTabControl pageModel;
        private XtraTabPage tabCalcItems;
        private CalcItemsPage calcItemsPage;
        /// <summary>
        /// True while UpdateView refills the selectors; Selector_SelectedIndexChanged ignores the
        /// events the refill raises.
        /// </summary>
        private bool updating;

        public ToolViewType Type => ToolViewType.DaxOptimizer;

        public DaxOptimizerView()
        {
            InitializeComponent();
            // In the designer no services are resolved, so the service fields and the calc items
            // page stay null and no first UpdateView runs.
            if (Program.DesignMode) return;
            service = Program.DI<IDaxOptimizerService>();
            modelHandlerProvider = Program.DI<IModelHandlerProvider>();
            messages = Program.DI<IMessageDialogService>();
            calcItemsPage = new CalcItemsPage { Dock = DockStyle.Fill };
            tabCalcItems.Controls.Add(calcItemsPage);
            UpdateView();
        }

        internal IDaxOptimizerNavigationViewModel ViewModel => service.NavigationViewModel;
        internal CalcItemsPage CalcItemsPage => calcItemsPage;
        internal string StatusText => barStatus.Text;
        internal bool ShowsModelPage => pageModel.Visible;

        internal override void RegisterView() => ViewModel.PropertyChanged += ViewModel_PropertyChanged;

        internal override void UnregisterView() => ViewModel.PropertyChanged -= ViewModel_PropertyChanged;

        private void ViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // A change that arrives after disposal is dropped; one raised off the UI thread is
            // marshalled by InvokeIfRequired.
            if (IsDisposed) return;
            this.InvokeIfRequired(UpdateView);
        }

        public void GotoPage(Page page)
        {
            var tab = page == Page.CalcItems ? tabCalcItems : null;
            if (tab != null && pageModel.Visible) pageModel.SelectedTabPage = tab;
        }

        /// <summary>
        /// The Reconnect menu item passes true once connected; the welcome link always passes
        /// false.
        /// </summary>
        internal Task ConnectAsync(bool reauthenticate) => RunAsync(() => service.ConnectAsync(reauthenticate));

        internal Task RefreshAsync() => RunAsync(() => service.RefreshAsync());

        /// <summary>
        /// Uploads the open model: as a new version of the selected model, else as a new model (named
        /// after the open one, obfuscated) under the first contract; then has the version analysed.
        /// Without a connection or a contract the user is told why nothing is uploaded.
        /// </summary>
        internal async Task UploadAsync()
        {
            var nav = ViewModel;
            // The message gives the first reason that applies: no connection, then no contract
            // item; otherwise the generic cannot-upload text is repeated as the details.
            if (!service.CanUpload)
            {
                messages.ShowWarning(Strings.DaxOptimizerCannotUpload,
                    !nav.IsConnected() ? Strings.DaxOptimizerCannotUploadNoConnection
                    : nav.ContractItems.Count == 0 ? Strings.DaxOptimizerCannotUploadMissingContract
                    : Strings.DaxOptimizerCannotUpload);
                return;
            }
            await RunAsync(async () =>
            {
                // With a model selected, the open model becomes its next version; otherwise a new
                // model named after the open database is created under the first contract item.
                if (nav.Model != null)
                    await service.UploadNewVersionAsync(nav.Workspace, nav.Model);
                else
                    await service.UploadNewModelAsync(nav.Workspace, nav.ContractItems[0], modelHandlerProvider.ModelHandler.Model.Database.Name, obfuscate: true);
                // Analysis runs only if the upload returned without an exception; a failure in
                // either call ends in RunAsync's error dialog.
                await service.AnalyzeCurrentModelVersionAsync();
            });
        }

        private async Task RunAsync(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception ex)
            {
                // Any exception is reported with its message in the details text and with the
                // exception itself attached.
                messages.ShowError(Strings.DaxOptimizerError, string.Format(Strings.DaxOptimizerErrorDetails, ex.Message), ex);
            }
            // The redraw follows success and failure alike, so buttons and status show what the
            // service actually reached.
            this.InvokeIfRequired(UpdateView);
        }

        /// <summary>Shows the view model: the selectors and their choices, the status, and the page for the state.</summary>
        private void UpdateView()
        {
            var nav = ViewModel;
            updating = true;
            try
            {
                Fill(barWorkspaceSelector, nav.WorkspaceItems, nav.Workspace, w => w.Name);
                Fill(barModelSelector, nav.ModelItems, nav.Model, m => m.Name);
                Fill(barVersionSelector, nav.ModelVersionItems, nav.ModelVersion, v => v.Name ?? v.FileName);
            }
            finally { updating = false; }

            var connected = nav.IsConnected();
            // A failed status shows the connection error text. A succeeded status shows the user
            // name, plus the version status after a middle dot when there is one (a version status
            // S gives "name · S"). Any other status shows its enum name.
            barStatus.Text = nav.ServiceStatus switch
            {
                ServiceStatus.Failed => nav.ConnectionErrorMessage,
                ServiceStatus.Succeeded => nav.Username + (nav.VersionStatus is { } status ? " · " + status : ""),
                var other => other.ToString(),
            };
            btnReconnect.Text = connected ? DesignerStrings.DaxOptimizerView_btnReconnect_Caption : Strings.Connect;
            btnRefresh.Enabled = btnManageAccount.Enabled = connected;
            // Upload also needs an open model, since UploadAsync may read its database name.
            btnUpload.Enabled = connected && modelHandlerProvider.ModelHandler != null;
            pageWelcome.Visible = !connected;
            pageModel.Visible = connected;
            // The calc items page is refreshed only while connected; when disconnected it keeps
            // its last contents behind the hidden model page.
            if (connected) calcItemsPage.UpdateView(nav);
        }

        private static void Fill<T>(ComboBoxEdit combo, IReadOnlyList<T> items, T current, Func<T, string> text) where T : class
        {
            combo.Properties.Items.Clear();
            foreach (var item in items ?? []) combo.Properties.Items.Add(new SelectorItem<T>(item, text(item)));
            // IndexOf finds the current item, so T's equality decides the match. A current value
            // not in the list gives -1 and leaves nothing selected, as a null list or a null
            // current does. Example: items [A, B, C] with current B select index 1.
            combo.SelectedIndex = items == null || current == null ? -1 : items.ToList().IndexOf(current);
            // A null or empty list disables the selector.
            combo.Enabled = items is { Count: > 0 };
        }

        /// <summary>
        /// Lets the combo box show Text while the selection handler recovers the typed Value by
        /// pattern matching.
        /// </summary>
        private sealed record SelectorItem<T>(T Value, string Text)
        {
            public override string ToString() => Text;
        }

        private void Selector_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (updating) return;
            var nav = ViewModel;
            // The wrapper's type argument tells which selector fired, so one handler serves all
            // three; a null selection matches no case and changes nothing.
            switch (((ComboBoxEdit)sender).SelectedItem)
            {
                case SelectorItem<Workspace> w: nav.Workspace = w.Value; break;
                case SelectorItem<WorkspaceModel> m: nav.Model = m.Value; break;
                case SelectorItem<WorkspaceModelVersion> v: nav.ModelVersion = v.Value; break;
            }
        }

        private void Welcome_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
        {
            // The link target picks the action: "connect" connects without reauthentication,
            // "redeem" opens the redemption code prompt, and any other target is passed as it is
            // to Proc.Start.
            if (e.Link == "connect") _ = ConnectAsync(false);
            else if (e.Link == "redeem") _ = Program.DI<IDaxOptimizerRedemptionCodeService>().ShowRedemptionCodeAsync();
            else Proc.Start(e.Link);
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            var options = new ContextMenuStrip();
            btnReconnect = new ToolStripMenuItem(DesignerStrings.DaxOptimizerView_btnReconnect_Caption, null, (_, _) => _ = ConnectAsync(ViewModel.IsConnected()));
            btnManageAccount = new ToolStripMenuItem(DesignerStrings.DaxOptimizerView_btnManageAccount_Caption, null, (_, _) => Proc.Start(WelriTia.Shared.Services.OnlineResources.DaxOptimizerAppUrl));
            options.Items.AddRange([btnReconnect, btnManageAccount]);
            btnOptions = new DropDownButton { Text = DesignerStrings.DaxOptimizerView_barOptions_Caption, DropDownControl = options, AutoSize = true };
            btnRefresh = new SimpleButton { Text = DesignerStrings.DaxOptimizerView_btnRefresh_Caption, AutoSize = true };
            btnRefresh.Click += (_, _) => _ = RefreshAsync();
            btnUpload = new SimpleButton { Text = DesignerStrings.DaxOptimizerView_btnUpload_Caption, AutoSize = true };
            btnUpload.Click += (_, _) => _ = UploadAsync();
            ComboBoxEdit Selector() { var c = new ComboBoxEdit { Width = 140 }; c.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor; c.SelectedIndexChanged += Selector_SelectedIndexChanged; return c; }
            LabelControl Label(string text) => new LabelControl { Text = text, AutoSizeMode = LabelAutoSizeMode.Horizontal, Margin = new Padding(6, 6, 2, 0) };
            barWorkspaceSelector = Selector();
            barModelSelector = Selector();
            barVersionSelector = Selector();
            barStatus = new LabelControl { AutoSizeMode = LabelAutoSizeMode.Horizontal, Margin = new Padding(6, 6, 2, 0) };
            bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true, WrapContents = true };
            bar.Controls.AddRange([btnOptions, btnRefresh,
                Label(DesignerStrings.DaxOptimizerView_barWorkspaceSelector_Caption), barWorkspaceSelector,
                Label(DesignerStrings.DaxOptimizerView_barModelSelector_Caption), barModelSelector,
                Label(DesignerStrings.DaxOptimizerView_barVersionSelector_Caption), barVersionSelector,
                btnUpload, barStatus]);

            lblWelcome = new HyperlinkLabelControl { Text = DesignerStrings.DaxOptimizerView_lblWelcome_Text, Dock = DockStyle.Top, AutoSizeMode = LabelAutoSizeMode.None, Height = 190, Padding = new Padding(8) };
            lblFreeRedemption = new HyperlinkLabelControl { Text = DesignerStrings.DaxOptimizerView_lblFreeRedemption_Text, Dock = DockStyle.Top, AutoSizeMode = LabelAutoSizeMode.None, Height = 70, Padding = new Padding(8) };
            lblWelcome.Appearance.TextOptions.WordWrap = lblFreeRedemption.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            lblWelcome.HyperlinkClick += Welcome_HyperlinkClick;
            lblFreeRedemption.HyperlinkClick += Welcome_HyperlinkClick;
            pageWelcome = new PanelControl { Dock = DockStyle.Fill, Text = DesignerStrings.DaxOptimizerView_pageWelcome_Caption };
            pageWelcome.Controls.Add(lblFreeRedemption);
            pageWelcome.Controls.Add(lblWelcome);

            tabCalcItems = new XtraTabPage { Text = DesignerStrings.DaxOptimizerView_tabCalcItems_Text };
            pageModel = new XtraTabControl { Dock = DockStyle.Fill, Text = DesignerStrings.DaxOptimizerView_pageModel_Caption, Visible = false };
            pageModel.TabPages.Add(tabCalcItems);

            Controls.Add(pageModel);
            Controls.Add(pageWelcome);
            Controls.Add(bar);
            Name = "DaxOptimizerView";
            Size = new Size(700, 450);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
