using System.Reflection;
using DevExpress.XtraBars;
using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;

namespace WelriTia
{
    /// <summary>
    /// The main form's start: the constructor, the bar items Main.cs declares and the designer doesn't
    /// create, the status bar texts, and the reaction to the licence check.
    /// </summary>
    public partial class Main
    {
        public Main()
        {
            // Registrations of IMainForm, IBarManagerProvider, IApp and IUiApp read these two, so they
            // are set before anything is resolved.
            Singleton = this;
            App = new App(this);

            InitializeComponent();
            // the bar manager hosts the tool windows' dock panels on the form's dock manager
            barManager.DockManager ??= dockManager;
            CreateBarItems();
            if (Program.DesignMode) return;

            telemetry = Program.DI<ITelemetry>();
            messageDialogService = Program.DI<IMessageDialogService>();
            activationFlow = Program.DI<IActivationFlow>();
            featureSwitches = Program.DI<IFeatureSwitchService>();
            macrosService = Program.DI<IMacrosService>();
            toolViewManager = Program.DI<IToolViewManager>();
            viewService = Program.DI<IViewService>();
            viewService.RegisterDocumentsHost(this);
            debugService = Program.DI<IDebugService>();
            debugToolWindows = new DebugToolWindows(toolViewManager);
            notificationService = Program.DI<INotificationService>();
            actionManager = Program.DI<IActionManager>();
            uiInvalidator = Program.DI<UI.IUiInvalidator>();
            preferencesService = Program.DI<IPreferencesService>();
            metricViewImportService = Program.DI<IMetricViewImportService>();
            mcpServerUiService = Program.DI<IMcpServerUiService>();
            mruManager = Program.DI<IMruManager>();
            es = Program.DI<IEditService>();
            FindReplaceService = Program.DI<IFindReplaceDialogService>();
            UILinker = (UILinker)Program.DI<IUILinker>();
            documentTracker = new WelriTia.Utils.DocumentTracker(documentManager);
            statusBarColorizer = new StatusBarColorizer(barStatus);

            activationFlow.ActivationStateChanged += ActivationFlow_ActivationStateChanged;
            notificationService.ShowNotification += (_, e) => BeginInvoke(new Action(() => ShowToast(e.Message)));
            LinkCommands();
            DisableUnlinkedCommands();
        }

        public BarManager BarManager => barManager;
        public PopupMenu TomContextMenu => popTomContext;
        internal UILinker UILinker { get; private set; }

        public string Status { get => statusText.Caption; set => statusText.Caption = value; }
        public string StatusSelection { get => barStatusSelection.Caption; set => barStatusSelection.Caption = value; }
        public string StatusConnection { get => barStatusConnection.Caption; set => barStatusConnection.Caption = value; }
        public string StatusEditor { get => barStatusEditor.Caption; set => barStatusEditor.Caption = value; }
        public string StatusBpa { get => barStatusBpa.Caption; set => barStatusBpa.Caption = value; }

        DevExpress.XtraBars.Docking2010.DocumentManager DevExpress.XtraBars.Docking2010.IDocumentsHostWindow.DocumentManager => documentManager;
        bool DevExpress.XtraBars.Docking2010.IDocumentsHostWindow.DestroyOnRemovingChildren => true;

        /// <summary>
        /// Hands the running licence check to the start-up telemetry, which reports once the state is
        /// known (or after its deadline).
        /// </summary>
        internal void StartupTelemetry(Task activationTask, TimeSpan startupTime)
        {
            Status = Strings.CheckingLicenseMessage;
            startupTelemetry = new ApplicationStartupTelemetry(telemetry, activationFlow, startupTime);
            startupTelemetry.Start(activationTask, TaskScheduler.FromCurrentSynchronizationContext(), ApplicationStartupTelemetry.DefaultTimeout);
        }

        private void ActivationFlow_ActivationStateChanged(object sender, EventArgs e)
        {
            if (IsHandleCreated) BeginInvoke(new Action(OnActivationStateChanged));
        }

        /// <summary>
        /// Shows the licence state in the title. Without a valid licence the program can't be used: the
        /// user is told that activation is required and the main window closes.
        /// </summary>
        private void OnActivationStateChanged()
        {
            startupTelemetry?.OnActivationStateChanged();
            Status = "";
            var state = activationFlow.State;
            UpdateTitle();
            if (IsLicensed || suspendActivationStateChange || state == ActivationState.NotChecked || licenseInvalidCloseRequest) return;

            licenseInvalidCloseRequest = true;
            Update(); // the window is painted before the message covers it
            messageDialogService.ShowError(Strings.ManualActivationRequiredTitle, Strings.ManualActivationRequiredText);
            Close();
        }

        /// <summary>The title: the open model (its source as the preferences say, "*" for unsaved changes), the product and the licence state.</summary>
        private void UpdateTitle()
        {
            var models = Program.DI<IModelManagerService>();
            Text = (models.IsModelLoaded ? models.GetModelTitle() + (models.IsDirty ? "*" : "") + " - " : "")
                + DesignerStrings.Main_this_Text
                + (UiPreferences.Current.HideVersionNumber ? "" : string.Format(VersionFormat, PublicVersion.DisplayBuild))
                + (IsLicensed ? "" : string.Format(ActivationStringFormat, Strings.NotActivated));
        }

        private bool IsLicensed => activationFlow.State is ActivationState.Activated or ActivationState.SeatReservationExpired;

        private void Main_Load(object sender, EventArgs e)
        {
            if (Program.DesignMode) return;
            UILinker.Invalidate();
            // A licence state reached before the window had its handle was not shown yet: it is shown once
            // the window is.
            if (activationFlow.State != ActivationState.NotChecked) BeginInvoke(new Action(OnActivationStateChanged));
        }

        /// <summary>Once the main window is really closing, work posted to the UI thread is refused.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (!e.Cancel && !Program.DesignMode) Program.DI<IUiService>().IsClosing = true;
        }

        /// <summary>A notification of the program's services shows as the form's toast, the message as its body.</summary>
        private void ShowToast(string message)
        {
            var toast = (DevExpress.XtraBars.ToastNotifications.ToastNotification)toastNotificationsManager.Notifications[0];
            toast.Body = message;
            toastNotificationsManager.ShowNotification(toast);
        }

        /// <summary>Help > About: the one About window, shown over the main form.</summary>
        private void ShowAbout()
        {
            if (_aboutForm == null || _aboutForm.IsDisposed) _aboutForm = new UI.Dialogs.AboutForm();
            _aboutForm.ShowDialog(this);
        }

        private void Main_Resize(object sender, EventArgs e)
        {
            if (WindowState != FormWindowState.Minimized) lastNonMinimizedState = WindowState;
        }

        /// <summary>
        /// Creates every bar item field that the designer leaves null, named after its field and captioned
        /// with its "{name}Caption" string where Strings has one, and puts the commands into the main menu by
        /// their name's prefix.
        /// </summary>
        private void CreateBarItems()
        {
            // Field names and string names differ in case at times (menuFile, MenuFileCaption); no two strings differ only in case.
            Strings.ResourceManager.IgnoreCase = true;
            var fields = typeof(Main).GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                .Where(f => typeof(BarItem).IsAssignableFrom(f.FieldType) && f.GetValue(this) == null);
            foreach (var field in fields)
            {
                var item = (BarItem)Activator.CreateInstance(field.FieldType);
                item.Name = field.Name;
                item.Caption = Strings.ResourceManager.GetString(field.Name + "Caption", Strings.Culture) ?? field.Name;
                item.Hint = Strings.ResourceManager.GetString(field.Name + "TipText", Strings.Culture);
                barManager.Items.Add(item);
                field.SetValue(this, item);
            }
            popTomContext = new PopupMenu(components) { Manager = barManager };
            daxFormatOptionsMenu = new PopupMenu(components) { Manager = barManager };
            popImpersonation = new PopupMenu(components) { Manager = barManager };
            _daxQueryKeepSortingFilteringOptionsMenu = new PopupMenu(components) { Manager = barManager };

            var menus = new (BarSubItem Menu, string[] Prefixes)[]
            {
                (menuFile, ["File"]), (menuEdit, ["Edit", "Document"]), (menuView, []), (menuModel, ["TomExplorer"]),
                (menuQuery, ["DaxQuery", "_daxQuery"]), (menuDaxScript, ["DaxScript", "dax"]), (menuCSharpScript, ["CSharp"]),
                (menuPivotGrid, ["pivotGrid"]), (menuDiagram, ["Diagram"]), (menuTablePreview, ["TablePreview"]),
                (menuDebug, ["Debug"]), (menuTools, ["Tools", "tools"]), (menuWindow, []), (menuHelp, ["Help"])
            };
            foreach (var (menu, prefixes) in menus)
            {
                menu.Caption = menu.Name.Substring("menu".Length);
                barMainMenu.AddItem(menu);
                foreach (var item in barManager.Items.OfType<BarItem>().Where(i => i is not BarSubItem && prefixes.Any(p => i.Name.StartsWith(p, StringComparison.Ordinal))).ToList())
                    menu.AddItem(item);
            }
            menuWindow.AddItems([menuAutoDocuments, menuAutoWorkspaces, menuWindowTheme, menuWindowPalette, menuWindowLanguage]);
            menuView.AddItems([menuDebugView, menuViewToolbars, menuAutoToolbars]);
        }

        /// <summary>A command button that no behaviour is linked to stays disabled (the palette menu applies its palettes itself).</summary>
        private void DisableUnlinkedCommands()
        {
            foreach (var field in typeof(Main).GetFields(BindingFlags.Instance | BindingFlags.NonPublic).Where(f => typeof(BarButtonItem).IsAssignableFrom(f.FieldType) && f.FieldType != typeof(CustomSkinPaletteDropDownButtonItem)))
                if (field.GetValue(this) is BarButtonItem item && !UILinker.IsLinked(item)) item.Enabled = false;
        }

        /// <summary>The commands the start needs: exit, About, the edit commands through the edit service, and find and replace.</summary>
        private void LinkCommands()
        {
            UILinker.Link(FileExit, Close);
            UILinker.Link(HelpAbout, ShowAbout);
            UILinker.Link(EditUndo, es.Undo, es.CanUndo, edit: true);
            UILinker.Link(EditRedo, es.Redo, es.CanRedo, edit: true);
            UILinker.Link(EditCut, es.Cut, es.CanCut, edit: true);
            UILinker.Link(EditCopy, es.Copy, es.CanCopy, edit: true);
            UILinker.Link(EditPaste, es.Paste, es.CanPaste, edit: true);
            UILinker.Link(EditDelete, es.Delete, es.CanDelete, edit: true);
            UILinker.Link(EditSelectAll, es.SelectAll, es.CanSelectAll, edit: true);
            UILinker.Link(EditFind, FindReplaceService.ShowFind, FindReplaceService.CanShow, edit: true);
            UILinker.Link(EditReplace, FindReplaceService.ShowReplace, FindReplaceService.CanShow, edit: true);
            LinkModelCommands();
            LinkEditorsCommands();
            LinkCSharpScriptCommands();
            LinkPreferencesCommands();
            LinkPropertyGridCommands();
            LinkDiagramCommands();
            LinkOptimizerCommands();
            LinkDaxQueryCommands();
            LinkCommandsCommands();
            LinkDataPreviewCommands();
            LinkTranslationsCommands();
            LinkTableImportCommands();
            LinkMruCommands();
            toolViewManager.AddToViewMenu(menuView, menuDebugView);
            mcpServerUiService.Join(this, barStatus, barStatusMcp, toolsMcpServerDetails, UILinker);
        }
    }
}
