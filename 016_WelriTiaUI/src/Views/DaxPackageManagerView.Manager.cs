/*
 * Lists DAX packages from the package service and installs or removes them on the open model.
 * Reload cancels the previous list load and starts LoadListAsync for the checked tab, the trimmed
 * search text and the prerelease setting; that load fills the tile grid. A new data source
 * refocuses the shown package, and focus changes call ShowDetails, which cancels the previous
 * detail load and starts LoadVersionsAsync to fill the version combo. Picking a version updates
 * the install button and fetches that version's metadata, while install, remove and update-all
 * change the model through the service and then reload. Loading and DetailsLoading expose the
 * latest loads so callers can await them.
 */
#nullable enable
using DaxLib.Packaging;
using DevExpress.Utils.Html;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Tile;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.Shared.ViewModels;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.UI.Extensions;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// The DAX package manager tool window: browse (search) the package registry, list the packages
    /// installed in the model and those with updates; for the selected package pick a version and
    /// install (or update to) it, or remove it.
    /// </summary>
    public partial class DaxPackageManagerView
    {
        private DevExpress.XtraEditors.HtmlContentControl htmlContentControl_PackageDetails;
        private DevExpress.Utils.Layout.StackPanel stackPanel_Downloads;
        private DevExpress.XtraEditors.LabelControl labelControl_DownloadsIcon;
        private DevExpress.XtraEditors.LabelControl labelControl_Downloads;
        private DevExpress.Utils.Layout.StackPanel stackPanel_Owners;
        private DevExpress.XtraEditors.LabelControl labelControl_OwnersIcon;
        private DevExpress.XtraEditors.ComboBoxEdit comboBoxEdit_Version;
        private DevExpress.XtraEditors.CheckButton checkButton_Updates;
        private DevExpress.XtraEditors.CheckEdit checkEdit_ShowPreview;
        private DevExpress.XtraEditors.SearchControl searchControl;
        private DevExpress.XtraEditors.CheckButton checkButton_Installed;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl;
        private BetterFlyoutPanel flyoutPanel_GridLoading;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_GridLoading;
        private DevExpress.XtraEditors.LabelControl labelControl_GridLoading;
        private DevExpress.XtraEditors.PanelControl panelControl_Left;
        private DevExpress.XtraGrid.GridControl gridControl_Packages;
        private DevExpress.XtraGrid.Views.Tile.TileView tileView_Packages;
        private DevExpress.Utils.Html.HtmlTemplate Browse;
        private DevExpress.Utils.Html.HtmlTemplate Installed;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Left;
        private DevExpress.XtraEditors.CheckButton checkButton_Browse;
        private BetterFlyoutPanel flyoutPanel_DetailLoading;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_DetailLoading;
        private DevExpress.XtraEditors.LabelControl labelControl_DetailLoading;
        private DevExpress.XtraEditors.PanelControl panelControl_Right;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_PkgDetails;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Header;
        private DevExpress.XtraEditors.LabelControl labelControl_PackageId;
        private DevExpress.XtraEditors.PictureEdit pictureEdit_PkgIcon;
        private DevExpress.Utils.Layout.StackPanel stackPanel_Provider;
        private DevExpress.XtraEditors.LabelControl labelControl_ProviderIcon;
        private DevExpress.XtraEditors.LabelControl labelControl_Provider;
        private DevExpress.Utils.Layout.TablePanel tablePanel_Version;
        private DevExpress.XtraEditors.LabelControl labelControl_InstalledVersion;
        private RoundButton roundButton_Install;
        private DevExpress.XtraEditors.LabelControl labelControl_Version;
        private RoundButton roundButton_Remove;
        private DevExpress.XtraEditors.LabelControl labelControl_Installed;
        private DevExpress.Utils.Layout.TablePanel tablePanel_Right;
        private DevExpress.XtraEditors.CheckedComboBoxEdit checkedComboBoxEdit_Providers;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private RoundButton roundButton_UpdateAll;
        private BetterFlyoutPanel flyoutPanel_Error;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Error;
        private DevExpress.XtraEditors.LabelControl labelControl_Error;
        private BetterFlyoutPanel flyoutPanel_Copied;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel_Copied;
        private DevExpress.XtraEditors.LabelControl labelControl_Copied;

        /// <summary>The list the tab buttons choose.</summary>
        internal enum PackageTab { Browse, Installed, Updates }

        /// <summary>
        /// Null-forgiven because the designer path returns before they are assigned; outside the
        /// designer the constructor sets all three.
        /// </summary>
        private readonly IDaxPackageManagerService packageManager = null!;
        private readonly IModelHandlerProvider modelHandlerProvider = null!;
        private readonly IMessageDialogService messages = null!;
        /// <summary>
        /// Each holds the token source of the latest load of its kind. A new load cancels the
        /// previous one, so an older response that finishes late cannot overwrite a newer one.
        /// </summary>
        private CancellationTokenSource? listLoading, detailLoading;
        /// <summary>
        /// The package whose details are shown, or null when none is focused; the version handlers
        /// compare against it to drop stale results.
        /// </summary>
        private DaxLibInfo? selected;
        /// <summary>
        /// Versions of the shown package, newest first, filtered by the prerelease setting; the
        /// version combo's item indexes match this list one for one.
        /// </summary>
        private IReadOnlyList<PackageVersion> versions = [];
        /// <summary>
        /// Hides the copied beak 1.5 seconds after the last copy.
        /// </summary>
        private readonly System.Windows.Forms.Timer copiedTimer = new() { Interval = 1500 };

        public WelriTia.UI.Utils.ToolViewType Type => WelriTia.UI.Utils.ToolViewType.DaxPackageManager;

        public DaxPackageManagerView()
        {
            InitializeComponent();
            if (Program.DesignMode) return;
            packageManager = Program.DI<IDaxPackageManagerService>();
            modelHandlerProvider = Program.DI<IModelHandlerProvider>();
            messages = Program.DI<IMessageDialogService>();
            copiedTimer.Tick += (_, _) => { copiedTimer.Stop(); flyoutPanel_Copied.HideBeakForm(); };
        }

        /// <summary>
        /// Installed takes precedence over Updates, and Browse is the fallback when neither is
        /// checked.
        /// </summary>
        internal PackageTab Tab => checkButton_Installed.Checked ? PackageTab.Installed : checkButton_Updates.Checked ? PackageTab.Updates : PackageTab.Browse;

        /// <summary>The packages listed, as the tiles show them.</summary>
        internal IReadOnlyList<DaxLibInfo> Packages => gridControl_Packages.DataSource as IReadOnlyList<DaxLibInfo> ?? [];

        /// <summary>The list's last load (a test or a caller awaits it).</summary>
        internal Task Loading { get; private set; } = Task.CompletedTask;
        internal Task DetailsLoading { get; private set; } = Task.CompletedTask;

        /// <summary>The error the view shows last (empty while none is shown).</summary>
        internal string ErrorText => flyoutPanel_Error.IsPopupOpen ? labelControl_Error.Text : "";

        private ITabularModelHandler? Handler => modelHandlerProvider.ModelHandler;
        /// <summary>
        /// Zero when no model is open.
        /// </summary>
        private int CompatibilityLevel => Handler?.Model.Database.CompatibilityLevel ?? 0;

        protected override void InitView()
        {
            base.InitView();
            // The first list load happens when the view is initialised, not in the constructor.
            Reload();
        }

        internal override void RegisterView()
        {
            // Loading or unloading a model changes which packages are installed and whether
            // installing is possible, so the list reloads.
            modelHandlerProvider.ModelLoaded += ModelChanged;
            modelHandlerProvider.ModelUnloaded += ModelChanged;
        }

        internal override void UnregisterView()
        {
            modelHandlerProvider.ModelLoaded -= ModelChanged;
            modelHandlerProvider.ModelUnloaded -= ModelChanged;
        }

        private void ModelChanged(object? sender, EventArgs e) => this.InvokeIfRequired(Reload);

        /// <summary>Lists the current tab's packages again (the search text filters them).</summary>
        internal void Reload()
        {
            // Cancelling first makes the running load drop its results. The search text is
            // trimmed, so a search of only spaces behaves like an empty one.
            listLoading?.Cancel();
            listLoading = new CancellationTokenSource();
            Loading = LoadListAsync(Tab, searchControl.Text?.Trim() ?? "", checkEdit_ShowPreview.Checked, listLoading.Token);
        }

        private async Task LoadListAsync(PackageTab tab, string search, bool prerelease, CancellationToken cancellationToken)
        {
            // An error left from an earlier load is cleared before the new one starts.
            flyoutPanel_Error.HidePopup();
            flyoutPanel_GridLoading.ShowPopup();
            try
            {
                var level = CompatibilityLevel;
                // Without an open model the installed list is empty, so Browse marks nothing as
                // installed and the Installed and Updates tabs list nothing.
                var installed = Handler is { } handler ? packageManager.GetInstalledPackages(handler.Model) : [];
                List<DaxLibInfo> items;
                if (tab == PackageTab.Browse)
                {
                    var found = await packageManager.SearchAsync(search, prerelease, cancellationToken);
                    items = found.Select(m =>
                    {
                        // The position in the installed list links a search result to its
                        // installed key. FindIndex gives -1 when the package is not installed, so
                        // 0 is passed then, and the 1-based position otherwise. Example: the third
                        // installed package has index 2, so 3 and its key are passed.
                        var index = installed.ToList().FindIndex(k => k.PackageId == m.PackageId);
                        return (DaxLibInfo)new DaxLibQueryInfo(m, index + 1, index < 0 ? null : installed[index], Handler != null, level);
                    }).ToList();
                }
                else
                {
                    items = [];
                    foreach (var (key, index) in installed.Select((k, i) => (k, i)))
                    {
                        // On the installed tabs, the search is a local, case-insensitive substring
                        // match on the package id.
                        if (search.Length > 0 && key.PackageId.ToString().IndexOf(search, StringComparison.OrdinalIgnoreCase) < 0) continue;
                        var info = new DaxLibInstallInfo(index + 1, key, null, level);
                        // A cancellation exception escapes this catch and ends the whole load
                        // through the outer cancelled filter.
                        try
                        {
                            // The newest version is the maximum of the registry's versions, with
                            // prereleases counted only when shown. An empty result falls back to
                            // the installed version. Example: installed 1.0.0 with registry
                            // versions 1.0.0 and 1.2.0 gives 1.2.0.
                            var latest = (await packageManager.GetVersionsAsync(key.PackageId, cancellationToken))
                                .Where(v => prerelease || !v.IsPrerelease).DefaultIfEmpty(key.Version).Max();
                            info.LatestMetadata = await packageManager.GetMetadataAsync(key.PackageId, latest, cancellationToken);
                            // When the newest version is the installed one, its metadata serves
                            // for both, which saves a second request.
                            if (latest == key.Version) info.InstalledMetadata = info.LatestMetadata;
                        }
                        catch (Exception ex) when (!cancellationToken.IsCancellationRequested)
                        {
                            // The package is still listed as installed; only its newest version is unknown.
                            ShowError(string.Format(Strings.DaxPackageManager_FailedToCheckForUpdates, ex.Message));
                        }
                        // Installed lists every matching package; Updates keeps only those whose
                        // HasUpdate holds after the latest metadata above.
                        if (tab == PackageTab.Installed || info.HasUpdate) items.Add(info);
                    }
                }
                // A load cancelled while awaiting must not replace the list that a newer load
                // owns.
                if (cancellationToken.IsCancellationRequested) return;
                gridControl_Packages.DataSource = items;
                // Update all needs the Updates tab, an open model and at least one listed package
                // that has an update and is compatible with the model's level.
                roundButton_UpdateAll.Enabled = tab == PackageTab.Updates && Handler != null && items.Any(i => i.HasUpdate && i.UdfCompatible);
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested) { }
            catch (Exception ex)
            {
                // A failed load empties the grid rather than leaving the previous tab's packages
                // in place.
                gridControl_Packages.DataSource = new List<DaxLibInfo>();
                ShowError(string.Format(Strings.DaxPackageManager_SearchFailed, ex.Message));
            }
            finally
            {
                // A cancelled load leaves the flyout to the load that replaced it, so the newer
                // load's indicator stays up.
                if (!cancellationToken.IsCancellationRequested) flyoutPanel_GridLoading.HidePopup();
            }
        }

        private void ShowError(string message)
        {
            labelControl_Error.Text = message;
            flyoutPanel_Error.ShowPopup();
        }

        private void ShowDetails(DaxLibInfo? info)
        {
            // Assigned before cancelling, so version responses still in flight compare against the
            // new package.
            selected = info;
            // Cancelling also ends pending metadata requests, since the version handler takes its
            // token from detailLoading.
            detailLoading?.Cancel();
            tableLayoutPanel_PkgDetails.Visible = info != null;
            // With no package focused, the detail panel hides and no new load starts;
            // detailLoading keeps its cancelled source.
            if (info == null) return;
            detailLoading = new CancellationTokenSource();
            // The details first show the listing's data; a picked version later swaps in that
            // version's metadata.
            var details = new DaxLibDetails(info);
            htmlContentControl_PackageDetails.DataContext = details;
            labelControl_PackageId.Text = info.PackageId;
            labelControl_Provider.Text = info.Provider;
            labelControl_Downloads.Text = info.Downloads;
            stackPanel_Downloads.Visible = info.Downloads != null;
            labelControl_InstalledVersion.Text = info.InstalledVersion ?? "";
            labelControl_Installed.Visible = labelControl_InstalledVersion.Visible = info.IsInstalled;
            roundButton_Remove.Visible = info.IsInstalled;
            // Remove is shown for any installed package but is enabled only while a model is open.
            roundButton_Remove.Enabled = info.IsInstalled && Handler != null;
            DetailsLoading = LoadVersionsAsync(info, checkEdit_ShowPreview.Checked, detailLoading.Token);
        }

        private async Task LoadVersionsAsync(DaxLibInfo info, bool prerelease, CancellationToken cancellationToken)
        {
            flyoutPanel_DetailLoading.ShowPopup();
            // The combo and the install button are cleared first, so nothing from the previous
            // package can be installed while versions load.
            comboBoxEdit_Version.Properties.Items.Clear();
            roundButton_Install.Enabled = false;
            try
            {
                // Sorted newest first, so index 0 is the newest allowed version.
                versions = (await packageManager.GetVersionsAsync(PackageId.Parse(info.PackageId), cancellationToken))
                    .Where(v => prerelease || !v.IsPrerelease).OrderByDescending(v => v).ToList();
                if (cancellationToken.IsCancellationRequested) return;
                foreach (var v in versions) comboBoxEdit_Version.Properties.Items.Add(v.ToNormalizedString());
                var preselect = info.LatestVersion ?? info.Version;
                // Preselects the package's latest version, else its listed version. When neither
                // is in the list, FindIndex gives -1 and Math.Max picks index 0, the newest.
                // Example: versions [2.0, 1.5, 1.0] with latest 1.5 select index 1.
                comboBoxEdit_Version.SelectedIndex = Math.Max(0, versions.ToList().FindIndex(v => v.ToNormalizedString() == preselect));
                // The same version picked again raises no change: the button still follows the package shown.
                UpdateInstallButton();
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested) { }
            catch (Exception ex)
            {
                ShowError(string.Format(Strings.DaxPackageManager_FailedToFetchPackageVersions, ex.Message));
            }
            finally
            {
                if (!cancellationToken.IsCancellationRequested) flyoutPanel_DetailLoading.HidePopup();
            }
        }

        /// <summary>
        /// Null while nothing is picked or while the index lies past the version list.
        /// </summary>
        internal PackageVersion? SelectedVersion => comboBoxEdit_Version.SelectedIndex >= 0 && comboBoxEdit_Version.SelectedIndex < versions.Count ? versions[comboBoxEdit_Version.SelectedIndex] : null;

        /// <summary>
        /// Install, update or downgrade, by the picked version against the installed one; a package's
        /// functions need a model at a compatibility level that has DAX user-defined functions.
        /// </summary>
        private void UpdateInstallButton()
        {
            var version = SelectedVersion;
            var installed = selected?.InstalledKey?.Version;
            // Compares the picked version with the installed one: nothing installed gives Install,
            // a newer pick Update, an older pick Downgrade, and an equal pick Installed.
            roundButton_Install.Text = installed == null ? Strings.DaxPackageManager_Install
                : version > installed ? Strings.DaxPackageManager_Update
                : version < installed ? Strings.DaxPackageManager_Downgrade
                : Strings.DaxPackageManager_Installed;
            // Enabled only for a picked version that differs from the installed one, with a model
            // open and the package compatible with the model's level.
            roundButton_Install.Enabled = selected != null && version != null && version != installed && Handler != null && selected.UdfCompatible;
            roundButton_Install.ToolTip = selected?.CompatibilityLevelUdfTooltip;
        }

        private async void comboBoxEdit_Version_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The button is updated first, even when no metadata fetch follows.
            UpdateInstallButton();
            if (selected == null || SelectedVersion is not { } version) return;
            // A request given up (another package or version shown) may end in any exception here.
            var cancellationToken = detailLoading?.Token ?? default;
            try
            {
                var metadata = await packageManager.GetMetadataAsync(PackageId.Parse(selected.PackageId), version, cancellationToken);
                // The response is applied only if the same package and version are still shown
                // when it arrives; otherwise it is dropped.
                if (selected?.PackageId == metadata.PackageId.ToString() && SelectedVersion == version)
                    htmlContentControl_PackageDetails.DataContext = new DaxLibDetails(metadata);
            }
            catch (Exception) when (cancellationToken.IsCancellationRequested) { }
            catch (Exception ex)
            {
                ShowError(string.Format(Strings.DaxPackageManager_FailedToDownloadPackageDetails, ex.Message));
            }
        }

        internal async Task InstallSelectedAsync()
        {
            // Checks the button's enabled state as well, so a call from code obeys the same rules
            // as a click.
            if (selected == null || SelectedVersion is not { } version || Handler is not { } handler || !roundButton_Install.Enabled) return;
            // Disabled during the install so a second click cannot start another; the reload
            // afterwards rebuilds the details and the button.
            roundButton_Install.Enabled = false;
            try
            {
                // The key combines the service's provider, the shown package id and the picked
                // version.
                await packageManager.InstallAsync(handler, new Te3PackageKey(packageManager.Provider, PackageId.Parse(selected.PackageId), version));
            }
            catch (Exception ex)
            {
                messages.ShowError(Strings.DaxPackageManager_FailedToInstallPackage, ex.Message, ex);
            }
            // The list reloads after success and failure alike, so the installed state follows the
            // model.
            Reload();
        }

        internal void RemoveSelected()
        {
            // Only an installed package can be removed, and only while a model is open.
            if (selected is not { IsInstalled: true } || Handler is not { } handler) return;
            try
            {
                packageManager.Remove(handler, PackageId.Parse(selected.PackageId));
            }
            catch (Exception ex)
            {
                messages.ShowError(Strings.DaxPackageManager_FailedToRemovePackage, ex.Message, ex);
            }
            Reload();
        }

        private async void roundButton_Install_Click(object sender, EventArgs e) => await InstallSelectedAsync();

        private void roundButton_Remove_Click(object sender, EventArgs e) => RemoveSelected();

        private async void roundButton_UpdateAll_Click(object sender, EventArgs e)
        {
            if (Handler is not { } handler) return;
            roundButton_UpdateAll.Enabled = false;
            // The loading flyout reads as updating until the loop ends, then returns to its
            // designer caption.
            labelControl_GridLoading.Text = Strings.DaxPackageManager_Updating;
            // The matching packages are copied before the first await, so the set to update is
            // fixed. Only packages with an update, a latest key and compatibility with the model's
            // level are installed, one at a time.
            foreach (var info in Packages.Where(i => i.HasUpdate && i.UdfCompatible && i.LatestKey != null).ToList())
            {
                try
                {
                    await packageManager.InstallAsync(handler, info.LatestKey!);
                }
                catch (Exception ex)
                {
                    messages.ShowError(Strings.DaxPackageManager_FailedToUpdateDaxPackages, ex.Message, ex);
                    // The first failure stops the remaining updates; packages already updated stay
                    // updated.
                    break;
                }
            }
            labelControl_GridLoading.Text = DesignerStrings.DaxPackageManagerView_labelControl_GridLoading_Text;
            Reload();
        }

        private void checkButton_Tab_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking the previous tab raises this too: only the newly checked one reloads.
            if (sender is CheckButton { Checked: true } && !Program.DesignMode && packageManager != null) Reload();
        }

        private void checkEdit_ShowPreview_CheckedChanged(object sender, EventArgs e) => Reload();

        private void searchControl_TextChanged(object sender, EventArgs e) => Reload();

        private void searchControl_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter reloads at once; Escape clears a non-empty search, which reloads through
            // TextChanged. Both suppress the key press.
            if (e.KeyCode == Keys.Enter) { Reload(); e.SuppressKeyPress = true; }
            else if (e.KeyCode == Keys.Escape && !string.IsNullOrEmpty(searchControl.Text)) { searchControl.Text = ""; e.SuppressKeyPress = true; }
        }

        private void tileView_Packages_CustomItemTemplate(object sender, TileViewCustomItemTemplateEventArgs e)
            => e.Template = Tab == PackageTab.Browse ? Browse : Installed;

        private void tileView_Packages_FocusedRowObjectChanged(object sender, EventArgs e)
            => ShowDetails(tileView_Packages.GetFocusedRow() as DaxLibInfo);

        /// <summary>
        /// A click on any element of a tile focuses its row, which shows its details through
        /// FocusedRowObjectChanged.
        /// </summary>
        private void tileView_Packages_HtmlElementMouseClick(object sender, TileViewHtmlElementMouseEventArgs e)
            => tileView_Packages.FocusedRowHandle = e.RowHandle;

        private void gridControl_Packages_DataSourceChanged(object sender, EventArgs e)
        {
            // The package shown stays selected when it is still listed.
            var index = Packages.ToList().FindIndex(p => p.PackageId == selected?.PackageId);
            // If the shown package is no longer listed, FindIndex gives -1 and the first tile is
            // focused; an empty list focuses nothing, which hides the details. Example: the shown
            // package found at index 3 stays focused at row 3.
            tileView_Packages.FocusedRowHandle = Packages.Count == 0 ? -1 : Math.Max(0, index);
            // Called directly, so the details follow the new list's object even when the focused
            // row number is unchanged.
            ShowDetails(tileView_Packages.GetFocusedRow() as DaxLibInfo);
        }

        // The tiles cover the grid; while the list loads or is empty the loading and error flyouts say so.
        private void gridControl_Packages_PaintEx(object sender, DevExpress.XtraGrid.PaintExEventArgs e) { }

        private void labelControl_ClickToCopy(object sender, MouseEventArgs e)
        {
            // Only a control with non-empty text is copied.
            if (sender is not Control { Text: { Length: > 0 } text }) return;
            Clipboard.SetText(text);
            flyoutPanel_Copied.ShowBeakForm();
            copiedTimer.Stop();
            // Stopping before starting restarts the countdown, so repeated copies keep the beak up
            // until 1.5 seconds after the last one.
            copiedTimer.Start();
        }

        private void htmlContentControl_PackageDetails_SelectedTextChanged(object sender, EventArgs e) { }

        private void htmlContentControl_PackageDetails_KeyDown(object sender, KeyEventArgs e)
        {
            // Ctrl+C copies the shown details' whole description, not a selection.
            if (e.Control && e.KeyCode == Keys.C && htmlContentControl_PackageDetails.DataContext is DaxLibDetails { Description: { Length: > 0 } description })
            {
                Clipboard.SetText(description);
                e.Handled = true;
            }
        }

        /// <summary>
        /// A click gives the details focus, so the Ctrl+C handler receives key presses.
        /// </summary>
        private void htmlContentControl_PackageDetails_MouseClick(object sender, MouseEventArgs e) => htmlContentControl_PackageDetails.Focus();

        private void comboBoxEdit_Version_MouseClick(object sender, MouseEventArgs e) => comboBoxEdit_Version.ShowPopup();

        /// <summary>
        /// The installed version label keeps the combo's width, whichever of the two is resized.
        /// </summary>
        private void comboBoxEdit_Version_Resize(object sender, EventArgs e) => labelControl_InstalledVersion.Width = comboBoxEdit_Version.Width;

        private void labelControl_InstalledVersion_Resize(object sender, EventArgs e) => labelControl_InstalledVersion.Width = comboBoxEdit_Version.Width;

        /// <summary>
        /// Keeps the icon square.
        /// </summary>
        private void pictureEdit_PkgIcon_Resize(object sender, EventArgs e) => pictureEdit_PkgIcon.Width = pictureEdit_PkgIcon.Height;

        private void tableLayoutPanel_Left_Resize(object sender, EventArgs e) => searchControl.Width = tableLayoutPanel_Left.ClientSize.Width;

        /// <summary>
        /// A double-click resets the splitter to the middle.
        /// </summary>
        private void splitContainerControl_DoubleClick(object sender, EventArgs e) => splitContainerControl.SplitterPosition = splitContainerControl.Width / 2;
    }
}
