/*
 * Holds the state of the application's main window: a DevExpress form that also acts as
 * bar-manager provider and documents host. It keeps references to the services it works with,
 * every menu, toolbar, context-menu and status-bar item it exposes, and the bar, docking and
 * document managers that lay them out. Public static properties hold fixed item names, and
 * GetShortcutString and HasShortcut use such a name to find an item in barManager.Items and report
 * its keyboard shortcut. Internal properties at the end expose the perspective and
 * metadata-translation editor check items.
 */
using DevExpress.XtraBars;
using System;
using System.Windows.Forms;
using WelriTia.UI;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;

namespace WelriTia
{
    /// <summary>
    /// Main form.
    /// </summary>
    public partial class Main : DevExpress.XtraEditors.XtraForm, UI.IMainForm, UI.IBarManagerProvider, DevExpress.XtraBars.Docking2010.IDocumentsHostWindow, IDisposable
    {
        /// <summary>
        /// Service references from here down are readonly, so each can be assigned only during
        /// construction and then keeps the same reference for the form's lifetime.
        /// </summary>
        private readonly ITelemetry telemetry;
        private readonly WelriTia.UI.Services.IMessageDialogService messageDialogService;
        private readonly IActivationFlow activationFlow;
        private readonly IFeatureSwitchService featureSwitches;
        private readonly WelriTia.UI.Services.IMacrosService macrosService;
        private readonly WelriTia.UI.Utils.IToolViewManager toolViewManager;
        private readonly WelriTia.UI.Services.IViewService viewService;
        private readonly WelriTia.UI.Services.IDebugService debugService;
        private readonly WelriTia.UI.Utils.DebugToolWindows debugToolWindows;
        private readonly WelriTia.Shared.Services.INotificationService notificationService;
        private readonly WelriTia.Shared.Services.IActionManager actionManager;
        private readonly WelriTia.UI.IUiInvalidator uiInvalidator;
        private readonly WelriTia.Shared.Services.IPreferencesService preferencesService;
        private readonly WelriTia.UI.Services.IMetricViewImportService metricViewImportService;
        private readonly WelriTia.UI.Services.IMcpServerUiService mcpServerUiService;
        private readonly WelriTia.UI.Services.IMruManager mruManager;
        private readonly WelriTia.Utils.DocumentTracker documentTracker;
        private readonly WelriTia.UI.Utils.StatusBarColorizer statusBarColorizer;
        /// <summary>
        /// Not readonly, unlike the service fields above, so the delegate can be replaced at any
        /// time. It is null until something assigns it, so it must be checked before it is invoked.
        /// </summary>
        private Action barCancelOperationHandler;

        /// <summary>
        /// As a const, the value is fixed at compile time, and every use of the name changes if
        /// this literal changes.
        /// </summary>
        private const string FormatShortcutName = "Format";

        /// <summary>
        /// A plain bool that starts as false and stays false until code sets it.
        /// </summary>
        private bool licenseInvalidCloseRequest;
        /// <summary>
        /// Set explicitly to false, which is also the default. It is internal, so other classes in
        /// the same assembly can change it directly.
        /// </summary>
        internal bool IgnoreEnvironmentCommandLine = false;
        /// <summary>
        /// Not readonly, so the startup telemetry object can be created or replaced after
        /// construction. It is null until assigned.
        /// </summary>
        private WelriTia.UI.Services.ApplicationStartupTelemetry startupTelemetry;

        /// <summary>
        /// Starts as false, like every bool field that has no initializer.
        /// </summary>
        private bool suspendActivationStateChange;

        /// <summary>
        /// Readonly like the service references above, so it is fixed once the form is built.
        /// </summary>
        private readonly IEditService es;

        /// <summary>
        /// A composite format string. Formatting it with a value "X" gives " - X", so the leading
        /// space and dash separate the value from any text it is appended to.
        /// </summary>
        private const string ActivationStringFormat = " - {0}";
        /// <summary>
        /// A composite format string. Formatting it with a value "X" gives " X", which is a single
        /// leading space followed by the value.
        /// </summary>
        private const string VersionFormat = " {0}";
        /// <summary>
        /// Null until an instance is assigned, so any code that reuses it must handle the null
        /// case.
        /// </summary>
        private AboutForm _aboutForm;

        /// <summary>
        /// Starts at Normal, so the field holds a valid window state even before it is ever
        /// updated.
        /// </summary>
        private FormWindowState lastNonMinimizedState = FormWindowState.Normal;

        /// <summary>
        /// Each BarSubItem is a menu container that holds links to other bar items, so the
        /// hierarchy of items below comes from those links and not from the order of these fields.
        /// </summary>
        private DevExpress.XtraBars.BarSubItem menuView;
        private DevExpress.XtraBars.BarSubItem menuDebugView;
        private DevExpress.XtraBars.BarSubItem menuWindow;
        /// <summary>
        /// A DevExpress docking menu item, which fills its own entries from the docking setup and
        /// does not use fixed links.
        /// </summary>
        private DevExpress.XtraBars.BarDockingMenuItem menuAutoDocuments;
        private WelriTia.UI.Utils.CustomBarWorkspaceMenuItem menuAutoWorkspaces;
        private DevExpress.XtraBars.BarSubItem menuViewToolbars;
        /// <summary>
        /// A DevExpress toolbars list item, which builds its entries from the bars registered with
        /// the bar manager.
        /// </summary>
        private DevExpress.XtraBars.BarToolbarsListItem menuAutoToolbars;
        private WelriTia.UI.Utils.CustomSkinBarSubItem menuWindowTheme;
        private WelriTia.UI.Utils.CustomSkinPaletteDropDownButtonItem menuWindowPalette;
        private WelriTia.UI.Utils.CustomLanguageBarSubItem menuWindowLanguage;
        private DevExpress.XtraBars.BarSubItem menuFile;
        private DevExpress.XtraBars.BarSubItem menuEdit;
        private DevExpress.XtraBars.BarSubItem menuContext;
        private DevExpress.XtraBars.BarSubItem menuTools;
        private DevExpress.XtraBars.BarSubItem menuHelp;
        private DevExpress.XtraBars.BarButtonItem HelpOnboardingGuide;
        private DevExpress.XtraBars.BarButtonItem HelpOnlineDocs;
        private DevExpress.XtraBars.BarButtonItem HelpReleaseNotes;
        private DevExpress.XtraBars.BarButtonItem HelpCommunitySupport;
        /// <summary>
        /// Internal, unlike most items here, so other classes in the assembly can reach the exit
        /// command directly.
        /// </summary>
        internal DevExpress.XtraBars.BarButtonItem FileExit;
        private DevExpress.XtraBars.BarButtonItem FileNewModel;
        private DevExpress.XtraBars.BarSubItem FileOpen;
        private DevExpress.XtraBars.BarButtonItem FileOpenModelFromFile;
        private DevExpress.XtraBars.BarButtonItem FileOpenModelFromDatabase;
        private DevExpress.XtraBars.BarButtonItem FileOpenModelFromFolder;
        private DevExpress.XtraBars.BarSubItem menuFileNew;
        private DevExpress.XtraBars.BarButtonItem FileSave;
        private DevExpress.XtraBars.BarButtonItem FileSaveAs;
        private DevExpress.XtraBars.BarButtonItem FileSaveAsFolder;
        private DevExpress.XtraBars.BarButtonItem FileSaveModel;
        private DevExpress.XtraBars.BarButtonItem FileNewDaxQuery;
        private DevExpress.XtraBars.BarButtonItem FileNewPivotGrid;
        private DevExpress.XtraBars.BarButtonItem FileNewDaxScript;
        private DevExpress.XtraBars.BarButtonItem FileNewCSharpScript;
        private DevExpress.XtraBars.BarButtonItem FileNewDiagram;
        /// <summary>
        /// Ordinary clipboard and undo commands. Several of them have names that match the EDIT_
        /// constants further down.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem EditUndo;
        private DevExpress.XtraBars.BarButtonItem EditRedo;
        private DevExpress.XtraBars.BarButtonItem EditCut;
        private DevExpress.XtraBars.BarButtonItem EditCopy;
        private DevExpress.XtraBars.BarButtonItem EditPaste;
        private DevExpress.XtraBars.BarButtonItem EditDelete;
        private DevExpress.XtraBars.BarButtonItem EditSelectAll;
        private DevExpress.XtraBars.BarButtonItem DaxQueryExecuteFull;
        private DevExpress.XtraBars.BarButtonItem DaxQueryExecute;
        private DevExpress.XtraBars.BarButtonItem EditRefactor;
        private DevExpress.XtraBars.BarButtonItem EditShowCalltip;
        private DevExpress.XtraBars.BarButtonItem EditShowAutoComplete;
        private DevExpress.XtraBars.BarButtonItem DaxQueryCancelQuery;
        private DevExpress.XtraBars.BarButtonItem EditCommentCode;
        private DevExpress.XtraBars.BarButtonItem EditUncommentCode;
        private DevExpress.XtraBars.BarButtonItem DaxScriptApply;
        private DevExpress.XtraBars.BarButtonItem DaxScriptApplyAndSync;
        private DevExpress.XtraBars.BarSubItem menuContextCreate;
        private DevExpress.XtraBars.BarButtonItem ToolsDeploy;
        private DevExpress.XtraBars.BarButtonItem ToolsCustomize;
        /// <summary>
        /// Internal, like FileExit, so the preferences command can be reached from outside this
        /// class within the assembly.
        /// </summary>
        internal DevExpress.XtraBars.BarButtonItem ToolsPreferences;
        private DevExpress.XtraBars.BarButtonItem QuickEditorAccept;
        private DevExpress.XtraBars.BarButtonItem QuickEditorCancel;
        /// <summary>
        /// BarCheckItem keeps a Checked state, so each of these toggles is on or off and not a
        /// one-shot command.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleMeasures;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleColumns;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleHierarchies;
        private DevExpress.XtraBars.BarCheckItem TomExplorerTogglePartitions;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleCalendars;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleNamespaces;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleFolders;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleHidden;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleInfoColumns;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleTableGroups;
        private DevExpress.XtraBars.BarCheckItem TomExplorerToggleChangedOnly;
        /// <summary>
        /// A BarEditItem hosts an in-bar editor defined by a repository item. The checked combo box
        /// type declared next lets several entries be checked at once, while the plain combo box
        /// type after it holds a single selected value.
        /// </summary>
        private DevExpress.XtraBars.BarEditItem TomExplorerPerspectives;
        private DevExpress.XtraEditors.Repository.RepositoryItemCheckedComboBoxEdit cmbTomPerspectives;
        private DevExpress.XtraBars.BarEditItem TomExplorerTranslations;
        private DevExpress.XtraEditors.Repository.RepositoryItemComboBox cmbTomTranslation;
        private DevExpress.XtraBars.BarButtonItem TomExplorerCollapseAll;
        private DevExpress.XtraBars.BarSubItem menuModel;
        private DevExpress.XtraBars.BarButtonItem CSharpRunScript;
        private DevExpress.XtraBars.BarButtonItem CSharpRunScriptWithPreview;
        private DevExpress.XtraBars.BarCheckItem CSharpAutoRollback;
        private DevExpress.XtraBars.BarButtonItem pivotGridRefresh;
        private DevExpress.XtraBars.BarCheckItem pivotGridShowEmptyColumns;
        private DevExpress.XtraBars.BarCheckItem pivotGridShowEmptyRows;
        private DevExpress.XtraBars.BarButtonItem pivotGridClear;
        private DevExpress.XtraBars.BarButtonItem pivotGridClearFilters;
        private DevExpress.XtraBars.BarCheckItem pivotGridAutoRefresh;
        private DevExpress.XtraBars.BarCheckItem DaxQueryAutoExecute;
        /// <summary>
        /// One button and three check items whose names end in Never, WhenQueryUnchanged and
        /// Always, plus a popup menu declared lower down with a matching name.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem _daxQueryKeepSortingFiltering;
        private DevExpress.XtraBars.BarCheckItem _daxQueryKeepSortingFilteringNever;
        private DevExpress.XtraBars.BarCheckItem _daxQueryKeepSortingFilteringWhenQueryUnchanged;
        private DevExpress.XtraBars.BarCheckItem _daxQueryKeepSortingFilteringAlways;
        private DevExpress.XtraBars.BarButtonItem daxFormat;
        private DevExpress.XtraBars.BarButtonItem daxFormatLong;
        private DevExpress.XtraBars.BarButtonItem daxFormatShort;
        private DevExpress.XtraBars.BarButtonItem daxFormatDebug;
        private DevExpress.XtraBars.BarButtonItem CSharpSaveAsMacro;
        /// <summary>
        /// Model-level undo and redo items, declared separately from EditUndo and EditRedo above.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem menuEditModelUndo;
        private DevExpress.XtraBars.BarButtonItem menuEditModelRedo;
        private DevExpress.XtraBars.BarSubItem menuFileRecent;
        /// <summary>
        /// Not a DevExpress type; it lives in WelriTia.UI.Utils like the other custom menu items
        /// here.
        /// </summary>
        private WelriTia.UI.Utils.PinDeleteItemPopupMenu _popPinDelete;
        /// <summary>
        /// A check item, so recording is a Checked state that stays on until it is cleared.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem CSharpRecordScript;
        private DevExpress.XtraBars.BarButtonItem HelpAbout;
        private DevExpress.XtraBars.BarButtonItem EditFind;
        private DevExpress.XtraBars.BarButtonItem EditReplace;
        private DevExpress.XtraBars.BarSubItem menuEditCodeAssist;
        private DevExpress.XtraBars.BarButtonItem DocumentGotoDefinition;
        private DevExpress.XtraBars.BarButtonItem DocumentPeekDefinition;
        private DevExpress.XtraBars.BarButtonItem DaxInlineMeasure;
        private DevExpress.XtraBars.BarButtonItem DaxDefineMeasure;
        private DevExpress.XtraBars.BarButtonItem FileCloseDocument;
        private DevExpress.XtraBars.BarButtonItem FileCloseModel;
        private DevExpress.XtraBars.BarButtonItem FileSaveAll;
        private DevExpress.XtraBars.BarButtonItem FileOpenOtherFile;
        private DevExpress.XtraBars.BarButtonItem FileOpenImportMetricView;
        private DevExpress.XtraBars.BarSubItem menuFileRecentModels;
        private DevExpress.XtraBars.BarButtonItem TablePreviewRefresh;
        private DevExpress.XtraBars.BarCheckItem TablePreviewAutoRefresh;
        private DevExpress.XtraBars.BarCheckItem TablePreviewTrackColumn;
        private DevExpress.XtraBars.BarButtonItem TablePreviewRecalc;
        private DevExpress.XtraBars.BarButtonItem DaxScriptApplySelection;
        private DevExpress.XtraBars.BarButtonItem DaxScriptApplySelectionAndSync;
        private DevExpress.XtraBars.BarButtonItem DaxQueryApply;
        private DevExpress.XtraBars.BarButtonItem DaxQueryApplyAndSync;
        private DevExpress.XtraBars.BarButtonItem DaxQueryApplySelection;
        private DevExpress.XtraBars.BarButtonItem DaxQueryApplySelectionAndSync;
        private DevExpress.XtraBars.BarButtonItem DaxQueryExportData;
        private DevExpress.XtraBars.BarButtonItem DaxQueryExportDataAllResults;
        /// <summary>
        /// Internal, so other classes in the assembly can use the code-actions item directly.
        /// </summary>
        internal DevExpress.XtraBars.BarButtonItem ShowCodeActions;
        private DevExpress.XtraBars.BarCheckItem WordWrap;
        private DevExpress.XtraBars.BarButtonItem DaxExpandSelection;
        private DevExpress.XtraBars.BarSubItem barWindowNew;
        private DevExpress.XtraBars.BarButtonItem CSharpEditMacro;
        private DevExpress.XtraBars.BarSubItem menuExpression;
        private DevExpress.XtraBars.BarSubItem menuPivotGrid;
        private DevExpress.XtraBars.BarSubItem menuDiagram;
        private DevExpress.XtraBars.BarSubItem menuDaxScript;
        private DevExpress.XtraBars.BarSubItem menuCSharpScript;
        private DevExpress.XtraBars.BarSubItem menuTablePreview;
        private DevExpress.XtraBars.BarSubItem menuQuery;
        private DevExpress.XtraBars.BarButtonItem QuickEditorForward;
        private DevExpress.XtraBars.BarButtonItem QuickEditorBack;
        private DevExpress.XtraBars.BarButtonItem DiagramAutoArrange;
        private DevExpress.XtraBars.BarButtonItem DiagramFitToPage;
        private DevExpress.XtraBars.BarButtonItem DiagramAddRelatedTables;
        private DevExpress.XtraBars.BarButtonItem DiagramAddFilterTables;
        private DevExpress.XtraBars.BarButtonItem DiagramEditRelationship;
        private DevExpress.XtraBars.BarButtonItem DiagramRemove;
        private DevExpress.XtraBars.BarButtonItem DiagramAddTables;
        private DevExpress.XtraBars.BarButtonItem DiagramInvertRelationship;
        private DevExpress.XtraBars.BarButtonItem DiagramActivateRelationship;
        private DevExpress.XtraBars.BarButtonItem DiagramDeactivateRelationship;
        private DevExpress.XtraBars.BarButtonItem DiagramDeleteRelationship;
        private DevExpress.XtraBars.BarButtonItem HelpDedicatedSupport;
        private DevExpress.XtraBars.BarButtonItem FileRevert;
        private DevExpress.XtraBars.BarCheckItem pivotGridShowFields;
        private DevExpress.XtraBars.BarButtonItem DaxQueryExecuteSelection;
        private DevExpress.XtraBars.BarButtonItem EditToggleComment;
        private DevExpress.XtraBars.BarButtonItem EditResetZoom;
        private DevExpress.XtraBars.BarButtonItem ModelSerializeOptions;
        private DevExpress.XtraBars.BarButtonItem toolsManageBpa;
        private DevExpress.XtraBars.BarButtonItem toolsMcpServerDetails;
        private DevExpress.XtraBars.BarButtonItem barStatusMcp;
        /// <summary>
        /// A button paired with a BarListItem, which shows a list of string entries as its own
        /// menu.
        /// </summary>
        private DevExpress.XtraBars.BarButtonItem DataViewImpersonation;
        private DevExpress.XtraBars.BarListItem DataViewMruImpersonation;
        private DevExpress.XtraBars.BarSubItem menuDebug;
        private DevExpress.XtraBars.BarButtonItem DebugStepOver;
        private DevExpress.XtraBars.BarButtonItem DebugStepIn;
        private DevExpress.XtraBars.BarButtonItem DebugStepOut;
        private DevExpress.XtraBars.BarButtonItem DebugStepBack;
        private DevExpress.XtraBars.BarButtonItem DebugNextRow;
        private DevExpress.XtraBars.BarButtonItem DebugPreviousRow;
        private DevExpress.XtraBars.BarButtonItem DebugStepHere;
        private DevExpress.XtraBars.BarButtonItem DebugStop;
        private DevExpress.XtraBars.BarButtonItem EditMoveLinesUp;
        private DevExpress.XtraBars.BarButtonItem EditMoveLinesDown;
        private DevExpress.XtraBars.BarButtonItem perspectiveEditorNew;
        private DevExpress.XtraBars.BarCheckItem perspectiveEditorShowHidden;
        private DevExpress.XtraBars.BarCheckItem perspectiveEditorShowFolders;
        private DevExpress.XtraBars.BarButtonItem metadataTranslationEditorNew;
        private DevExpress.XtraBars.BarCheckItem metadataTranslationEditorShowHidden;
        private DevExpress.XtraBars.BarCheckItem metadataTranslationEditorNames;
        private DevExpress.XtraBars.BarCheckItem metadataTranslationEditorDescriptions;
        private DevExpress.XtraBars.BarCheckItem metadataTranslationEditorDisplayFolders;
        /// <summary>
        /// These popup menus are separate from the main menu tree and open on their own, for
        /// example as context or drop-down menus.
        /// </summary>
        private DevExpress.XtraBars.PopupMenu daxFormatOptionsMenu;
        private DevExpress.XtraBars.PopupMenu popTomContext;
        private DevExpress.XtraBars.PopupMenu popImpersonation;
        private DevExpress.XtraBars.PopupMenu _daxQueryKeepSortingFilteringOptionsMenu;
        /// <summary>
        /// A component container. Disposing it also disposes every component that was added to it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// The item collection that GetShortcutString and HasShortcut index by name. It must be
        /// assigned before either method runs, or the call throws a NullReferenceException.
        /// </summary>
        private DevExpress.XtraBars.BarManager barManager;
        /// <summary>
        /// The four dock controls are the edges of the form where bars managed by barManager can be
        /// docked.
        /// </summary>
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        /// <summary>
        /// The document manager hosts the document windows, and the tabbed view shows them as tabs.
        /// </summary>
        private DevExpress.XtraBars.Docking2010.DocumentManager documentManager;
        private DevExpress.XtraBars.Docking2010.Views.Tabbed.TabbedView tabbedView;
        private DevExpress.XtraBars.Docking.DockManager dockManager;
        private WelriTia.UI.Utils.CustomWorkspaceManager workspaceManager;
        private DevExpress.XtraBars.BarAndDockingController barAndDockingController1;
        private WelriTia.UI.SharedResources sharedResources;
        /// <summary>
        /// Each Bar is a separate toolbar, menu bar or status bar under barManager, one for each
        /// editor or tool area its name points to.
        /// </summary>
        private DevExpress.XtraBars.Bar barTools;
        private DevExpress.XtraBars.Bar barMainMenu;
        private DevExpress.XtraBars.Bar barStatus;
        private DevExpress.XtraBars.Bar barDaxQuery;
        private DevExpress.XtraBars.Bar barDaxScript;
        private DevExpress.XtraBars.Bar barDaxExpression;
        private DevExpress.XtraBars.Bar barTomExplorer;
        private DevExpress.XtraBars.Bar barCsScript;
        private DevExpress.XtraBars.Bar barPivotGrid;
        private DevExpress.XtraBars.Bar barTablePreview;
        private DevExpress.XtraBars.Bar barDebug;
        private DevExpress.XtraBars.Bar barPerspectiveEditor;
        private DevExpress.XtraBars.Bar barMetadataTranslationEditor;
        /// <summary>
        /// Two notification surfaces: an in-form message bar, then the toast, alert and tray-icon
        /// components.
        /// </summary>
        private WelriTia.UI.Controls.MessageBar messageBar;
        private DevExpress.XtraBars.ToastNotifications.ToastNotificationsManager toastNotificationsManager;
        private DevExpress.XtraBars.Alerter.AlertControl alertControl;
        private System.Windows.Forms.NotifyIcon notifyIcon1;
        /// <summary>
        /// Status-bar items. Static items only show text, while the cancel, BPA and MCP entries are
        /// clickable buttons.
        /// </summary>
        private DevExpress.XtraBars.BarStaticItem statusText;
        private DevExpress.XtraBars.BarButtonItem barCancelOperation;
        private DevExpress.XtraBars.BarStaticItem barStatusSpacing2;
        private DevExpress.XtraBars.BarButtonItem barStatusBpa;
        private DevExpress.XtraBars.BarStaticItem barStatusSpacing1;
        private DevExpress.XtraBars.BarStaticItem barStatusEditor;
        private DevExpress.XtraBars.BarStaticItem barStatusSelection;
        private DevExpress.XtraBars.BarStaticItem barStatusConnection;

        #region UI actions

        /// <summary>
        /// Each of these names is an expression-bodied static property that returns the same
        /// literal on every call. The literal equals the field name of the matching bar item, so
        /// passing MENU_FILE_OPENMODELFROMDATABASE to GetShortcutString looks up the
        /// FileOpenModelFromDatabase item, provided that item's Name matches its field name.
        /// </summary>
        public static string MENU_FILE_OPENMODELFROMDATABASE => "FileOpenModelFromDatabase";

        /// <summary>
        /// Names of menu containers, not commands. Their values match the fields menuContext,
        /// menuContextCreate, menuModel and menuView.
        /// </summary>
        public static string MENU_CONTEXT => "menuContext";
        public static string MENU_CONTEXT_CREATE => "menuContextCreate";
        public static string MENU_MODEL => "menuModel";
        public static string MENU_VIEW => "menuView";

        /// <summary>
        /// Command item names. EDIT_COPY returns "EditCopy", which matches the EditCopy field, and
        /// the same pattern holds for each entry in this group.
        /// </summary>
        public static string FILE_SAVEMODEL => "FileSaveModel";
        public static string EDIT_COPY => "EditCopy";
        public static string EDIT_CUT => "EditCut";
        public static string EDIT_PASTE => "EditPaste";
        public static string EDIT_DELETE => "EditDelete";
        public static string EDIT_SELECTALL => "EditSelectAll";

        public static string EDIT_UNDO => "EditUndo";
        public static string EDIT_REDO => "EditRedo";
        public static string EDIT_REFACTOR => "EditRefactor";

        /// <summary>
        /// Only two of the DaxQuery apply items have names here: the full-document variant and the
        /// selection variant.
        /// </summary>
        public static string DAXQUERY_APPLY => "DaxQueryApply";
        public static string DAXQUERY_APPLYSELECTION => "DaxQueryApplySelection";

        /// <summary>
        /// These values start with a lower-case letter because the matching fields do, for example
        /// pivotGridRefresh. Any change in case would break the name lookup.
        /// </summary>
        public static string PIVOT_REFRESH => "pivotGridRefresh";
        public static string PIVOT_CLEAR => "pivotGridClear";
        public static string PIVOT_CLEARFILTERS => "pivotGridClearFilters";
        public static string PIVOT_SHOWEMPTYCOLS => "pivotGridShowEmptyColumns";
        public static string PIVOT_SHOWEMPTYROWS => "pivotGridShowEmptyRows";


        #endregion

        #region WriteUserAction

        /// <summary>
        /// Looks up the item by name in barManager.Items and returns the text of its ItemShortcut.
        /// The ?. operator gives null when the item has no shortcut object, so callers must accept
        /// a null string.
        /// </summary>
        public string GetShortcutString(string actionName)
        {
            return barManager.Items[actionName].ItemShortcut?.ToString();
        }

        /// <summary>
        /// Returns true only when the item has a shortcut object whose IsExist is true. A null
        /// shortcut object becomes null through ?. and then false through ??, so the result is
        /// always a plain bool.
        /// </summary>
        public bool HasShortcut(string actionName)
        {
            return barManager.Items[actionName].ItemShortcut?.IsExist ?? false;
        }

        /// <summary>
        /// Explicit interface implementation: the member can be reached only through an IMainForm
        /// reference, and it returns this form's UILinker.
        /// </summary>
        UI.Utils.IUILinker UI.IMainForm.UILinker => UILinker;

        /// <summary>
        /// Internal get and set, so any class in the assembly can attach or replace the App
        /// instance at any time.
        /// </summary>
        internal App App { get; set; }
        /// <summary>
        /// A get-only auto-property, so it can be assigned only during construction.
        /// </summary>
        public IFindReplaceDialogService FindReplaceService { get; }

        /// <summary>
        /// Static, so one value is shared by all Main instances. The private setter means only this
        /// class can assign it, and the last assignment wins.
        /// </summary>
        internal static Main Singleton { get; private set; }

        #endregion

        /// <summary>
        /// Exposes the perspective editor's check items as read-only properties, so other classes
        /// can read and toggle their Checked state but cannot replace the items.
        /// </summary>
        internal BarCheckItem PerspectiveEditorShowHidden => perspectiveEditorShowHidden;


        internal BarCheckItem PerspectiveEditorShowFolders => perspectiveEditorShowFolders;


        /// <summary>
        /// Same pattern for the metadata translation editor: four internal getters over its hidden,
        /// names, descriptions and display-folders check items.
        /// </summary>
        internal BarCheckItem MetadataTranslationEditorShowHidden => metadataTranslationEditorShowHidden;


        internal BarCheckItem MetadataTranslationEditorNames => metadataTranslationEditorNames;


        internal BarCheckItem MetadataTranslationEditorDescriptions => metadataTranslationEditorDescriptions;


        internal BarCheckItem MetadataTranslationEditorDisplayFolders => metadataTranslationEditorDisplayFolders;

    }
}
