/*
 * Hosts a DAX query editor above a set of result grids. The user edits a query, it runs against a
 * server session on a background task, and each table of the returned DataSet fills its own tab
 * with a status label. ExecuteQueryInternal reads the text, tokens and selections on the UI thread
 * and rewrites the query for selection runs. RunQueryInternal then applies the row limit, executes
 * the query, fills _dataSet and sends grid updates back through Invoke. State, _previousState and
 * the _lastExecuted fields are shared by execution, cancellation, grid-state restore and the
 * debugger, which starts from a grid cell's context menu. While a debug session is attached the
 * editor is read-only, and any edit ends the session.
 */
using SydeLor;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Debugger;
using Dax.Formatter;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Microsoft.AnalysisServices;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelriTia.Shared.TextServices;
using WelriTia.UI.Controls;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Extensions;
using WelriTia.UI.Interfaces;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Debugging;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using Timer = System.Windows.Forms.Timer;

namespace WelriTia.UI.Views;

internal partial class DaxQueryView : MessagePosterView, IDaxEditorView, ICodeEditorView, IDocumentView, IZoomableView, IRefreshableDataView, IWorkDocumentView, IValueAggregationProvider, IPreferencesListenerView,
	    IModelRebindableView, IDebugCodeView
{
    /// <summary>
    /// Chooses which text ExecuteQueryInternal runs. FullOrSelection runs the selections when at
    /// least one is non-empty and the whole query otherwise. Full ignores selections. SelectionOnly
    /// always takes the selection path.
    /// </summary>
    private enum ExecuteMode
    {
        FullOrSelection,
        Full,
        SelectionOnly
    }

    /// <summary>
    /// Lifecycle of the latest run. The execute methods refuse to start while Running, and
    /// exporting requires Success.
    /// </summary>
    public enum QueryState
    {
        NotExecuted,
        Running,
        Failed,
        Success
    }

	    /// <summary>
	    /// Services are resolved in the constructor and stay null in design mode, because the
	    /// constructor returns before resolving them.
	    /// </summary>
	    private readonly ITelemetry _telemetry;
	    private readonly IModelManagerService _modelManagerService;
	    private readonly IDebugService _debugService;
	    private readonly IMessageDialogService _messages;
	    private readonly IViewService _viewService;
	    private readonly IExportDataService _exportDataService;
    /// <summary>
    /// Mode of the latest run. RefreshData, RefreshDataAsync and the "getAllRows" link reuse it, so
    /// a refresh repeats a selection run as a selection run.
    /// </summary>
    private ExecuteMode _lastExecuteMode = ExecuteMode.FullOrSelection;
    /// <summary>
    /// Created in the constructor, so it is null only in design mode; CanStepIntoSelection guards
    /// for that case.
    /// </summary>
    private DebugCodePresenter _debugPresenter;
    /// <summary>
    /// Editor read-only flag captured when the first session attaches. EndDebugSession restores it.
    /// </summary>
    private bool _readOnlyBeforeDebugging;
    /// <summary>
    /// Collapses repeated ModifyAttempt events into one queued stop request until the BeginInvoke
    /// callback runs.
    /// </summary>
    private bool _stopDebuggingPromptPending;
    /// <summary>
    /// True while a run is on the background task. It keeps Reconnect, which RunQueryInternal calls
    /// when there is no session, from starting a second auto-refresh.
    /// </summary>
    private bool _suspendRefreshDataAsync;
	    private ValueAggregation _valueAggregation;
	    /// <summary>
	    /// Created lazily by Reconnect and dropped by RebindToLoadedModel, so the next run opens a
	    /// fresh session.
	    /// </summary>
	    private WelriTia.TOMWrapper.IServerSession _session;
	    /// <summary>
	    /// Copied at the start of each run so CancelQuery can cancel the command on the server.
	    /// </summary>
	    private string _sessionId;
	    /// <summary>
	    /// Filled by CanApplySelection and CanApply; the caption getters only read the value that
	    /// the matching Can method last cached.
	    /// </summary>
	    private ApplyDetails _applySelectionDetails;
	    private ApplyDetails _applyDetails;
	    /// <summary>
	    /// Used together with _modifiedSinceLastExecution to decide whether the grid context menu
	    /// offers debugging.
	    /// </summary>
	    private bool _lastExecutedSuccess;
	    /// <summary>
	    /// Semantic analysis of the whole editor text, captured at each run. The debugger maps grid
	    /// cells back to EVALUATE statements through it.
	    /// </summary>
	    private SemanticAnalysis _lastExecutedAnalysis;
	    /// <summary>
	    /// One table per result grid. Each run disposes it and replaces it with a new set.
	    /// </summary>
	    private DataSet _dataSet;
	    private const string EvaluateLink = "EVALUATE";
	    /// <summary>
	    /// {0} and {1} are the start and end character offsets and {2} is the link text.
	    /// StatusLabel_HyperlinkClick parses the part after "evaluate:".
	    /// </summary>
	    private const string LinkWithHref = "<href=evaluate:{0};{1}>{2}</href>";
	    /// <summary>
	    /// Per-grid settings saved before each run and reapplied to the new grids by position.
	    /// </summary>
	    private List<GridSettings> _lastGridSettings = new();
	    private bool _modifiedSinceLastExecution = true;
	    /// <summary>
	    /// Text actually sent to the server, after the row-limit rewrite. The "show actual DAX
	    /// query" menu item displays it.
	    /// </summary>
	    private string _lastExecutedDax;
	    /// <summary>
	    /// Comparable form of the latest run's query before the row-limit rewrite. It decides
	    /// whether sorting and filtering survive the next run.
	    /// </summary>
	    private string _lastComparableDax;
	    /// <summary>
	    /// Added to a grid index to find the matching statement of the full editor query when
	    /// debugging a selection run.
	    /// </summary>
	    private int _firstSelectedEvaluateStatementIndex = -1;
	    /// <summary>
	    /// State that CancelQuery returns to when a run is cancelled.
	    /// </summary>
	    private QueryState _previousState = QueryState.NotExecuted;
	    /// <summary>
	    /// Volatile because CancelQuery sets it on the UI thread while the background run reads it.
	    /// </summary>
	    private volatile bool _cancellationRequested;
	    /// <summary>
	    /// Reader of the query in flight, so CancelQuery can close it during the fill. It is null
	    /// outside execution.
	    /// </summary>
	    private AmoDataReader _currentReader;
	    /// <summary>
	    /// Kept parallel to _statusLabels and the tab pages: index i of each belongs to the same
	    /// result table.
	    /// </summary>
	    private readonly List<GridView> _views = new();
	    private readonly List<LabelControl> _statusLabels = new();

	    private System.ComponentModel.IContainer components;
	    private SplitContainerControl splitContainerControl1;
	    private DaxEditor daxEditor;
	    private DevExpress.XtraTab.XtraTabControl xtraTabControl1;

	    /// <summary>
	    /// Builds the controls, then returns early in design mode. Otherwise it resolves services,
	    /// reads the auto-refresh and keep-sorting preferences, and wires editor events to this
	    /// view's events and to the debug logic.
	    /// </summary>
	    public DaxQueryView()
	    {
	        InitializeComponent();
	        if (Program.DesignMode) return;
        _telemetry = Program.DI<ITelemetry>();
        _modelManagerService = Program.DI<IModelManagerService>();
        _debugService = Program.DI<IDebugService>();
        _messages = Program.DI<IMessageDialogService>();
        _viewService = Program.DI<IViewService>();
		    _exportDataService = Program.DI<IExportDataService>();
		    AutoRefresh = PreferencesHelper.Current.DataBrowsing.AutoExecuteDaxQuery;
		    // The preference only chooses between Never and WhenQueryUnchanged; Always is never
		    // selected here.
		    KeepSortingAndFiltering = PreferencesHelper.Current.DataBrowsing.KeepFilteringAndSortingDaxQuery ? KeepSortingAndFilteringOption.WhenQueryUnchanged : KeepSortingAndFilteringOption.Never;

	        daxEditor.SetSkin(CurrentSkinIsDark);

	        daxEditor.AllowDebugCommaFormatting = true;

		    // Any content change marks the results as stale, which disables the debug-cell menu
		    // item until the next run.
		    daxEditor.ContentChanged += (_, _) => _modifiedSinceLastExecution = true;
		    daxEditor.SelectionChanged += (_, e) => SelectionChanged?.Invoke(this, e);
		    daxEditor.MessagesChanged += (_, e) => OnMessagesChanged(e.Messages);
	        daxEditor.DirtyChanged += (_, _) => DirtyChanged?.Invoke(this, EventArgs.Empty);
	        daxEditor.ContentChanged += (_, _) => EndDebuggingOnEdit();

	        // While debugging, the editor is read-only, and typing raises ModifyAttempt, which
	        // queues a request to stop debugging.
	        Daxscilla.ModifyAttempt += (_, _) => AskToStopDebugging();

	        // The callback brings this view to the front when the debugger navigates into the
	        // query.
	        _debugPresenter = new DebugCodePresenter(
	            daxEditor,
	            DebugDocument.Query,
	            () => _viewService.GoTo(this));
	    }

	    public string Content
	    {
	        get => daxEditor.Text;
	        set => daxEditor.Text = value;
	    }

	    bool IWorkDocumentView.ShouldSetSavePointAfterLoad() => true;

	    public WorkDocumentType Type => WorkDocumentType.DaxQuery;

	    void IDocumentView.SetSavePoint() => daxEditor.SetSavePoint();

	    public bool CanShowCodeActions() => daxEditor.CanShowCodeActions();

	    public void ShowCodeActions() => daxEditor.ShowCodeActions();

	    public bool CanExpandSelection() => daxEditor.CanExpandSelection();

	    public void ExpandSelection() => daxEditor.ExpandSelection();

	    protected override ComponentCollection Components => components?.Components;

	    public override bool ShowSemanticNotice => true;

	    /// <summary>
	    /// Underlying editor control, used for tokens, selections, parse info, settings and the
	    /// read-only flag.
	    /// </summary>
	    private SydeLor.Daxscilla Daxscilla => daxEditor.scintilla;

	    public DaxEditor DaxEditor => daxEditor;

	    public ICodeEditor Editor => daxEditor;

	    public bool IsDirty => daxEditor.IsDirty;

	    public string FileName { get; set; }

	    DebugDocument IDebugCodeView.Document => DebugDocument.Query;

	    /// <summary>
	    /// The read-only flag is saved only on the first attach, so a second session does not
	    /// overwrite the saved value with true.
	    /// </summary>
	    void IDebugCodeView.SetDebugSession(IDebugSession session)
	    {
	        if (!_debugPresenter.IsAttached)
	            _readOnlyBeforeDebugging = Daxscilla.ReadOnly;
	        Daxscilla.ReadOnly = true;
	        _debugPresenter.Attach(session);
	    }

	    /// <summary>
	    /// Does nothing when no session is attached. It skips restoring the flag if the editor
	    /// control is already disposed.
	    /// </summary>
	    void IDebugCodeView.EndDebugSession()
	    {
	        if (!_debugPresenter.IsAttached)
	            return;

	        _debugPresenter.Detach();
	        if (!Daxscilla.IsDisposed)
	            Daxscilla.ReadOnly = _readOnlyBeforeDebugging;
	    }

	    void IDebugCodeView.GotoNode(CallTreeNode node, bool forceRedraw)
	        => _debugPresenter.GotoNode(node, forceRedraw);

	    public bool CanStepIntoSelection()
	        => _debugPresenter?.CanStepIntoSelection() ?? false;

	    public void StepIntoSelection()
	        => _debugPresenter.StepIntoSelection();

	    /// <summary>
	    /// Runs the stop through BeginInvoke, after the current modify-attempt handling returns.
	    /// The pending flag drops duplicate requests until then.
	    /// </summary>
	    private void AskToStopDebugging()
	    {
	        if (_debugPresenter?.IsAttached != true || _stopDebuggingPromptPending)
	            return;

	        _stopDebuggingPromptPending = true;
	        BeginInvoke((Action)(() =>
	        {
	            _stopDebuggingPromptPending = false;
	            _debugService.StopForQueryEdit();
	        }));
	    }

	    /// <summary>
	    /// Any content change while a session is attached stops that session.
	    /// </summary>
	    private void EndDebuggingOnEdit()
	    {
	        if (_debugPresenter?.IsAttached == true)
	            _debugService.Stop();
	    }

    protected override void OnSkinChanged(string skinName, bool isDark)
    {
        daxEditor.SetSkin(isDark);
    }

	    internal override void RegisterView()
    {
	        _modelManagerService.ModelSaved += ModelManagerService_ModelSaved;
    }

	    /// <summary>
	    /// Undoes RegisterView's subscription and also disposes the debug presenter and the result
	    /// set.
	    /// </summary>
	    internal override void UnregisterView()
    {
	        _modelManagerService.ModelSaved -= ModelManagerService_ModelSaved;
	        _debugPresenter?.Dispose();
	        _dataSet?.Dispose();
    }

    /// <summary>
    /// After a model save, the editor text is analysed again against the saved metadata.
    /// </summary>
    private void ModelManagerService_ModelSaved( object sender, EventArgs e )
    {
        Daxscilla.SafeReanalyze();
    }

    public event EventHandler DirtyChanged;
    public event EventHandler SelectionChanged;

    /// <summary>
    /// Starts with a single grid, for which SpawnOrDestroyGrids hides the tab header.
    /// </summary>
    protected override void InitView()
    {
	        SpawnOrDestroyGrids(1); // Spawn one grid by default
	        daxEditor.Model = Model.MetadataObject;
        Daxscilla.DaxEditMode = SydeLor.DaxEditMode.Query;
    }

    /// <summary>
    /// Resets all per-run state after another model is loaded. It drops the session so the next run
    /// reconnects, clears cached results and status text, and collapses the results panel.
    /// Reanalysis happens only when a model is loaded, and auto-refresh only when a database is
    /// connected.
    /// </summary>
    void IModelRebindableView.RebindToLoadedModel()
    {
        _session = null;
        _sessionId = null;
        _dataSet?.Dispose();
        _dataSet = null;
        _lastExecutedSuccess = false;
        _lastExecutedDax = null;
        _lastComparableDax = null;
        _lastExecutedAnalysis = null;
        _lastGridSettings = new List<GridSettings>();
        _modifiedSinceLastExecution = true;
        _previousState = QueryState.NotExecuted;
        State = QueryState.NotExecuted;
        // Destroying down to zero clears only the kept first grid and removes the rest. Asking for
        // one grid afterwards adds nothing, because one view remains.
        SpawnOrDestroyGrids(0);
        SpawnOrDestroyGrids(1);
        foreach (var statusLabel in _statusLabels)
            statusLabel.Text = string.Empty;
	        splitContainerControl1.Collapsed = true;
	        xtraTabControl1.Enabled = true;

	        if (_modelManagerService.IsModelLoaded)
	        {
	            daxEditor.Model = Model.MetadataObject;
	            Daxscilla.SafeReanalyze();
	        }

        OnMessagesChanged(daxEditor.Messages);

        if (AutoRefresh && _modelManagerService.IsDbConnected)
            _ = RefreshDataAsync();

        InvalidateUI();
    }

    public WelriTia.TOMWrapper.ImpersonationSettings ImpersonationSettings { get; set; }
    public bool AllowImpersonation => true;

    /// <summary>
    /// Opens a new session with the current impersonation settings. With auto-refresh on, it reruns
    /// the query unless a run is already in progress.
    /// </summary>
    public void Reconnect()
    {
	        _session = Model.Handler.NewServerSession(ImpersonationSettings);
	        if (AutoRefresh && !_suspendRefreshDataAsync)
	            _ = RefreshDataAsync();
    }

	    private Model Model => _modelManagerService.ModelHandler.Model;
	    /// <summary>
	    /// Grid of the selected tab, which relies on _views and the tab pages staying in the same
	    /// order.
	    /// </summary>
	    private GridView GetCurrentView => _views[xtraTabControl1.SelectedTabPageIndex];
	    public bool AutoRefresh { get; set; }
	    public KeepSortingAndFilteringOption KeepSortingAndFiltering { get; set; }
	    bool IDaxEditorView.CanDefineMeasure => daxEditor.CanDefineMeasure;
	    bool IDaxEditorView.CanInlineMeasure => daxEditor.CanInlineMeasure;
	    bool IDaxEditorView.CanFormat => daxEditor.CanFormat;

    public bool CanExecute() => State != QueryState.Running && _modelManagerService.IsDbConnected;

    public void Execute()
    {
        if (State == QueryState.Running)
            return;

	        _ = ExecuteQueryInternal(true, ExecuteMode.FullOrSelection);
    }

    public bool CanExecuteFullQuery()
	        => State != QueryState.Running && _modelManagerService.IsDbConnected;

    public void ExecuteFullQuery()
    {
        if (State == QueryState.Running)
            return;

	        _ = ExecuteQueryInternal(true, ExecuteMode.Full);
    }

    /// <summary>
    /// Caption comes from the details cached by CanApplySelection; GetApplyCaption below uses
    /// CanApply's cache.
    /// </summary>
    public string GetApplySelectionCaption() => _applySelectionDetails.GetName(true);
    public string GetApplyCaption() => _applyDetails.GetName(false);

    public bool CanApplySelection()
    {
        _applySelectionDetails = DaxEditor.DaxApplier.GetApplySelectionDetails();
        // Treated as enabled whenever Enabled differs from its default value.
        return _applySelectionDetails.Enabled != default;
    }

    public bool CanApply()
    {
        _applyDetails = DaxEditor.DaxApplier.GetApplyDetails();
        return _applyDetails.Enabled != default;
    }

	    public bool CanExport() => State == QueryState.Success;

	    /// <summary>
	    /// Export-all is offered only when there is more than one result tab.
	    /// </summary>
	    public bool CanExportAllResults() => State == QueryState.Success && xtraTabControl1.TabPages.Count > 1;

    public void ExportAllResults()
    {
        if (_dataSet is null || _dataSet.Tables.Count == 0)
            return;

        // Passes -1 as the table index, where Export passes the selected tab index.
        _exportDataService.ExportData(_dataSet, Caption, -1);
    }

    public void Export()
    {
        if (_dataSet is null || _dataSet.Tables.Count == 0)
            return;

        _exportDataService.ExportData(_dataSet, Caption, xtraTabControl1.SelectedTabPageIndex);
    }

	    public void Apply()
    {
        DaxEditor.DaxApplier.Apply();
    }

    /// <summary>
    /// Applies the editor's changes, then saves the model with the view service's
    /// AcceptDirtyExpressions set to false for the duration of the save.
    /// </summary>
    public void ApplyAndSync()
    {

	        DaxEditor.DaxApplier.Apply();
	        _viewService.AcceptDirtyExpressions = false;
	        _modelManagerService.Save();
	        _viewService.AcceptDirtyExpressions = true;
    }

    public void ApplySelection()
    {
        DaxEditor.DaxApplier.ApplySelection();
    }

    public void ApplySelectionAndSync()
    {

	        DaxEditor.DaxApplier.ApplySelection();
	        _viewService.AcceptDirtyExpressions = false;
	        _modelManagerService.Save();
	        _viewService.AcceptDirtyExpressions = true;
    }

    public bool CanExecuteQueryFromSelection() => State != QueryState.Running && _modelManagerService.IsDbConnected;

    

    public void ExecuteQueryFromSelection()
    {
        if (State == QueryState.Running)
            return;

	        _ = ExecuteQueryInternal(true, ExecuteMode.SelectionOnly);
    }

	    /// <summary>
	    /// Prepares a run on the calling thread and returns the background task. Editor data is
	    /// read inside Invoke because RefreshDataAsync may call this from other threads. Without
	    /// force, invalid or blank DAX returns at once; with force it is still sent, so the server
	    /// reports the error. Returns a completed task when no database is connected.
	    /// </summary>
	    [Localizable(false)]
	    private Task ExecuteQueryInternal(bool force, ExecuteMode mode, bool limitRows = true)
	    {
	        if (!_modelManagerService.IsDbConnected) return Task.CompletedTask;

	        _lastExecutedSuccess = false;
	        // Cleared before the run, so edits made while the query runs mark it as modified
	        // again.
	        _modifiedSinceLastExecution = false;
	        _lastExecuteMode = mode;
	        IList<QueryTextTransformer.EvaluateStatement> evaluateStatements = null;
	        string dax = null;
	        bool invalidDax = false;
	        IList<(int SelectionStart, int SelectionLength)> selections = Array.Empty<(int, int)>();
	        DaxLocale locale = DaxLocale.English;

	        // Saved before any grid is rebuilt; RestoreGridStateIfUnchanged reapplies these
	        // settings after the fill.
	        SaveGridState();
	        Invoke(new Action(() =>
	        {
	            // Tokenizes on demand so statement detection has tokens even before the editor has
	            // produced any.
	            if (Daxscilla.Tokens == null || Daxscilla.Tokens.Count == 0)
	                ((SydeLor.Contracts.IDaxProvider)Daxscilla).Tokenize();

	            (evaluateStatements, _) = QueryTextTransformer.GetEvaluateStatementsAndDefines(Daxscilla.Tokens);
	            // Sorted by start and turned into start and length. Ranges 40–55 and 10–20 become
	            // [(10,10),(40,15)].
	            selections = Daxscilla.Selections.OrderBy(s => s.Start).Select(s => (s.Start, s.End - s.Start)).ToArray();

	            dax = Daxscilla.Dax;
	            if (Daxscilla.DaxSettings.Locale == SydeLor.Configuration.Locale.European)
	                locale = DaxLocale.European;

	            // Only a parse result with errors marks the text invalid; a missing ParseInfo does
	            // not.
	            invalidDax = Daxscilla.ParseInfo is { } parseInfo && parseInfo.HasErrors;
	        }));

	        // The inner check means that with force the run continues even for invalid or blank
	        // text.
	        if (invalidDax || string.IsNullOrWhiteSpace(dax))
	            if (!force) return Task.CompletedTask;

	        // Set to 0 so that in full runs grid i maps to statement i. For a selection run,
	        // statements ending at 30, 80 and 150 with a selection starting at 90 give 2.
	        _firstSelectedEvaluateStatementIndex = 0;
	        IReadOnlyList<TransformedQueryPart> transformedQuery = null;

	        if (mode == ExecuteMode.SelectionOnly || (mode == ExecuteMode.FullOrSelection && selections.Any(s => s.SelectionLength > 0)))
	        {
	            // Statements of the full query that end before the selection precede the first
	            // result grid.
	            if (evaluateStatements is not null && selections.Count > 0)
	                _firstSelectedEvaluateStatementIndex = evaluateStatements.Count(st => st.EvaluateToChar < selections[0].SelectionStart);

	            // With smart selection, QueryTextTransformer turns the selections into query
	            // parts, each with a title and a character range. If that call throws, or smart
	            // selection is off, the selected texts are simply joined by newlines and
	            // transformedQuery stays null.
	            if (PreferencesHelper.Current.DataBrowsing.DaxQuerySmartSelection)
	            {
	                try
	                {
	                    transformedQuery = QueryTextTransformer.GetQueryFromSelection(dax, Model.MetadataObject, selections, Daxscilla.SemanticEngineFeatures,
	                        Daxscilla.DaxSettings.Locale == SydeLor.Configuration.Locale.English ? DaxLocale.English : DaxLocale.European);
	                    // The parts are joined into one query; their ranges are kept in
	                    // transformedQuery for the status-label links.
	                    dax = string.Join("\n", transformedQuery.Select(t => t.Dax));
	                }
	                catch (Exception ex)
	                {
	                    _telemetry.TrackException(ex, "ExecuteQueryInternal:DaxQuerySmartSelection");
	                    dax = string.Join("\n", selections.Select(s => dax.Substring(s.SelectionStart, s.SelectionLength)));
	                }
	            }
	            else
	            {
	                dax = string.Join("\n", selections.Select(s => dax.Substring(s.SelectionStart, s.SelectionLength)));
	            }

	            (evaluateStatements, _) = QueryTextTransformer.GetEvaluateStatementsAndDefines(AstHelper.Tokenize(dax, locale));
	        }

	        // Analysis of the full editor text, not of the selection, which is why StartDebugger
	        // adds _firstSelectedEvaluateStatementIndex.
	        _lastExecutedAnalysis = Daxscilla.GetSemanticAnalysis();

	        // Shows the results panel, disables the tabs during the run and puts a loading panel
	        // on the current grid.
	        Invoke(new Action(() =>
	        {
	            splitContainerControl1.Collapsed = false;
	            xtraTabControl1.UseDisabledStatePainter = false;
	            xtraTabControl1.Enabled = false;
	            GetCurrentView.ShowLoadingPanel();
	        }));

	        // The state before the run is remembered so CancelQuery can return to it.
	        _cancellationRequested = false;
	        _previousState = State;
	        State = QueryState.Running;
	        // Runs on a thread-pool thread. Grid updates inside RunQueryInternal go back to the UI
	        // thread through Invoke.
	        return Task.Factory.StartNew(() =>
	        {
	            try
	            {
	                // Keeps a Reconnect made during the run from triggering another refresh.
	                _suspendRefreshDataAsync = true;
	                // A limit of 0 disables row limiting; the "getAllRows" link reruns the query
	                // this way.
	                // A failed or cancelled run returns its outcome: only a successful one can be debugged.
	                _lastExecutedSuccess = _telemetry.TrackUserAction("RunDaxQuery", () =>
	                    RunQueryInternal(dax, limitRows ? PreferencesHelper.Current.DataBrowsing.DaxQueryMaxRows : 0, evaluateStatements, transformedQuery),
	                    _modelManagerService.GetModelTelemetry()) == UserActionOutcome.Success;
	                // Stored after every outcome, from the pre-limit text, so the next run can
	                // compare against it.
	                _lastComparableDax = DaxTokenizer.ToDaxComparableString(dax);
	            }
	            finally
	            {
	                // Cleared in finally so an exception from the run cannot leave auto-refresh
	                // suspended.
	                _suspendRefreshDataAsync = false;
	            }
	        });
	    }

		    /// <summary>
		    /// Runs on the background thread. It replaces _dataSet, connects if needed, checks for
		    /// an early cancel and applies the row limit. Then it executes the reader, fills the
		    /// data set while timing both phases, and rebuilds grids and status labels on the UI
		    /// thread. Any exception is shown as a server error and the grids are cleared; the
		    /// outcome is Cancelled if a cancel was requested and Failure otherwise.
		    /// </summary>
		    private UserActionOutcome RunQueryInternal(string dax, int rowLimit, IList<QueryTextTransformer.EvaluateStatement> evaluateStatements, IReadOnlyList<TransformedQueryPart> transformedQuery)
	    {
	        // Computed before the row-limit rewrite, the same way as _lastComparableDax, so the
	        // two forms can match.
	        var currentComparableQuery = DaxTokenizer.ToDaxComparableString(dax);
	        try
	        {
	            _dataSet?.Dispose();
	            _dataSet = new DataSet();
	            // No session on the first run or after a rebind.
	            if (_session is null) Reconnect();
	            _sessionId = _session.SessionID;

	            // A cancel that arrives before the query is sent only re-enables the tabs;
	            // CancelQuery has already restored the state.
	            if (_cancellationRequested)
	            {
	                Invoke(new Action(() =>
	                {
	                    xtraTabControl1.Enabled = true;
	                    InvalidateUI();
	                }));
	                return UserActionOutcome.Cancelled;
	            }

	            var stopwatch = new Stopwatch();

	            stopwatch.Start();

	            // Requests rowLimit + 1 rows from statements marked ShouldLimitRows so an overflow
	            // can be detected. With a limit of 500, up to 501 rows return, and 501 > 500
	            // selects the "limit reached" label.
	            if (rowLimit > 0 && evaluateStatements?.Count > 0)
	                dax = QueryTextTransformer.TransformTopNOrderBy(dax, rowLimit + 1, evaluateStatements.Where(e => e.ShouldLimitRows).ToList());

	            // Recorded before execution, so the actual query can be inspected even when it
	            // fails.
	            _lastExecutedDax = dax;

	            long queryDuration;
	            long serializationDuration;

	            // Execute the DAX query:
	            using (var reader = _session.ExecuteReader(dax) as AmoDataReader)
	            {
	                // Query time runs until the reader returns; the fill into the data set is
	                // timed separately as serialization time.
	                queryDuration = stopwatch.ElapsedMilliseconds;
	                stopwatch.Stop();
	                // Exposed so CancelQuery can close the reader while the fill is running.
	                _currentReader = reader;

	                var da = new AmoDataAdapter(reader);

	                stopwatch.Reset();
	                stopwatch.Start();
	                da.Fill(_dataSet);
	                stopwatch.Stop();
	                serializationDuration = stopwatch.ElapsedMilliseconds;
	            }

	            _currentReader = null;

	            Invoke(new Action(() =>
	            {
	                // Grids are rebuilt only while State is still Running; the lines after this
	                // block run in either case.
	                if (State == QueryState.Running)
	                {
	                    // One grid per returned table.
	                    SpawnOrDestroyGrids(_dataSet.Tables.Count);
	                    // Clears the error text a previous failure left on the first grid.
	                    if (_views[0] is CustomCopyZoomableGridView firstView)
	                        firstView.EmptyMessage = null;

	                    // Assign datatable to each grid
	                    for (int i = 0; i < _dataSet.Tables.Count; i++)
	                    {
	                        _views[i].BeginUpdate();
	                        _views[i].AssignColumns(_dataSet.Tables[i], true);
	                        // Each call reapplies saved settings to every view that has a saved
	                        // entry, not only view i.
	                        RestoreGridStateIfUnchanged(currentComparableQuery);

	                        // Unsubscribes first so the handler is attached once, even though the
	                        // grids are reused across runs.
	                        _views[i].ShowFilterPopupExcel -= DaxQueryView_ShowFilterPopupExcel;
	                        _views[i].ShowFilterPopupExcel += DaxQueryView_ShowFilterPopupExcel;

	                        // Update info on the status label
	                        var rowCount = _dataSet.Tables[i].Rows.Count;
	                        var evaluateLink = EvaluateLink; // Default

	                        // Without transformed parts, the link spans statement i in the editor.
	                        // With parts, it spans the i-th part not titled "<DEFINE_SECTION>" and
	                        // shows that part's title. Parts [define, Q1, Q2] give grid 1 a link
	                        // to Q2.
	                        if (evaluateStatements is not null && i < evaluateStatements.Count && transformedQuery == null)
	                        {
	                            var stmt = evaluateStatements[i];
	                            evaluateLink = string.Format(LinkWithHref, stmt.EvaluateFromChar, stmt.EvaluateToChar, EvaluateLink);

	                        } else if (transformedQuery is not null)
	                        {
	                            if (i < transformedQuery.Count(p => p.Title != "<DEFINE_SECTION>"))
	                            {
	                                var part = transformedQuery.Where(p => p.Title != "<DEFINE_SECTION>").ElementAt(i);
	                                evaluateLink = string.Format(LinkWithHref, part.FromChar, part.ToChar, part.Title);
	                            }
	                        }

	                        var qInfo = string.Format(Strings.QueryDurationInfo, queryDuration, serializationDuration);

	                        // The limit message appears only when more rows than the limit came
	                        // back and statement i was one of the limited statements.
	                        if (evaluateStatements is not null &&
	                            rowLimit > 0 && rowCount > rowLimit
	                                && i < evaluateStatements.Count && evaluateStatements[i].ShouldLimitRows)
	                        {
	                            _statusLabels[i].Text = string.Format(Strings.QueryReturnedRowsLimitReached, evaluateLink, rowLimit, qInfo);
	                        }
	                        else
	                        {
	                            _statusLabels[i].Text = Strings.QueryReturnedRowsMessage.Format(rowCount, evaluateLink, qInfo);
	                        }

	                        _views[i].EndUpdate();
	                    }
	                }

	                // Runs whether or not the grids were rebuilt.
	                GetCurrentView.HideLoadingPanel();
	                xtraTabControl1.Enabled = true;
	                _previousState = QueryState.Success;
	                State = QueryState.Success;
	                OnMessagesChanged(daxEditor.Messages);

	                InvalidateUI();
	            }));
	            return UserActionOutcome.Success;
	        }
	        catch (Exception e)
	        {
	            // Reports the error in the messages, writes a pointer to it on the first status
	            // label, and shows the exception text as the first grid's empty message.
	            Invoke(new Action(() =>
	            {
	                OnServerError(new[] { string.Format(Strings.ASEngineErrorPrefix, e.Message) });
	                // Add the error message to the first status label, but keep the datatables clean
	                _statusLabels[0].Text = Strings.ErrorExecutingQuerySeeResults;
	                _views[0].HideLoadingPanel();
	                if (_views[0] is CustomCopyZoomableGridView firstView)
	                    firstView.EmptyMessage = e.Message;

	                    _previousState = QueryState.Failed;
	                    State = QueryState.Failed;
	                    // Clears the first grid's data and columns and removes all other grids.
	                    SpawnOrDestroyGrids(0);
	                    InvalidateUI();
	                }));
	            // A cancel that makes the server command or the reader throw ends here and is
	            // reported as Cancelled.
	            return _cancellationRequested ? UserActionOutcome.Cancelled : UserActionOutcome.Failure;
	        }
	    }

    public QueryState State { get; private set; }

	    /// <summary>
	    /// For columns typed as object, the Excel-style filter popup is reduced to its plain value
	    /// list by switching off every typed filter option.
	    /// </summary>
	    private void DaxQueryView_ShowFilterPopupExcel(object sender, FilterPopupExcelEventArgs e)
	    {
	        if (e.Column.ColumnType != typeof(object)) return;

	        e.ShowAggregates = false;
	        e.ShowComparisons = false;
	        e.ShowCustomFilters = false;
	        e.ShowFiltersTab = false;
	        e.ShowLikeFilters = false;
	        e.ShowNulls = false;
	        e.ShowBlanks = false;
	        e.ShowPredefinedFilters = false;
	        e.ShowSequences = false;
	    }

    public bool CanCancelQuery() => State == QueryState.Running;

    /// <summary>
    /// Does nothing unless a run is in progress. It sets the flag first so the background run
    /// reports Cancelled. It then cancels the server command by session ID, recording connection or
    /// invalid-operation errors, and closes the open reader while ignoring any error. Finally it
    /// restores the pre-run state and hides the loading panel.
    /// </summary>
    public void CancelQuery()
    {
        if (State == QueryState.Running)
        {
            _cancellationRequested = true;

            if (!string.IsNullOrEmpty(_sessionId))
            {
                var server = _modelManagerService.ModelHandler?.Database?.Server;
                if (server is not null && server.Connected)
                {
                    try
                    {
                        server.CancelCommand(_sessionId);
                    }
                    catch (Exception ex) when (ex is ConnectionException or InvalidOperationException)
                    {
                        _telemetry.TrackException(ex, nameof(CancelQuery));
                    }
                }
            }

            if (_currentReader is { IsClosed: false })
            {
                try
                {
                    _currentReader.Close();
                }
                catch
                {
                    // Ignore errors while aborting an in-flight query.
                }
            }

            // Returning to the pre-run state lets CanExecute allow a new run at once.
            State = _previousState;
            GetCurrentView.HideLoadingPanel();
        }
    }

    void IRefreshableDataView.CancelRefresh()
    {
        CancelQuery();
    }

	    /// <summary>
	    /// Sets the number of grids to numberOfGrids and keeps views, tab pages and status labels
	    /// aligned by index. Shrinking walks from the end, clears each grid, and disposes and
	    /// removes all but grid 0, so a request for 0 leaves one empty grid. Negative counts are
	    /// ignored, and the tab header is shown unless exactly one grid is requested.
	    /// </summary>
	    private void SpawnOrDestroyGrids(int numberOfGrids)
	    {
	        if (numberOfGrids < 0)
	            return;

	        if (numberOfGrids < _views.Count)
	        {
	            for (int i = _views.Count - 1; i >= numberOfGrids; i--)
	            {
	                _views[i].GridControl.DataSource = null;
	                _views[i].Columns.Clear();
	                if (i != 0) // Keep first grid instance
	                {
	                    _views[i].GridControl.Dispose();
	                    _views[i].Dispose();
	                    _views.RemoveAt(i);
	                    xtraTabControl1.TabPages.Remove(xtraTabControl1.TabPages[i], true);
	                    _statusLabels.Remove(_statusLabels[i]);
	                }
	            }
	        }
	        else
	        {
	            // Starts at Count + 1 so tab titles are 1-based: with one grid and a request for
	            // 3, tabs "2" and "3" are added.
	            for (int i = _views.Count + 1; i <= numberOfGrids; i++)
	            {
	                var newTab = xtraTabControl1.TabPages.Add(i.ToString());
	                var containerPanel = new PanelControl()
	                {
	                    Dock = DockStyle.Top,
	                    AutoSize = true,
	                    BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder,
	                };
	                var statusLabel = new LabelControl()
	                {
	                    Dock = DockStyle.Fill,
	                    AllowHtmlString = true
	                };
	                // Status-label links are handled by StatusLabel_HyperlinkClick, which selects
	                // statement text or reruns without the row limit.
	                statusLabel.HyperlinkClick += StatusLabel_HyperlinkClick;
	                var newView = new CustomCopyZoomableGridView();
	                _views.Add(newView);
	                var newGrid = new GridControl();
	                newView.GridControl = newGrid;

	                newView.OptionsBehavior.Editable = false;
	                newView.OptionsClipboard.AllowCopy = DefaultBoolean.True;
	                newView.OptionsClipboard.AllowCsvFormat = DefaultBoolean.True;
	                newView.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.True;
	                newView.OptionsCustomization.AllowFilter = true;
	                newView.OptionsCustomization.AllowGroup = true;
	                newView.OptionsCustomization.AllowSort = true;
	                newView.OptionsMenu.EnableColumnMenu = true;
	                newView.OptionsSelection.UseIndicatorForSelection = false;
	                newView.OptionsSelection.MultiSelect = true;
	                newView.OptionsSelection.MultiSelectMode = GridMultiSelectMode.CellSelect;
	                newView.OptionsView.ColumnAutoWidth = false;
	                newView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
	                newView.OptionsView.ShowGroupPanel = false;
	                newView.OptionsView.ShowIndicator = false;
	                newView.OptionsSelection.EnableAppearanceFocusedCell = false;

	                newView.CustomCopyToClipboard += View_CustomCopyToClipboard;
	                newView.PopupMenuShowing += View_PopupMenuShowing;
	                newView.RowCellStyle += View_RowCellStyle;
	                newView.SelectionChanged += View_SelectionChanged;
	                GridViewColumnSelectionHelper.SetupColumnSelection(newView);

	                newGrid.Dock = DockStyle.Fill;
	                newGrid.MainView = newView;
	                newGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { newView });
	                newTab.Controls.Add(newGrid);
	                newTab.Controls.Add(containerPanel);
	                containerPanel.Controls.Add(statusLabel);
	                _statusLabels.Add(statusLabel);
	                newGrid.UseDisabledStatePainter = false;
	            }
	        }

	        xtraTabControl1.ShowTabHeader = numberOfGrids == 1 ? DefaultBoolean.False : DefaultBoolean.True;
	    }

	    /// <summary>
	    /// An aggregate appears only when more than one cell is selected; one or no cell sets it to
	    /// null, which raises the change event once.
	    /// </summary>
	    private void View_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
	    {
	        if (sender is not GridView view)
	            return;

	        var selectedCells = view.GetSelectedCells();
	        ValueAggregation = selectedCells.Length > 1 ? ValueAggregator.Aggregate(selectedCells.Select(c => view.GetRowCellValue(c.RowHandle, c.Column))) : null;
	    }

	    /// <summary>
	    /// A DateTime column without a display format switches to the "G" format once it shows a
	    /// value with a time part, and the column keeps that format afterwards. Pure dates leave
	    /// the format alone.
	    /// </summary>
	    private void View_RowCellStyle(object sender, RowCellStyleEventArgs e)
	    {
	        if (e.CellValue is DateTime dt)
	        {
	            if (e.Column.DisplayFormat.FormatType == FormatType.None && dt.Date != dt)
	            {
	                e.Column.DisplayFormat.FormatType = FormatType.DateTime;
	                e.Column.DisplayFormat.FormatString = "G";
	            }
	        }
	    }

	    /// <summary>
	    /// In the column menu, Average and Max are hidden, Min and Count move to where Count
	    /// Distinct sits, and Count Distinct starts a group. The user menu gets a debug entry when
	    /// the debugger is enabled and an analysis exists. Any menu gets the actual-query item once
	    /// a query was sent.
	    /// </summary>
	    private void View_PopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
	    {
        (sender as GridView).AddLockColumnWidthsPopupMenuOption(e);

        // See: https://documentation.devexpress.com/CoreLibraries/DevExpress.XtraGrid.GridStringId.GridViewFooterSumItemFormatString.aspx
        if (e.MenuType == GridMenuType.Column)
        {
            // Default sum operators will calculate the sum, but in case of calculated columns, this may not work.
            // We therefore remove these options and replace it with our own custom options. See below.
            var items = ((DevExpress.Utils.Menu.DXSubMenuItem)e.Menu).Items.ToList();
            foreach (var item in items)
            {
                if (item.Tag != null)
                {
                    switch ((GridStringId)item.Tag)
                    {
                        case GridStringId.MenuFooterSum:
                            break;
                        case GridStringId.MenuFooterAverage:
                        case GridStringId.MenuFooterMax:
                            item.Visible = false;
                            break;
                        // Each move targets the index Count Distinct has at that moment.
                        case GridStringId.MenuFooterMin:
                        case GridStringId.MenuFooterCount:
                            ((DevExpress.Utils.Menu.DXSubMenuItem)e.Menu).Items.Move(item, ((DevExpress.Utils.Menu.DXSubMenuItem)e.Menu).Items.IndexOf(i => i.Tag != null && (GridStringId)i.Tag == GridStringId.MenuFooterCountDistinct));
                            break;
                        case GridStringId.MenuFooterCountDistinct:
                            item.BeginGroup = true;
                            break;
                    }
                }
            }
        }

        if (e.Menu is not null && e.Menu.MenuType == GridMenuType.User)
        {
            // Add Debug Cell option
            if (_debugService.DebuggerEnabled && _lastExecutedAnalysis is not null)
            {
                // Results no longer match the editor text when it was edited after the run or the
                // run failed, so the entry is shown disabled.
                if (_modifiedSinceLastExecution || !_lastExecutedSuccess)
                {
                    e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem(Strings.DebugRunQuery) { Enabled = false });
                }
                else if (_lastExecutedAnalysis.HasError)
                {
                    e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem(Strings.DebugNotAvailable) { Enabled = false });
                }
                else
                {
                    e.Menu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem(Strings.DebugCell, (_, _) => StartDebugger(e.HitInfo)));
                }
            }
        }

        // Line endings are normalized before the text is shown.
        if (!string.IsNullOrEmpty(_lastExecutedDax) && e.Menu is not null)
        {
            var item = new DevExpress.Utils.Menu.DXMenuItem(Strings.ShowActualDaxQuery, (_, _) => ScriptOutputForm.ShowObject(_lastExecutedDax.ReplaceLineEndings(), Strings.ActualDaxQuery, true))
            {
                BeginGroup = true
            };
            e.Menu.Items.Add(item);
        }
    }

    /// <summary>
    /// Maps the clicked grid to an EVALUATE statement by adding
    /// _firstSelectedEvaluateStatementIndex. In a selection run whose first selected statement is
    /// at index 2, the second grid maps to 1 + 2 = 3. The cell's filter context is then translated
    /// into a debug entry point. A null entry point shows a warning with the error, and
    /// format-string expressions are refused.
    /// </summary>
    private void StartDebugger(GridHitInfo hitInfo)
    {
		        SemanticAnalysis analysis = _lastExecutedAnalysis;
		        if (analysis?.SemanticTree is not QueryNode queryNode)
		            return;

		        int resultTableIndex = _views.IndexOf(hitInfo.View) + _firstSelectedEvaluateStatementIndex;
		        if (resultTableIndex >= queryNode.EvaluateStatements.Count)
		            return;

		        var queryFilterTranslator = new QueryDebugFilterTranslator(Daxscilla.Dax, queryNode, resultTableIndex);
	        // The translator raises this event when it needs the rows of a result table.
	        queryFilterTranslator.SubstituteWithIndexValuesNeeded += FilterTranslator_SubstituteWithIndexValuesNeeded;
	        var cellContext = new GridCellContext(hitInfo);
	        DebugEntryPoint debugEntryPoint = queryFilterTranslator.GetDebugEntryPointFromQueryCell(cellContext, out var error);

	        if (debugEntryPoint is null)
	        {
	            _messages.ShowWarning(Strings.UnableToDebug, error);
	        }
	        else if (debugEntryPoint.MeasureDaxProperty == DaxProperty.FormatString)
	        {
	            _messages.ShowWarning(Strings.UnableToDebug, Strings.UnableToDebugFormatStringExpression);
	        }
	        else
	        {
	            _debugService.Start(debugEntryPoint, this);
	        }
	    }

    /// <summary>
    /// Supplies row values when a debugged SUBSTITUTEWITHINDEX uses a variable that is itself
    /// evaluated by one of the query's EVALUATE statements. That statement's grid provides the
    /// rows. When no statement matches, RowValues is left unset.
    /// </summary>
    private void FilterTranslator_SubstituteWithIndexValuesNeeded(object sender, SubstituteWithIndexValuesNeededEventArgs e)
    {
        SemanticAnalysis analysis = _lastExecutedAnalysis;
        // True when the analysis is null or has errors; in both cases nothing is supplied.
        if (analysis?.HasError != false)
            return;

	        if (analysis.SemanticTree is QueryNode queryNode &&
	            e.IndexTableArg is VariableRefNode indexTableArg &&
	            queryNode.EvaluateStatements.IndexOf(n => n.Expression is VariableRefNode v && ReferenceEquals(indexTableArg.Variable, v.Variable)) is not -1 and var resultTableIndex)
	        {
	            // Equal counts mean the grids match the full query one to one, not a selection
	            // subset; otherwise a QueryDebugException explains why.
	            if (resultTableIndex < _views.Count && queryNode.EvaluateStatements.Count == _views.Count)
	            {
	                // The grid rows can stand in for the index table only if the sort order
	                // matches the statement's ORDER BY.
	                if (!e.IsSortOrderIdentical(queryNode.EvaluateStatements[resultTableIndex].OrderBy))
	                    throw new QueryDebugException(string.Format(Strings.UnableToDebugSubstituteWithIndexSortOrder, indexTableArg.Variable.Name));

	                var gridView = _views[resultTableIndex];
	                // The requested index must not exceed the grid's row count.
	                if (e.ColumnIndexValue > gridView.RowCount)
		                    throw new QueryDebugException(Strings.UnableToDebugFunctionWithIndexTable.Format(DaxFunction.SUBSTITUTEWITHINDEX, e.ColumnIndexValue, gridView.RowCount));

		                e.RowValues = GridCellContext.GetRowValues(gridView, (int)e.ColumnIndexValue);
		            }
	            else
	            {
	                throw new QueryDebugException(string.Format(Strings.UnableToDebugSubstituteWithIndexMissingIndexTable, indexTableArg.Variable.Name));
	            }
	        }
    }

    /// <summary>
    /// Copying a single cell writes its value as a DAX literal. Strings are quoted, and DateTime
    /// becomes a dt literal when the engine allows date literals, otherwise DATE(...) plus
    /// TIME(...) if there is a time part. Booleans become lowercase, doubles use the locale's
    /// decimal separator, and decimals are wrapped in CURRENCY. In the European locale, 1.5 copies
    /// as "1,5". Other types fall back to the grid copy without headers, and multi-cell selections
    /// keep the default copy.
    /// </summary>
    [Localizable(false)]
    private void View_CustomCopyToClipboard(object sender, CancelEventArgs e)
    {
        if (sender is not GridView view)
            return;

	        if (view.SelectedRowsCount == 1 && view.GetSelectedCells().Length == 1)
	        {
	            view.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.False;
            var val = view.GetFocusedValue();
            if (val is string)
                Clipboard.SetText($"\"{val}\"");
	            else if (val is DateTime dt)
	                Clipboard.SetText(daxEditor.scintilla.SemanticEngineFeatures.AllowDateLiterals ? "dt\"" + (dt.TimeOfDay.TotalMilliseconds > 0 ? dt.ToString("s") : dt.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)) + "\"" :
	                                    $"DATE({dt.Year},{dt.Month},{dt.Day})" + (dt.TimeOfDay.TotalMilliseconds > 0 ? $" + TIME({dt.Hour},{dt.Minute},{dt.Second})" : ""));
	            else if (val is bool b)
	                Clipboard.SetText(b ? "true" : "false");
	            else if (val is double dbl)
	                Clipboard.SetText(dbl.ToString(new NumberFormatInfo { NumberDecimalSeparator = Daxscilla.DaxSettings.Locale == SydeLor.Configuration.Locale.English ? "." : "," }));
	            else if (val is decimal dec)
	                Clipboard.SetText("CURRENCY(" + dec.ToString(new NumberFormatInfo { NumberDecimalSeparator = Daxscilla.DaxSettings.Locale == SydeLor.Configuration.Locale.English ? "." : "," }) + ")");
	            else view.CopyToClipboard();

            // Headers are switched back on and Cancel suppresses the grid's own copy, since the
            // clipboard is already set.
            view.OptionsClipboard.CopyColumnHeaders = DefaultBoolean.True;
            e.Cancel = true;
        }
    }

    /// <summary>
    /// An "evaluate:from;to" link skips the 9-character "evaluate:" prefix and passes to + 1 and
    /// from to SetSelection. "evaluate:12;40" calls SetSelection(41, 12). A "getAllRows" link
    /// reruns the latest mode, forced and with no row limit.
    /// </summary>
    [Localizable(false)]
    private void StatusLabel_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
    {
        if (e.Link.StartsWith("evaluate"))
        {
            var parts = e.Link[9..].Split(';').Select(int.Parse).ToArray();
            Daxscilla.SetSelection(parts[1] + 1, parts[0]);
            Daxscilla.Focus();
        }
        if (e.Link == "getAllRows")
        {
	            _ = ExecuteQueryInternal(true, _lastExecuteMode, false);
	            InvalidateUI();
	        }
    }

	    /// <summary>
	    /// Blocks until the run finishes. It is not forced, so invalid or blank text is skipped.
	    /// </summary>
	    public void RefreshData()
	    {
	        ExecuteQueryInternal(false, _lastExecuteMode).Wait();
	    }

	    /// <summary>
	    /// While the run is awaited, cancelling the token calls CancelQuery. The registration is
	    /// disposed afterwards, so later cancellation has no effect.
	    /// </summary>
	    public async Task RefreshDataAsync(CancellationToken cancellationToken = default)
	    {
	        if (!_modelManagerService.IsDbConnected)
	            return;

	        using var cancellationRegistration = cancellationToken.Register(CancelQuery);
	        await ExecuteQueryInternal(false, _lastExecuteMode);
	    }

	    public void PreferencesChanged()
	    {
	        DaxEditor.PreferencesChanged();
	    }

	    public event EventHandler ValueAggregationChanged;

	    /// <summary>
	    /// Raises ValueAggregationChanged only when the new value differs by ==.
	    /// </summary>
	    private ValueAggregation ValueAggregation
	    {
	        get => _valueAggregation;
	        set
	        {
	            if (value == _valueAggregation) return;

	            _valueAggregation = value;
	            OnValueAggregationChanged();
	        }
	    }

	    ValueAggregation IValueAggregationProvider.ValueAggregation => ValueAggregation;

	    private void OnValueAggregationChanged()
	    {
	        ValueAggregationChanged?.Invoke(this, EventArgs.Empty);
	    }

    /// <summary>
    /// One settings entry per view, in view order.
    /// </summary>
    private void SaveGridState()
    {
        if (_views != null && _views.Any())
        {
            _lastGridSettings = _views.Select(GridSettings.SaveGridSettings).ToList();
        }
    }

    /// <summary>
    /// Settings are matched to views by index. Never passes false, Always passes true, and
    /// WhenQueryUnchanged passes true only when the comparable query equals _lastComparableDax.
    /// That field still holds the previous run's value here, because ExecuteQueryInternal updates
    /// it after RunQueryInternal returns.
    /// </summary>
    private void RestoreGridStateIfUnchanged(string currentQuery)
    {
        if (_lastGridSettings != null)
        {
            for (int i = 0; i < _views.Count && i < _lastGridSettings.Count; i++)
            {
                var newView = _views[i];
                var oldGridSettings = _lastGridSettings[i];

                switch (KeepSortingAndFiltering)
                {
                    case KeepSortingAndFilteringOption.Never:
                        oldGridSettings.RestoreGridSettings(newView, false);
                        break;
                    case KeepSortingAndFilteringOption.WhenQueryUnchanged:
                        if (currentQuery == _lastComparableDax)
                        {
                            oldGridSettings.RestoreGridSettings(newView, true);
                        }
                        else
                        {
                            oldGridSettings.RestoreGridSettings(newView, false);
                        }
                        break;
                    case KeepSortingAndFilteringOption.Always:
                        oldGridSettings.RestoreGridSettings(newView, true);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }
    }

	    bool IDocumentView.IsDisposed => IsDisposed;

	    /// <summary>
	    /// Disposes the component container, then the base control.
	    /// </summary>
	    protected override void Dispose(bool disposing)
	    {
	        if (disposing && (components != null))
	        {
	            components.Dispose();
	        }
	        base.Dispose(disposing);
	    }

	    /// <summary>
	    /// Builds a vertical split with the editor on top and the result tabs below, collapsed
	    /// until the first run. AllowDebugCommaFormatting starts false here and the constructor
	    /// sets it to true afterwards.
	    /// </summary>
	    private void InitializeComponent()
	    {
	        this.splitContainerControl1 = new SplitContainerControl();
	        this.daxEditor = new DaxEditor();
	        this.xtraTabControl1 = new DevExpress.XtraTab.XtraTabControl();
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).BeginInit();
	        this.splitContainerControl1.Panel1.SuspendLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).BeginInit();
	        this.splitContainerControl1.Panel2.SuspendLayout();
	        this.splitContainerControl1.SuspendLayout();
	        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).BeginInit();
	        this.SuspendLayout();
	        //
	        // splitContainerControl1
	        //
	        this.splitContainerControl1.Collapsed = true;
	        this.splitContainerControl1.CollapsePanel = SplitCollapsePanel.Panel2;
	        this.splitContainerControl1.Dock = DockStyle.Fill;
	        this.splitContainerControl1.FixedPanel = SplitFixedPanel.None;
	        this.splitContainerControl1.Horizontal = false;
	        this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
	        this.splitContainerControl1.Name = "splitContainerControl1";
	        this.splitContainerControl1.Panel1.Controls.Add(this.daxEditor);
	        this.splitContainerControl1.Panel2.Controls.Add(this.xtraTabControl1);
	        this.splitContainerControl1.Size = new System.Drawing.Size(785, 474);
	        this.splitContainerControl1.SplitterPosition = 267;
	        this.splitContainerControl1.TabIndex = 1;
	        //
	        // daxEditor
	        //
	        this.daxEditor.AllowDebugCommaFormatting = false;
	        this.daxEditor.AllowEdit = true;
	        this.daxEditor.BorderStyle = BorderStyle.FixedSingle;
	        this.daxEditor.CodeActionsEnabled = true;
	        this.daxEditor.Dock = DockStyle.Fill;
	        this.daxEditor.Location = new System.Drawing.Point(0, 0);
	        this.daxEditor.Model = null;
	        this.daxEditor.Name = "daxEditor";
	        this.daxEditor.Overtype = false;
	        this.daxEditor.ReadOnly = false;
	        this.daxEditor.Size = new System.Drawing.Size(785, 464);
	        this.daxEditor.TabIndex = 1;
	        this.daxEditor.UseDisabledLookAndFeel = false;
	        this.daxEditor.WordWrap = false;
	        //
	        // xtraTabControl1
	        //
	        this.xtraTabControl1.Dock = DockStyle.Fill;
	        this.xtraTabControl1.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Top;
	        this.xtraTabControl1.HeaderOrientation = DevExpress.XtraTab.TabOrientation.Horizontal;
	        this.xtraTabControl1.Location = new System.Drawing.Point(0, 0);
	        this.xtraTabControl1.Name = "xtraTabControl1";
	        this.xtraTabControl1.Size = new System.Drawing.Size(0, 0);
	        this.xtraTabControl1.TabIndex = 2;
	        //
	        // DaxQueryView
	        //
	        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
	        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
	        this.Controls.Add(this.splitContainerControl1);
	        this.Name = "DaxQueryView";
	        this.Size = new System.Drawing.Size(785, 474);
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel1)).EndInit();
	        this.splitContainerControl1.Panel1.ResumeLayout(false);
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1.Panel2)).EndInit();
	        this.splitContainerControl1.Panel2.ResumeLayout(false);
	        ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
	        this.splitContainerControl1.ResumeLayout(false);
	        ((System.ComponentModel.ISupportInitialize)(this.xtraTabControl1)).EndInit();
	        this.ResumeLayout(false);
	    }
	}
