using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraTab;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Events;
using DevExpress.XtraVerticalGrid.Rows;
using Microsoft.Extensions.DependencyInjection.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelriTia;
using WelriTia.Shared.ModelDiff;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Controls;
using WelriTia.UI.Controls.ModelDiff;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using static WelriTia.UI.Events.AppEventManager;
using static WelriTia.UI.PreferencesHelper;

#nullable enable

namespace WelriTia.UI.Views
{
    public class PropertyGridView : BaseUIView, IToolView, IPreferencesListenerView
    {
        private readonly IModelManagerService modelManagerService;
        private readonly ITabularExplorerViewModel tabularExplorer;
        private readonly IUiService uiService;
        private readonly IModelChangeIndexService changeIndexService;
        private readonly PropertyChangeVerdictCache changeVerdicts;
        private readonly ITelemetry telemetry;
        private readonly IFeatureSwitchService featureSwitches;

        internal const string TabChangedEvent = "PropertiesView:TabChanged";
        private const string PathSeparator = ".";

        private bool unbindRequested;
        private readonly Func<BaseRow, PropertyChangeQuery> buildQueryForRow;
        private bool showingTab;
        private bool advancedPrepared;
        private BasicFormModel? preparingModel;
        private Form? preparingHost;
        private bool tabSwitchDrawingSuspended;
        private bool basicRefreshPosted;
        private bool basicStale;
        private bool withValuesReset;
        private bool refreshAfterEditing;
        private List<ITabularNamedObject>? selection;

        private IContainer components;
        private SharedResources sharedResources1;
        private TabularObjectPropertyGridControl propertyGrid;
        private CustomPropertyDescriptionControl propertyDescriptionControl1;
        private BarManager barManager1;
        private Bar bar1;
        private BarCheckItem chkCategorized;
        private BarCheckItem chkAlphabetical;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private BarEditItem txtSearch;
        private RepositoryItemSearchControl srcControl;
        private BarCheckItem chkHelp;
        private BarCheckItem chkChangedOnly;
        private BarCheckItem chkWithValues;
        private SplitterControl splitterControl1;
        private XtraTabControl tabControl;
        private XtraTabPage tabBasic;
        private XtraTabPage tabAdvanced;
        private BasicPropertyForm basicPropertyForm;

        public ToolViewType Type => ToolViewType.PropertyGrid;

        internal TabularObjectPropertyGridControl Grid => propertyGrid;

        internal BasicPropertyForm BasicForm => basicPropertyForm;

        /// <summary>
        /// Category rows are flattened, so only leaf property rows yield field names.
        /// </summary>
        internal IEnumerable<string> AdvancedFieldNames =>
            propertyGrid.Rows.Cast<BaseRow>().SelectMany(Leaves).Select(r => r.Properties.FieldName);

        private static IEnumerable<BaseRow> Leaves(BaseRow row)
        {
            if (row is not CategoryRow) return [row];
            return row.ChildRows.Cast<BaseRow>().SelectMany(Leaves);
        }

        internal void ShowInAdvancedFromHint()
        {
            BasicPropertyForm_ShowAdvancedRequested(basicPropertyForm, "HintLink");
        }

        internal bool OffersWithValuesFilter => chkWithValues.Visibility != BarItemVisibility.Never;

        internal PropertiesViewTab SelectedTab =>
            tabControl.SelectedTabPage == tabBasic ? PropertiesViewTab.Basic : PropertiesViewTab.Advanced;

        private readonly List<string> expandedRows = new List<string>();

        public PropertyGridView()
        {
            InitializeComponent();
            if (Program.DesignMode) return;

            tabularExplorer = Program.DI<ITabularExplorerViewModel>();
            modelManagerService = Program.DI<IModelManagerService>();
            uiService = Program.DI<IUiService>();
            changeIndexService = Program.DI<IModelChangeIndexService>();
            changeVerdicts = new PropertyChangeVerdictCache(changeIndexService);
            telemetry = Program.DI<ITelemetry>();
            featureSwitches = Program.DI<IFeatureSwitchService>();
            buildQueryForRow = BuildQuery;

            ApplyBasicAvailability();
            ShowTab(PreferredTab);

            basicPropertyForm.ShowAdvancedRequested += BasicPropertyForm_ShowAdvancedRequested;
            basicPropertyForm.EditExpressionRequested += BasicPropertyForm_EditExpressionRequested;
            basicPropertyForm.AddFilterRequested += BasicPropertyForm_AddFilterRequested;
            basicPropertyForm.WriteFailed += BasicPropertyForm_WriteFailed;
            basicPropertyForm.OpenCalendarRequested += BasicPropertyForm_OpenCalendarRequested;
            basicPropertyForm.OpenViewRequested += BasicPropertyForm_OpenViewRequested;

            // Stored names that no longer parse as a section are ignored.
            basicPropertyForm.CollapsedSections = UiPreferences.Current.PropertyGridSettings.BasicCollapsedSections
                .Select(name => Enum.TryParse<BasicSection>(name, out var section) ? section : (BasicSection?)null)
                .OfType<BasicSection>()
                .ToHashSet();
            basicPropertyForm.CollapsedSectionsChanged += (_, _) =>
            {
                // Sorted, so the stored list does not depend on collapse order.
                UiPreferences.Current.PropertyGridSettings.BasicCollapsedSections = basicPropertyForm.CollapsedSections
                    .Order()
                    .Select(s => s.ToString())
                    .ToList();
            };
            // Refreshes after a write, or when a refresh was skipped because the form was editing.
            basicPropertyForm.EditEnded += (_, wrote) =>
            {
                if (wrote || basicStale) RequestBasicRefresh();
            };

            sharedResources1.DpiControl = this;
            propertyGrid.SelectedObject = null;
            propertyGrid.OptionsCollectionEditor.UseDXCollectionEditor = true;
            // The lambda reads the current model handler on each use, so the site follows model
            // reloads.
            propertyGrid.Site = new DesignerHost(() => modelManagerService.ModelHandler);
            propertyGrid.HiddenEditor += PropertyGrid_HiddenEditor;
            propertyGrid.ImageList = sharedResources1;
            propertyGrid.OptionsView.ShowEmptyRowImage = true;
            propertyGrid.RecordCellStyle += PropertyGrid_RecordCellStyle;
            propertyGrid.CustomDrawRowHeaderCell += PropertyGrid_CustomDrawRowHeaderCell;
            propertyGrid.CustomPropertyDescriptors += PropertyGrid_CustomPropertyDescriptors;
            propertyGrid.StaleSelectionDetected += PropertyGrid_StaleSelectionDetected;

            // Application.Idle is static and would keep this view alive, so the handler is removed
            // here and any hidden host form is disposed.
            Disposed += (_, _) =>
            {
                Application.Idle -= PrepareAdvancedWhenIdle;
                EndBasicPreparation(false);
            };
        }

        private void PropertyGrid_StaleSelectionDetected(object? sender, EventArgs e)
        {
            RequestUnbind();
        }

        /// <summary>
        /// Coalesces unbind requests into a single posted callback. If posting fails, the flag is
        /// cleared so a later request can try again.
        /// </summary>
        private void RequestUnbind()
        {
            if (unbindRequested) return;
            unbindRequested = true;
            if (!uiService.Post(() =>
            {
                unbindRequested = false;
                UnbindStaleSelection();
            }))
            {
                unbindRequested = false;
            }
        }

        /// <summary>
        /// Runs after the message loop has come round. While an editor is open, unbinding is
        /// deferred through refreshAfterEditing and picked up when the editor closes.
        /// </summary>
        private void UnbindStaleSelection()
        {
            if (IsDisposed || Disposing) return;
            if (propertyGrid.ActiveEditor != null)
            {
                refreshAfterEditing = true;
                return;
            }
            if (!propertyGrid.HasStaleSelection) return;
            propertyGrid.SelectedObject = null;
        }

        private void PropertyGrid_RecordCellStyle(object? sender, GetCustomRowCellStyleEventArgs e)
        {
            if (IsChangedProperty(e.Row))
                ModelDiffPalette.ApplyRowAppearance(e.Appearance, propertyGrid.LookAndFeel, Diff.Modified);
        }

        private void PropertyGrid_CustomDrawRowHeaderCell(object? sender, CustomDrawRowHeaderCellEventArgs e)
        {
            if (IsChangedProperty(e.Row))
            {
                ModelDiffPalette.ApplyRowAppearance(e.Appearance, propertyGrid.LookAndFeel, Diff.Modified);
                e.ImageIndex = 197;
            }
        }

        /// <summary>
        /// A null context PropertyDescriptor means the top-level property set. The with-values
        /// filter narrows only that level, while the changed-only filter also applies to nested
        /// properties. With several objects selected, Source is an array, and a property stays if
        /// any selected object has a value for it. When both filters are on, changed-only filters
        /// what with-values left.
        /// </summary>
        private void PropertyGrid_CustomPropertyDescriptors(object? sender, CustomPropertyDescriptorsEventArgs e)
        {
            if (chkWithValues.Checked && e.Context?.PropertyDescriptor == null)
            {
                var withValues = (e.Source as object[] ?? new[] { e.Source })
                    .OfType<TabularObject>()
                    .SelectMany(BasicPropertySet.GetAdvancedValueProperties)
                    .ToHashSet();
                e.Properties = new PropertyDescriptorCollection(
                    e.Properties.Cast<PropertyDescriptor>().Where(pd => withValues.Contains(pd.Name)).ToArray(), true);
            }

            if (!chkChangedOnly.Checked) return;

            var changed = new List<PropertyDescriptor>();
            foreach (PropertyDescriptor descriptor in e.Properties)
            {
                if (changeVerdicts.IsChanged(new PropertyChangeQuery(e.Source, descriptor, e.Context?.Instance, e.Context?.PropertyDescriptor)))
                    changed.Add(descriptor);
            }
            e.Properties = new PropertyDescriptorCollection(changed.ToArray(), true);
        }

        internal bool IsChangedProperty(BaseRow row)
        {
            if (row?.Properties?.FieldName == null || !UiPreferences.Current.PropertyGridSettings.ShowChangeIndicators)
                return false;
            return changeVerdicts.IsChanged(row, buildQueryForRow);
        }

        public void PreferencesChanged()
        {
            RefreshChangedProperties();
            ApplyBasicAvailability();
            // Selecting a different tab already refreshes the basic form when needed, so the early
            // return avoids a second refresh.
            var preferred = PreferredTab;
            if (preferred != SelectedTab)
            {
                SelectTab(preferred, TabSource.Preferences);
                return;
            }
            RequestBasicRefresh();
        }

        internal bool BasicAvailable =>
            featureSwitches.BasicPropertiesView && UiPreferences.Current.PublicPreviews.BasicPropertiesView;

        private PropertiesViewTab PreferredTab =>
            BasicAvailable ? UiPreferences.Current.PropertyGridSettings.Tab : PropertiesViewTab.Advanced;

        /// <summary>
        /// Switches to the advanced tab before hiding the basic page. The with-values filter is
        /// cleared as well, since its button is hidden while basic is unavailable.
        /// </summary>
        private void ApplyBasicAvailability()
        {
            var available = BasicAvailable;
            if (!available) ShowTab(PropertiesViewTab.Advanced);
            tabBasic.PageVisible = available;
            tabControl.ShowTabHeader = available ? DefaultBoolean.Default : DefaultBoolean.False;
            if (!available && chkWithValues.Checked) chkWithValues.Checked = false;
            chkWithValues.Visibility = available ? BarItemVisibility.Always : BarItemVisibility.Never;
        }

        internal void SelectTab(PropertiesViewTab tab, string source)
        {
            // Does nothing when the tab is already selected, or when basic is requested but
            // unavailable.
            if (tab == SelectedTab || (tab == PropertiesViewTab.Basic && !BasicAvailable)) return;
            ShowTab(tab);
            OnTabSelected(source);
        }

        /// <summary>
        /// showingTab suppresses OnTabSelected in SelectedPageChanged. Callers that need it, such
        /// as SelectTab, call it themselves with their own source.
        /// </summary>
        private void ShowTab(PropertiesViewTab tab)
        {
            showingTab = true;
            try
            {
                tabControl.SelectedTabPage = tab == PropertiesViewTab.Basic ? tabBasic : tabAdvanced;
                bar1.Visible = tab == PropertiesViewTab.Advanced;
            }
            finally
            {
                showingTab = false;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!advancedPrepared && !Program.DesignMode)
                Application.Idle += PrepareAdvancedWhenIdle;
        }

        private void PrepareAdvancedWhenIdle(object? sender, EventArgs e)
        {
            Application.Idle -= PrepareAdvancedWhenIdle;
            if (!IsDisposed && IsHandleCreated) PrepareAdvanced();
        }

        /// <summary>
        /// Warms up the advanced grid while the basic tab is showing, so the first switch is not
        /// slow. It creates the handle, forces initialization, toggles the bar to get its layout
        /// built, and renders once offscreen. Math.Max(1, ...) keeps the bitmap size valid when the
        /// grid has not been laid out yet.
        /// </summary>
        private void PrepareAdvanced()
        {
            if (advancedPrepared || SelectedTab != PropertiesViewTab.Basic) return;
            advancedPrepared = true;

            _ = propertyGrid.Handle;
            propertyGrid.ForceInitialize();
            bar1.Visible = true;
            bar1.Visible = false;
            using (var bitmap = new Bitmap(Math.Max(1, propertyGrid.Width), Math.Max(1, propertyGrid.Height)))
            {
                propertyGrid.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
            }
        }

        internal bool BasicPrepared { get; private set; }

        internal BasicPropertyForm? PreparingBasicForm { get; private set; }

        /// <summary>
        /// Removing before adding keeps at most one idle handler subscribed when models load
        /// repeatedly.
        /// </summary>
        private void ModelManagerService_ModelLoaded(object? sender, ModelLoadedEventArgs e)
        {
            if (BasicPrepared) return;
            Application.Idle -= PrepareBasicWhenIdle;
            Application.Idle += PrepareBasicWhenIdle;
        }

        /// <summary>
        /// Runs one preparation step per idle. The next step is posted and then waits for the
        /// following idle, so the UI stays responsive between steps.
        /// </summary>
        private void PrepareBasicWhenIdle(object? sender, EventArgs e)
        {
            Application.Idle -= PrepareBasicWhenIdle;
            if (IsDisposed || !IsHandleCreated)
            {
                EndBasicPreparation(false);
                return;
            }
            if (PrepareBasicStep())
            {
                // The posted callback carries the preparation it belongs to. If preparation ended
                // or restarted in between, ContinueBasicPreparation sees a different model and
                // does not resubscribe.
                var current = preparingModel;
                if (!uiService.Post(() => ContinueBasicPreparation(current)))
                    EndBasicPreparation(false);
            }
        }

        private void ContinueBasicPreparation(BasicFormModel? posted)
        {
            if (preparingModel == posted)
                Application.Idle += PrepareBasicWhenIdle;
        }

        /// <summary>
        /// Returns true while more steps remain. Step one builds a model for a sample object, using
        /// the first measure or else the first table. Step two binds it in a hidden host form and
        /// creates all handles. Step three renders the host offscreen and finishes. BasicPrepared
        /// is set up front and cleared again if the preparation is aborted.
        /// </summary>
        private bool PrepareBasicStep()
        {
            if (preparingModel == null)
            {
                if (BasicPrepared || SelectedTab != PropertiesViewTab.Basic) return false;

                var current = basicPropertyForm.Model;
                // A form already showing a non-empty model needs no warm-up.
                BasicPrepared = current != null && !current.IsEmpty;
                var model = modelManagerService.ModelHandler?.Model;
                ITabularNamedObject? sample = (ITabularNamedObject?)model?.AllMeasures.FirstOrDefault() ?? model?.Tables.FirstOrDefault();
                if (BasicPrepared || sample == null) return false;

                BasicPrepared = true;
                preparingModel = new BasicFormModel([sample], changeIndexService, PreferencesHelper.Current.InsertOptionsMoveObject);
                return true;
            }

            if (PreparingBasicForm == null)
            {
                preparingHost = new Form { ShowInTaskbar = false, Size = basicPropertyForm.Size };
                PreparingBasicForm = new BasicPropertyForm { Dock = DockStyle.Fill };
                preparingHost.Controls.Add(PreparingBasicForm);
                PreparingBasicForm.Bind(preparingModel, UiPreferences.Current.PropertyGridSettings.ShowChangeIndicators);
                CreateHandles(preparingHost);
                return true;
            }

            // Math.Max(1, ...) keeps the bitmap size valid if the host has no size.
            var size = new Size(Math.Max(1, preparingHost!.Width), Math.Max(1, preparingHost.Height));
            using (var bitmap = new Bitmap(size.Width, size.Height))
            {
                preparingHost.DrawToBitmap(bitmap, new Rectangle(Point.Empty, size));
            }
            EndBasicPreparation(true);
            return false;
        }

        private static void CreateHandles(Control control)
        {
            _ = control.Handle;
            foreach (Control child in control.Controls)
                CreateHandles(child);
        }

        /// <summary>
        /// If preparation is aborted midway, BasicPrepared is cleared so the next model load can
        /// retry. Disposing the host also disposes the hidden form.
        /// </summary>
        private void EndBasicPreparation(bool finished = false)
        {
            Application.Idle -= PrepareBasicWhenIdle;
            if (!finished && preparingModel != null) BasicPrepared = false;
            preparingHost?.Dispose();
            preparingHost = null;
            PreparingBasicForm = null;
            preparingModel = null;
        }

        /// <summary>
        /// Redraw stays suspended until the posted resume runs, which hides the intermediate layout
        /// of the tab switch. If posting fails, drawing resumes at once so the window is never left
        /// frozen. The uiService check covers design mode, where the constructor leaves it
        /// unassigned.
        /// </summary>
        private void tabControl_SelectedPageChanging(object? sender, TabPageChangingEventArgs e)
        {
            if (tabSwitchDrawingSuspended || !IsHandleCreated || uiService == null) return;
            WindowRedraw.Suspend(this);
            tabSwitchDrawingSuspended = true;
            if (!uiService.Post(ResumeTabSwitchDrawing))
                ResumeTabSwitchDrawing();
        }

        private void ResumeTabSwitchDrawing()
        {
            if (!tabSwitchDrawingSuspended) return;
            tabSwitchDrawingSuspended = false;
            if (!IsDisposed) WindowRedraw.Resume(this);
        }

        private void tabControl_SelectedPageChanged(object? sender, TabPageChangedEventArgs e)
        {
            bar1.Visible = SelectedTab == PropertiesViewTab.Advanced;
            if (!showingTab) OnTabSelected(TabSource.Tab);
        }

        /// <summary>
        /// Only a click on a tab header updates the stored tab preference. Switching to basic drops
        /// the with-values filter and rebinds the form, and switching away commits any pending
        /// basic edit.
        /// </summary>
        private void OnTabSelected(string source)
        {
            var tab = SelectedTab;
            if (source == TabSource.Tab)
                UiPreferences.Current.PropertyGridSettings.Tab = tab;

            telemetry?.TrackEvent(TabChangedEvent, new Dictionary<string, string>
            {
                { "Tab", tab.ToString() },
                { "Source", source }
            }, null);

            if (tab == PropertiesViewTab.Basic)
            {
                chkWithValues.Checked = false;
                RefreshBasic();
                return;
            }
            basicPropertyForm.CommitPendingEdit();
        }

        /// <summary>
        /// Marks the basic form stale and posts at most one refresh. While the form is editing, the
        /// refresh is skipped but stays stale, and the EditEnded handler retries it.
        /// </summary>
        private void RequestBasicRefresh()
        {
            if (SelectedTab != PropertiesViewTab.Basic) return;
            basicStale = true;
            if (basicRefreshPosted) return;
            basicRefreshPosted = true;
            if (!uiService.Post(() =>
            {
                basicRefreshPosted = false;
                if (basicStale && !basicPropertyForm.IsEditing) RefreshBasic();
            }))
            {
                basicRefreshPosted = false;
            }
        }

        private void RefreshBasic()
        {
            if (IsDisposed || Disposing || SelectedTab != PropertiesViewTab.Basic) return;
            basicStale = false;
            // Removed objects are dropped, and a null selection binds an empty model.
            IReadOnlyList<ITabularNamedObject>? objects = selection?.Where(o => o?.IsRemoved != true).ToList();
            var model = new BasicFormModel(objects ?? Array.Empty<ITabularNamedObject>(), changeIndexService, PreferencesHelper.Current.InsertOptionsMoveObject);
            basicPropertyForm.Bind(model, UiPreferences.Current.PropertyGridSettings.ShowChangeIndicators);
        }

        private void BasicPropertyForm_ShowAdvancedRequested(object? sender, string source)
        {
            // The with-values filter is turned on only when the advanced tab is reached from the
            // hint link.
            chkWithValues.Checked = source == "HintLink";
            SelectTab(PropertiesViewTab.Advanced, source);
        }

        private void BasicPropertyForm_EditExpressionRequested(object? sender, BasicExpressionRequest request)
        {
            uiService.Post(() => OpenExpression(request.Object, request.Property));
        }

        private void OpenExpression(IExpressionObject obj, ExpressionProperty property)
        {
            Program.DI<INavigationService>().GoTo(obj, new GotoBehavior
            {
                FocusTarget = FocusTarget.Editor,
                PreselectEditorProperty = property
            });
        }

        private void BasicPropertyForm_AddFilterRequested(object? sender, BasicFilterRow row)
        {
            // Captures the model now, so the posted action works on the model that raised the
            // request even if the form rebinds in between.
            var model = basicPropertyForm.Model;
            uiService.Post(() => AddFilter(model, row));
        }

        private void AddFilter(BasicFormModel model, BasicFilterRow row)
        {
            TablePermission permission;
            try
            {
                permission = model.AddFilter(row);
            }
            catch (Exception ex)
            {
                Program.DI<IMessageDialogService>().ShowError(Strings.BasicWriteErrorTitle, ex.Message, null, null, false);
                return;
            }
            OpenExpression(permission, ExpressionProperty.Expression);
        }

        private void BasicPropertyForm_OpenCalendarRequested(object? sender, TOMWrapper.Calendar calendar)
        {
            uiService.Post(() =>
            {
                var actions = ActionManager.Instance;
                if (actions == null) return;
                var openEditor = actions["OpenCalendarEditor"];
                // Falls back to editing calendar mappings when the calendar editor action is
                // disabled.
                ExecuteOn(actions, openEditor.Enabled(null) ? "OpenCalendarEditor" : "EditCalendarMappings", calendar);
            });
        }

        private void BasicPropertyForm_OpenViewRequested(object? sender, BasicViewRequest request)
        {
            uiService.Post(() =>
            {
                var actions = ActionManager.Instance;
                if (actions == null) return;
                ExecuteOn(actions, request.Kind == BasicFieldKind.Perspectives ? "OpenPerspectiveEditor" : "OpenMetadataTranslationEditor", request.Object);
            });
        }

        /// <summary>
        /// Model actions get the object as an explicit selection. Other actions run against
        /// whatever is currently selected.
        /// </summary>
        private static void ExecuteOn(ActionManager actions, string action, ITabularNamedObject obj)
        {
            if (obj != null && obj.IsRemoved) return;
            if (actions[action] is ModelAction modelAction)
            {
                modelAction.ExecuteWithSelection(null, [obj]);
                return;
            }
            actions.Execute(action);
        }

        private void BasicPropertyForm_WriteFailed(object? sender, Exception exception)
        {
            uiService.Post(() =>
            {
                Program.DI<IMessageDialogService>().ShowError(Strings.BasicWriteErrorTitle, exception.Message, null, null, false);
            });
        }

        /// <summary>
        /// Root rows, and rows that report themselves as parent, are queried without a parent
        /// context.
        /// </summary>
        private PropertyChangeQuery BuildQuery(BaseRow row)
        {
            var descriptor = propertyGrid.GetPropertyDescriptor(row, out var instance);
            var parent = row.ParentRow;
            if (parent == null || parent == row)
                return new PropertyChangeQuery(instance, descriptor, null, null);
            var parentDescriptor = propertyGrid.GetPropertyDescriptor(parent, out var parentInstance);
            return new PropertyChangeQuery(instance, descriptor, parentInstance, parentDescriptor);
        }

        private void ChangeIndexService_Changed(object? sender, EventArgs e)
        {
            RequestBasicRefresh();
            if (propertyGrid.ActiveEditor != null)
            {
                refreshAfterEditing = true;
                return;
            }
            RefreshChangedProperties();
        }

        /// <summary>
        /// In changed-only mode the set of rows itself depends on the verdicts, so the fields are
        /// rebuilt and the expand state is kept. Otherwise a layout pass repaints the highlights,
        /// which is skipped while the selection is stale.
        /// </summary>
        private void RefreshChangedProperties()
        {
            changeVerdicts.Invalidate();
            if (chkChangedOnly.Checked)
            {
                SaveExpandState();
                propertyGrid.RetrieveFields();
                RestoreExpandState();
                return;
            }
            if (propertyGrid.HasStaleSelection) return;
            propertyGrid.LayoutChanged();
        }

        private void chkChangedOnly_CheckedChanged(object? sender, ItemClickEventArgs e)
        {
            Caption = chkChangedOnly.Checked
                ? string.Format(Strings.ToolViewChangedCaptionFormat, Strings.ToolViewPropertyGrid)
                : Strings.ToolViewPropertyGrid;
            changeVerdicts.Invalidate();
            SaveExpandState();
            propertyGrid.RetrieveFields();
            RestoreExpandState();
        }

        private void chkWithValues_CheckedChanged(object? sender, ItemClickEventArgs e)
        {
            // Set while a selection change resets the checkbox. The selection change rebinds the
            // grid itself, so rebuilding here would be redundant.
            if (withValuesReset) return;
            SaveExpandState();
            propertyGrid.RetrieveFields();
            RestoreExpandState();
        }

        /// <summary>
        /// An edit may have changed values, so cached verdicts are dropped. Any refresh deferred
        /// while the editor was open runs now.
        /// </summary>
        private void PropertyGrid_HiddenEditor(object? sender, EventArgs e)
        {
            changeVerdicts.Invalidate();
            if (!refreshAfterEditing) return;
            refreshAfterEditing = false;
            propertyGrid.InvalidateData();
            RefreshChangedProperties();
        }

        internal override void RegisterView()
        {
            tabularExplorer.PropertyChanged += TabularExplorer_PropertyChanged;
            modelManagerService.UpdateComplete += ModelManagerService_UpdateComplete;
            modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;
            modelManagerService.ModelLoaded += ModelManagerService_ModelLoaded;
            changeVerdicts.Attach();
            changeIndexService.Changed += ChangeIndexService_Changed;
        }

        internal override void UnregisterView()
        {
            tabularExplorer.PropertyChanged -= TabularExplorer_PropertyChanged;
            modelManagerService.UpdateComplete -= ModelManagerService_UpdateComplete;
            modelManagerService.ModelUnloaded -= ModelManagerService_ModelUnloaded;
            modelManagerService.ModelLoaded -= ModelManagerService_ModelLoaded;
            // Ends any basic warm-up that is running, so no idle handler outlives registration.
            EndBasicPreparation(false);
            changeIndexService.Changed -= ChangeIndexService_Changed;
            changeVerdicts.Detach();
        }

        /// <summary>
        /// Refreshing under an open editor would discard the edit, so the refresh is deferred to
        /// HiddenEditor.
        /// </summary>
        private void ModelManagerService_UpdateComplete(object? sender, EventArgs e)
        {
            changeVerdicts.Invalidate();
            if (propertyGrid.ActiveEditor != null)
            {
                refreshAfterEditing = true;
                return;
            }
            if (propertyGrid.HasStaleSelection)
                RequestUnbind();
            else
                propertyGrid.Refresh();
            RequestBasicRefresh();
        }

        /// <summary>
        /// Drops every reference into the unloaded model and binds the basic form to nothing.
        /// </summary>
        private void ModelManagerService_ModelUnloaded(object? sender, EventArgs e)
        {
            EndBasicPreparation(false);
            propertyGrid.SelectedObject = null;
            selection = null;
            basicStale = false;
            basicPropertyForm.Bind(null, false);
        }

        public void Accept()
        {
            propertyGrid.CloseEditor();
            basicPropertyForm.CommitPendingEdit();
        }

        private void TabularExplorer_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "Selection") return;
            // Re-raising the same selection leaves the grid, the filters and the expand state
            // untouched.
            if (tabularExplorer.Selection != null && selection != null && tabularExplorer.Selection.Direct.SequenceEqual(selection)) return;

            // Pending basic edits are committed before the form is rebound to the new selection.
            basicPropertyForm.CommitPendingEdit();
            withValuesReset = true;
            chkWithValues.Checked = false;
            withValuesReset = false;

            selection = tabularExplorer.Selection?.Direct.ToList();
            changeVerdicts.Invalidate();
            RefreshBasic();

            if (selection == null || selection.Count == 0)
            {
                propertyGrid.SelectedObject = null;
                return;
            }

            // Expansion is restored by row-name path after rebinding. For example, an expanded
            // "Format" with an expanded child "Options" is saved as "Format" and "Format.Options".
            SaveExpandState();
            if (selection.Count == 1)
                propertyGrid.SelectedObject = selection.First();
            else
                propertyGrid.SelectedObjects = selection.ToArray();
            RestoreExpandState();
        }

        private void SaveExpandState()
        {
            expandedRows.Clear();
            SaveExpandRowsRecursive(propertyGrid.Rows, "");
        }

        /// <summary>
        /// Only expanded rows are recorded, and the children of a collapsed row are not walked.
        /// </summary>
        private void SaveExpandRowsRecursive(IEnumerable<BaseRow> rows, string prefix)
        {
            foreach (var row in rows)
            {
                if (row.Expanded)
                {
                    expandedRows.Add(prefix + row.Name);
                    SaveExpandRowsRecursive(row.ChildRows, prefix + row.Name + PathSeparator);
                }
            }
        }

        private void RestoreExpandState()
        {
            if (expandedRows.Count == 0) return;
            propertyGrid.BeginUpdate();
            foreach (var rowPath in expandedRows)
                EnsureExpanded(rowPath);
            propertyGrid.EndUpdate();
        }

        /// <summary>
        /// Stops at the first segment missing from the new rows, leaving the earlier segments
        /// expanded.
        /// </summary>
        private void EnsureExpanded(string rowPath)
        {
            IEnumerable<BaseRow> rows = propertyGrid.Rows;
            foreach (var part in rowPath.Split(PathSeparator))
            {
                var row = rows.FirstOrDefault(r => r.Name == part);
                if (row == null) break;
                row.Expanded = true;
                rows = row.ChildRows;
            }
        }

        /// <summary>
        /// Clears the with-values filter so the target row is not hidden by it.
        /// </summary>
        public void GoTo(string propertyPath)
        {
            chkWithValues.Checked = false;
            SelectTab(PropertiesViewTab.Advanced, TabSource.Navigation);
            var row = propertyGrid.GetRowByFieldName(propertyPath);
            if (row != null) propertyGrid.FocusedRow = row;
        }

        private void chkAlphabetical_CheckedChanged(object? sender, ItemClickEventArgs e)
        {
            propertyGrid.OptionsView.ShowRootCategories = chkCategorized.Checked;
        }

        private void btnCategorized_CheckedChanged(object? sender, ItemClickEventArgs e)
        {
            propertyGrid.OptionsView.ShowRootCategories = chkCategorized.Checked;
        }

        private void chkHelp_CheckedChanged(object? sender, ItemClickEventArgs e)
        {
            splitterControl1.Visible = chkHelp.Checked;
            propertyDescriptionControl1.Visible = chkHelp.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            sharedResources1 = new SharedResources(components);
            propertyGrid = new TabularObjectPropertyGridControl();
            propertyDescriptionControl1 = new CustomPropertyDescriptionControl();
            barManager1 = new BarManager(components);
            bar1 = new Bar();
            chkCategorized = new BarCheckItem();
            chkAlphabetical = new BarCheckItem();
            chkHelp = new BarCheckItem();
            chkChangedOnly = new BarCheckItem();
            chkWithValues = new BarCheckItem();
            txtSearch = new BarEditItem();
            srcControl = new RepositoryItemSearchControl();
            barDockControlTop = new BarDockControl();
            barDockControlBottom = new BarDockControl();
            barDockControlLeft = new BarDockControl();
            barDockControlRight = new BarDockControl();
            splitterControl1 = new SplitterControl();
            tabControl = new XtraTabControl();
            tabBasic = new XtraTabPage();
            basicPropertyForm = new BasicPropertyForm();
            tabAdvanced = new XtraTabPage();
            ((ISupportInitialize)tabControl).BeginInit();
            tabControl.SuspendLayout();
            tabBasic.SuspendLayout();
            tabAdvanced.SuspendLayout();
            ((ISupportInitialize)propertyGrid).BeginInit();
            ((ISupportInitialize)barManager1).BeginInit();
            ((ISupportInitialize)srcControl).BeginInit();
            SuspendLayout();
            // 
            // sharedResources1
            // 
            sharedResources1.DpiControl = null;
            // 
            // propertyGrid
            // 
            propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            propertyGrid.Location = new System.Drawing.Point(0, 0);
            propertyGrid.Name = "propertyGrid";
            propertyGrid.OptionsFind.FindFilterColumns = "Caption;SearchTags";
            propertyGrid.OptionsFind.Visibility = DevExpress.XtraVerticalGrid.FindPanelVisibility.Never;
            propertyGrid.OptionsView.AllowReadOnlyRowAppearance = DevExpress.Utils.DefaultBoolean.True;
            propertyGrid.OptionsView.CategoryLevelIndentStyle = DevExpress.XtraVerticalGrid.CategoryLevelIndentStyle.Solid;
            propertyGrid.OptionsView.ShowRootLevelIndent = false;
            propertyGrid.Size = new System.Drawing.Size(414, 196);
            propertyGrid.TabIndex = 0;
            // 
            // propertyDescriptionControl1
            // 
            propertyDescriptionControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            propertyDescriptionControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            propertyDescriptionControl1.Location = new System.Drawing.Point(0, 200);
            propertyDescriptionControl1.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            propertyDescriptionControl1.Name = "propertyDescriptionControl1";
            propertyDescriptionControl1.PropertyGrid = propertyGrid;
            propertyDescriptionControl1.Size = new System.Drawing.Size(414, 63);
            propertyDescriptionControl1.TabIndex = 1;
            propertyDescriptionControl1.Visible = false;
            // 
            // barManager1
            // 
            barManager1.Bars.AddRange(new Bar[] { bar1 });
            barManager1.DockControls.Add(barDockControlTop);
            barManager1.DockControls.Add(barDockControlBottom);
            barManager1.DockControls.Add(barDockControlLeft);
            barManager1.DockControls.Add(barDockControlRight);
            barManager1.Form = this;
            barManager1.Images = sharedResources1;
            barManager1.Items.AddRange(new BarItem[] { chkAlphabetical, chkCategorized, txtSearch, chkHelp, chkChangedOnly, chkWithValues });
            barManager1.MaxItemId = 7;
            barManager1.RepositoryItems.AddRange(new RepositoryItem[] { srcControl });
            // 
            // bar1
            // 
            bar1.BarName = "Tools";
            bar1.DockCol = 0;
            bar1.DockRow = 0;
            bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            bar1.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
                new LinkPersistInfo(chkCategorized),
                new LinkPersistInfo(chkAlphabetical),
                new LinkPersistInfo(chkChangedOnly, true),
                new LinkPersistInfo(chkWithValues),
                new LinkPersistInfo(chkHelp, true),
                new LinkPersistInfo(txtSearch)});
            bar1.OptionsBar.AllowQuickCustomization = false;
            bar1.OptionsBar.DrawBorder = false;
            bar1.OptionsBar.DrawDragBorder = false;
            bar1.OptionsBar.UseWholeRow = true;
            bar1.Text = DesignerStrings.PropertyGridView_bar1_Text;
            // 
            // chkCategorized
            // 
            chkCategorized.BindableChecked = true;
            chkCategorized.Caption = DesignerStrings.PropertyGridView_chkCategorized_Caption;
            chkCategorized.Checked = true;
            chkCategorized.CheckStyle = DevExpress.XtraBars.BarCheckStyles.Radio;
            chkCategorized.GroupIndex = 1;
            chkCategorized.Id = 1;
            chkCategorized.ImageOptions.ImageIndex = 91;
            chkCategorized.Name = "chkCategorized";
            chkCategorized.CheckedChanged += btnCategorized_CheckedChanged;
            // 
            // chkAlphabetical
            // 
            chkAlphabetical.Caption = DesignerStrings.PropertyGridView_chkAlphabetical_Caption;
            chkAlphabetical.CheckStyle = DevExpress.XtraBars.BarCheckStyles.Radio;
            chkAlphabetical.GroupIndex = 1;
            chkAlphabetical.Id = 0;
            chkAlphabetical.ImageOptions.ImageIndex = 92;
            chkAlphabetical.Name = "chkAlphabetical";
            chkAlphabetical.CheckedChanged += chkAlphabetical_CheckedChanged;
            // 
            // chkHelp
            // 
            chkHelp.BindableChecked = true;
            chkHelp.Caption = DesignerStrings.PropertyGridView_chkHelp_Caption;
            chkHelp.Checked = true;
            chkHelp.Id = 4;
            chkHelp.ImageOptions.ImageIndex = 138;
            chkHelp.Name = "chkHelp";
            chkHelp.CheckedChanged += chkHelp_CheckedChanged;
            // 
            // chkChangedOnly
            // 
            chkChangedOnly.Caption = DesignerStrings.PropertyGridView_chkChangedOnly_Caption;
            chkChangedOnly.Id = 5;
            chkChangedOnly.ImageOptions.ImageIndex = 197;
            chkChangedOnly.Name = "chkChangedOnly";
            chkChangedOnly.CheckedChanged += chkChangedOnly_CheckedChanged;
            // 
            // chkWithValues
            // 
            chkWithValues.Caption = DesignerStrings.PropertyGridView_chkWithValues_Caption;
            chkWithValues.Id = 6;
            chkWithValues.ImageOptions.ImageIndex = 181;
            chkWithValues.Name = "chkWithValues";
            chkWithValues.CheckedChanged += chkWithValues_CheckedChanged;
            // 
            // txtSearch
            // 
            txtSearch.AutoFillWidth = true;
            txtSearch.Caption = DesignerStrings.PropertyGridView_txtSearch_Caption;
            txtSearch.Edit = srcControl;
            txtSearch.Id = 2;
            txtSearch.Name = "txtSearch";
            // 
            // srcControl
            // 
            srcControl.AutoHeight = false;
            srcControl.Buttons.AddRange(new EditorButton[] {
                new DevExpress.XtraEditors.Repository.ClearButton(),
                new DevExpress.XtraEditors.Repository.SearchButton()});
            srcControl.Client = propertyGrid;
            srcControl.Name = "srcControl";
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager1;
            barDockControlTop.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            barDockControlTop.Size = new System.Drawing.Size(416, 24);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 318);
            barDockControlBottom.Manager = barManager1;
            barDockControlBottom.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            barDockControlBottom.Size = new System.Drawing.Size(416, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 24);
            barDockControlLeft.Manager = barManager1;
            barDockControlLeft.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            barDockControlLeft.Size = new System.Drawing.Size(0, 294);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(416, 24);
            barDockControlRight.Manager = barManager1;
            barDockControlRight.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            barDockControlRight.Size = new System.Drawing.Size(0, 294);
            // 
            // splitterControl1
            // 
            splitterControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            splitterControl1.Location = new System.Drawing.Point(0, 196);
            splitterControl1.Margin = new System.Windows.Forms.Padding(0);
            splitterControl1.MaximumSize = new System.Drawing.Size(0, 4);
            splitterControl1.Name = "splitterControl1";
            splitterControl1.Size = new System.Drawing.Size(414, 4);
            splitterControl1.TabIndex = 5;
            splitterControl1.TabStop = false;
            // 
            // tabControl
            // 
            tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            tabControl.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Bottom;
            tabControl.Location = new System.Drawing.Point(0, 24);
            tabControl.Name = "tabControl";
            tabControl.SelectedTabPage = tabBasic;
            tabControl.Size = new System.Drawing.Size(416, 294);
            tabControl.TabIndex = 6;
            tabControl.TabPages.AddRange(new XtraTabPage[] { tabBasic, tabAdvanced });
            tabControl.SelectedPageChanged += tabControl_SelectedPageChanged;
            tabControl.SelectedPageChanging += tabControl_SelectedPageChanging;
            // 
            // tabBasic
            // 
            tabBasic.Controls.Add(basicPropertyForm);
            tabBasic.Name = "tabBasic";
            tabBasic.Size = new System.Drawing.Size(414, 263);
            tabBasic.Text = DesignerStrings.PropertyGridView_tabBasic_Text;
            // 
            // basicPropertyForm
            // 
            basicPropertyForm.Dock = System.Windows.Forms.DockStyle.Fill;
            basicPropertyForm.Location = new System.Drawing.Point(0, 0);
            basicPropertyForm.Name = "basicPropertyForm";
            basicPropertyForm.Size = new System.Drawing.Size(414, 263);
            basicPropertyForm.TabIndex = 0;
            // 
            // tabAdvanced
            // 
            tabAdvanced.Controls.Add(propertyGrid);
            tabAdvanced.Controls.Add(splitterControl1);
            tabAdvanced.Controls.Add(propertyDescriptionControl1);
            tabAdvanced.Name = "tabAdvanced";
            tabAdvanced.Size = new System.Drawing.Size(414, 263);
            tabAdvanced.Text = DesignerStrings.PropertyGridView_tabAdvanced_Text;
            // 
            // PropertyGridView
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(tabControl);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            Name = "PropertyGridView";
            Size = new System.Drawing.Size(416, 318);
            ((ISupportInitialize)tabControl).EndInit();
            tabControl.ResumeLayout(false);
            tabBasic.ResumeLayout(false);
            tabAdvanced.ResumeLayout(false);
            ((ISupportInitialize)propertyGrid).EndInit();
            ((ISupportInitialize)barManager1).EndInit();
            ((ISupportInitialize)srcControl).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        internal static class TabSource
        {
            public const string Tab = "Tab";
            public const string Navigation = "Navigation";
            public const string Preferences = "Preferences";
        }
    }
}
