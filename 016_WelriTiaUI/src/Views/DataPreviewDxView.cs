/*
 * Shows the rows of one tabular model table in a read-only DevExpress grid, with a DaxListServer
 * as the data source that queries the connected server. Setting Table attaches a table: it builds
 * the server with a batch size based on how many rows fit, opens sessions, fills the grid columns,
 * binds the grid and replays the explorer's current column selection. Grid events feed back into
 * the server: filtering clears its totals cache, prefetch results post errors or row-limit
 * notices, and RefreshData rebuilds the columns while keeping the grid layout. A selection tracker
 * highlights the grid column that matches a column selected in the explorer, but only when that
 * column belongs to the shown table.
 */
using DevExpress.Data;
using Microsoft.AnalysisServices.Tabular;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dax.Analyzer;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using WelriTia.Shared.Extensions;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.Shared.Snapshot;
using WelriTia.TOMWrapper;
using WelriTia.Utils;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Controls;
using WelriTia.UI.Extensions;
using WelriTia.UI.Forms;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using System.Collections.Generic;
using Table = WelriTia.TOMWrapper.Table;
using Column = WelriTia.TOMWrapper.Column;
using ObjectState = Microsoft.AnalysisServices.Tabular.ObjectState;
using ColumnType = Microsoft.AnalysisServices.Tabular.ColumnType;
using Message = WelriTia.Shared.Services.Message;


namespace WelriTia.UI.Views
{
    internal class DataPreviewDxView : MessagePosterView, IRefreshableDataView
    {
        private readonly IMessageDialogService messageDialogService;
        private readonly IModelManagerService modelManagerService;
        private readonly INavigationService navigationService;
        private readonly IViewService viewService;
        private readonly TomExplorerSelectionTracker selectionTracker;

        /// <summary>
        /// Wraps a column's state text in parentheses; a column in state CalculationNeeded is shown
        /// as "(calculation needed)" after SplitCamelCase and ToLower.
        /// </summary>
        private const string DisplayTextFormat = "({0})";
        /// <summary>
        /// Grid column that matches the explorer selection, painted in selected-row colours. It is
        /// set to null before every PopulateColumns call, because the columns are rebuilt right
        /// after.
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn trackedGridColumn;

        /// <summary>
        /// Null until a table is attached. OnResize checks for this, but RefreshData, Reconnect and
        /// the filter handler expect a table to be attached already.
        /// </summary>
        private DaxListServer daxServer;
        public WelriTia.TOMWrapper.Table _table;

        /// <summary>
        /// Record whether the last prefetch posted an error or an info message, so that a later
        /// clean prefetch clears the message list only when something is showing.
        /// </summary>
        private bool hasError = false;
        private bool hasInfo = false;

        /// <summary>
        /// Gives the base class the designer container, or null when none was created.
        /// </summary>
        protected override System.ComponentModel.ComponentCollection Components => components?.Components;

        public override bool ShowSemanticNotice => true;

        /// <summary>
        /// Read only in CreateSessions, so a change takes effect on the next attach or Reconnect.
        /// </summary>
        public ImpersonationSettings ImpersonationSettings { get; set; }

        public bool AllowImpersonation => true;

        public DataPreviewDxView()
        {
            InitializeComponent();

            // In the designer the constructor stops here, so the services and the tracker stay
            // null.
            if (Program.DesignMode) return;

            AutoRefresh = PreferencesHelper.Current.DataBrowsing.AutoRefreshPivotGrid;

            gridView.OptionsFilter.ColumnFilterPopupMaxRecordsCount = PreferencesHelper.Current.DataBrowsing.DataPreviewFilterMaxValues;

            messageDialogService = Program.DI<IMessageDialogService>();
            modelManagerService = Program.DI<IModelManagerService>();
            navigationService = Program.DI<INavigationService>();
            viewService = Program.DI<IViewService>();
            // The tracker calls TrackColumnSelection when a single Column is selected in the
            // explorer. Its Enabled flag comes from preferences, and it is started and stopped in
            // RegisterView and UnregisterView.
            selectionTracker = TomExplorerSelectionTracker.ForSingle<Column>(Program.DI<ITabularExplorerViewModel>(), TrackColumnSelection);
            selectionTracker.Enabled = PreferencesHelper.Current.DataBrowsing.DataPreviewTrackColumnSelection;
            gridView.PopupMenuShowing += GridView_PopupMenuShowing;
            gridView.CustomColumnDisplayText += GridView_CustomColumnDisplayText;
            gridView.RowCellStyle += GridView_RowCellStyle;
            gridView.SubstituteFilter += GridView_SubstituteFilter;
            gridView.StartSorting += GridView_StartSorting;
            gridView.Images = svgImages;
        }

        /// <summary>
        /// Keeps at most one sort column. When a second column is added, the first entry is
        /// removed: sorted by A, then adding B gives [A, B], and A is dropped, leaving [B].
        /// </summary>
        private void GridView_StartSorting(object? sender, System.EventArgs e)
        {
            if (gridView.SortInfo.Count > 1)
            {
                gridView.SortInfo.RemoveAt(0);
            }
        }

        private void GridView_SubstituteFilter(object sender, SubstituteFilterEventArgs e)
        {
            // When filtering counts and totals needs to be recalculated
            daxServer.ClearTotalsCache();
        }

        /// <summary>
        /// Shows cells of columns that are not in the Ready state in italics, and paints the
        /// tracked column's cells like the selected row.
        /// </summary>
        private void GridView_RowCellStyle(object sender, DevExpress.XtraGrid.Views.Grid.RowCellStyleEventArgs e)
        {
            if (e.Column.Tag is DmvColumn dc && dc.State != ObjectState.Ready)
            {
                e.Appearance.FontStyleDelta = System.Drawing.FontStyle.Italic;
            }

            if (e.Column == trackedGridColumn)
            {
                e.Appearance.BackColor = gridView.PaintAppearance.SelectedRow.BackColor;
                e.Appearance.ForeColor = gridView.PaintAppearance.SelectedRow.ForeColor;
            }
        }

        /// <summary>
        /// Handles three cases. A Ready column with a format string that Vb6Format accepts gets the
        /// formatted text. A Ready column without a format string and a DateTime value gets the "G"
        /// general date/time of the current culture. A column that is not Ready gets its state in
        /// parentheses. In any other case the grid's default text stays, for example when Vb6Format
        /// rejects the value.
        /// </summary>
        private void GridView_CustomColumnDisplayText(object sender, DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column.Tag is DmvColumn c)
            {
                string u;
                if (c.State == ObjectState.Ready && !string.IsNullOrEmpty(c.FormatString) && Vb6.Vb6Format(e.Value, c.FormatString, out u))
                {
                    e.DisplayText = u;
                }
                else if (c.State == ObjectState.Ready && string.IsNullOrEmpty(c.FormatString) && e.Value is DateTime dt)
                {
                    e.DisplayText = dt.ToString("G");
                }
                else if (c.State != ObjectState.Ready)
                {
                    e.DisplayText = string.Format(DisplayTextFormat, StringHelper.SplitCamelCase(c.State.ToString()).ToLower());
                }
            }
        }

        private void AttachTable(Table table)
        {
            // _table is assigned before the server check, so it points at the new table even when
            // NotSupportedException is thrown.
            _table = table;

            if (!(table.Model.MetadataObject.Server is Microsoft.AnalysisServices.Tabular.Server))
            {
                throw new NotSupportedException(Strings.CanOnlyPreviewTableDataWhenConnectedError);
            }

            // Batch size is five times the number of rows that fit, capped at 200. With Height 300
            // and MinRowHeight 20 that gives 15 rows and a batch of 75; with Height 1000 it gives
            // 250, which is capped to 200.
            int visibleRows = Height / ((GridViewInfo)gridView.GetViewInfo()).MinRowHeight;

            try
            {
                daxServer = new DaxListServer(table.Name, GetPreviewTableMetadata(table)) {BatchSize = Math.Min(visibleRows * 5, 200)};

                var (previewSession, queryInfoSession) = CreateSessions();
                // Sessions are attached before the event handlers and columns are set up, so the
                // server is connected before the grid is bound to it.
                daxServer.Reconnect(previewSession, queryInfoSession);
                daxServer.PrefetchComplete += DaxServer_PrefetchComplete;
                trackedGridColumn = null;
                daxServer.PopulateColumns(gridView, table.MetadataObject);
                daxServer.ExceptionThrown += DaxServer_ExceptionThrown;
                // Bound through the IListSource wrapper here, while RefreshData binds daxServer
                // directly.
                gridControl1.DataSource = new DaxListSource(daxServer);

                // Calculated columns get image index 0, which is the single "Effect" image in
                // svgImages.
                foreach (GridColumn col in gridView.Columns)
                    if (col.Tag is DmvColumn c && c.ColumnType == ColumnType.Calculated)
                        col.ImageOptions.ImageIndex = 0;



                // Reapplies the explorer's current column selection to the newly created grid
                // columns.
                selectionTracker.Replay();
            }
            catch (DaxQueryException ex)
            {
                messageDialogService.ShowError(Strings.UnableToPreviewDataInTableTitle, ex.Message, ex);
                this.CloseView();
            }
        }

        /// <summary>
        /// Exposes the server as the bound list. ContainsListCollection false tells data binding
        /// that GetList returns the rows themselves.
        /// </summary>
        private class DaxListSource : IListSource
        {
            private readonly DaxListServer server;
            public bool ContainsListCollection => false;
            public DaxListSource(DaxListServer server)
            {
                this.server = server;
            }

            public IList GetList() => server;
        }

        /// <summary>
        /// Opens fresh sessions using the current ImpersonationSettings, then does a full refresh.
        /// A table must already be attached.
        /// </summary>
        public void Reconnect()
        {
            var (previewSession, queryInfoSession) = CreateSessions();
            daxServer.Reconnect(previewSession, queryInfoSession);
            RefreshData();
        }

        private (IServerSession previewSession, IServerSession queryInfoSession) CreateSessions()
        {
            var previewSession = modelManagerService.ModelHandler.NewServerSession(ImpersonationSettings);
            // Without impersonation one session serves both roles. With impersonation, query-info
            // requests use a second session opened with null settings, so they run without
            // impersonation.
            var queryInfoSession = ImpersonationSettings == null ? previewSession : modelManagerService.ModelHandler.NewServerSession(null);
            return (previewSession, queryInfoSession);
        }

        private PreviewTableMetadata GetPreviewTableMetadata(Table table)
        {
            var tableSnapshot = modelManagerService.SnapshotModel?.FindSnapshot(table.MetadataObject);
            var supportsEvaluateAndLog = table.Model.MetadataObject.GetEngineFeatures().SupportsFunction(DaxFunction.EvaluateandLog);

            // When there is no object id, -1 is passed. When there is no snapshot, both
            // DirectQuery and uniqueness are passed as false.
            return new PreviewTableMetadata((long?)table.GetObjectId() ?? -1, tableSnapshot?.UsesDirectQuery ?? false, tableSnapshot?.IsUnique ?? false, supportsEvaluateAndLog);
        }

        private void DaxServer_ExceptionThrown(object sender, ServerModeExceptionThrownEventArgs e)
        {
            PostServerMessage(e.Exception.Message, MessageType.Error);
        }

        /// <summary>
        /// Replaces the view's messages with at most two entries. A partition-not-ready notice
        /// comes first when any partition of the table is not Ready, followed by the server's own
        /// message with the same type.
        /// </summary>
        private void PostServerMessage(string serverMessage, MessageType type)
        {
            var  messages = new List<Message>(2);
            if (Table.Partitions.Any(p => p.State != ObjectState.Ready))
            {
                messages.Add(new Message(Strings.PartitionNotReadyTablePreview, -1, -1, 0, 0, type, MessageOrigin.Validation));
            }

            messages.Add(new Message(serverMessage, -1, -1, 0, 0, type, MessageOrigin.ServerMessage));
            OnMessagesChanged(messages);
        }


        private void GridView_PopupMenuShowing(object sender, DevExpress.XtraGrid.Views.Grid.PopupMenuShowingEventArgs e)
        {
            // The lock-column-widths option is added to every menu type; the rest of the handler
            // depends on where the menu was opened.
            gridView.AddLockColumnWidthsPopupMenuOption(e);

            if (e.MenuType == GridMenuType.Column)
            {
                var colMenu = e.Menu as GridViewColumnMenu;
                foreach (DXMenuItem i in colMenu.Items)
                {
                    // The "as GridStringId?" cast yields null for tags of any other type, so those
                    // items are never hidden. Best fit and the sort items are hidden from the
                    // column menu.
                    if (i.Tag as GridStringId? == GridStringId.MenuColumnBestFit
                        || i.Tag as GridStringId? == GridStringId.MenuColumnSortAscending
                        || i.Tag as GridStringId? == GridStringId.MenuColumnSortDescending)
                        i.Visible = false;
                }


                var col = e.HitInfo.Column?.Tag;

                // Only calculated columns get Edit Expression. Recalculate is added only when the
                // column is not Ready and processing is possible.
                if (col is DmvColumn dc && dc.ColumnType == ColumnType.Calculated)
                {
                    colMenu.Items.Add(new DXMenuItem(Strings.EditExpressionMenuCaption, (s, e2) =>
                    {
                        EditCalcColumn(dc);

                    })
                    {
                        BeginGroup = true
                    });

                    if (dc.State != ObjectState.Ready && modelManagerService.ProcessingService.CanProcess)
                    {
                        colMenu.Items.Add(new DXMenuItem(Strings.RecalculateTableMenuCaption, (s, e2) =>
                        {
                            RecalculateTable();
                        })
                        {
                            BeginGroup = true
                        });
                    }
                }
            }

            if (daxServer != null && e.Menu != null)
            {
                // The query is captured when the menu opens, so the item shows the filtered and
                // sorted query as it was at that moment.
                var dax = daxServer.FilteredSortedDax;

                e.Menu.Items.Add(new DXMenuItem(Strings.ShowActualDaxQuery, (_, _) => ShowActualDaxQuery(dax))
                {
                    BeginGroup = true,
                    Enabled = !string.IsNullOrEmpty(dax) && viewService.CanCreateDaxQuery()
                });
            }
        }

        private void ShowActualDaxQuery(string dax)
        {
            // Checks again so that a direct call with an empty query, or when no DAX query view
            // can be created, does nothing.
            if (string.IsNullOrEmpty(dax) || !viewService.CanCreateDaxQuery())
                return;

            var queryView = viewService.New<DaxQueryView>(Strings.DaxQueryCaption);
            queryView.DaxEditor.Text = ScriptHelper.FormatDax(dax);
        }

        private void EditCalcColumn(DmvColumn col)
        {
            // Looks up the model column by the grid column's name; if no column matches, nothing
            // happens.
            var c = _table.Columns.FindByName(col.Name);
            if (c != null)
            {
                navigationService.GoTo(c, new GotoBehavior
                {
                    FocusTarget = FocusTarget.Editor
                });
            }
        }

        /// <summary>
        /// Matches on Caption, not on field name, ignoring case, and returns the first match.
        /// </summary>
        internal static DevExpress.XtraGrid.Columns.GridColumn FindGridColumn(GridView gridView, string columnName) =>
            gridView.Columns.Cast<DevExpress.XtraGrid.Columns.GridColumn>().FirstOrDefault(c => c.Caption.EqualsI(columnName));

        internal static DevExpress.XtraGrid.Columns.GridColumn ResolveTrackableColumn(GridView gridView, string columnName)
        {
            var gridColumn = FindGridColumn(gridView, columnName);
            // A column that is missing or hidden cannot be tracked, so the result is null.
            return gridColumn == null || !gridColumn.Visible ? null : gridColumn;
        }

        public bool TrackColumnSelectionEnabled
        {
            get => selectionTracker.Enabled;
            set => selectionTracker.Enabled = value;
        }

        internal override void RegisterView()
        {
            base.RegisterView();

            selectionTracker.Start();
        }

        internal override void UnregisterView()
        {
            base.UnregisterView();

            selectionTracker.Stop();
        }

        public void TrackColumnSelection(Column column)
        {
            // Ignores a null column, an unattached view, and columns of any other table. The check
            // compares references, not names.
            if (column == null || _table == null || !ReferenceEquals(column.Table, _table))
            {
                return;
            }

            var gridColumn = ResolveTrackableColumn(gridView, column.Name);
            if (gridColumn == null)
            {
                return;
            }

            // After highlighting, the column is focused and scrolled into view.
            SetTrackedColumn(gridColumn);
            gridView.FocusedColumn = gridColumn;
            gridView.MakeColumnVisible(gridColumn);
        }

        private void SetTrackedColumn(DevExpress.XtraGrid.Columns.GridColumn gridColumn)
        {
            // Reselecting the same column does nothing, which avoids a needless repaint.
            if (ReferenceEquals(trackedGridColumn, gridColumn))
            {
                return;
            }

            if (trackedGridColumn != null)
            {
                // Color.Empty restores the default header appearance of the column that was
                // highlighted before.
                trackedGridColumn.AppearanceHeader.BackColor = System.Drawing.Color.Empty;
                trackedGridColumn.AppearanceHeader.ForeColor = System.Drawing.Color.Empty;
            }

            trackedGridColumn = gridColumn;

            if (trackedGridColumn != null)
            {
                trackedGridColumn.AppearanceHeader.BackColor = gridView.PaintAppearance.SelectedRow.BackColor;
                trackedGridColumn.AppearanceHeader.ForeColor = gridView.PaintAppearance.SelectedRow.ForeColor;
            }

            // Repaints the cells, because their colours come from GridView_RowCellStyle.
            gridControl1.Invalidate();
        }

        protected override void OnSkinChanged(string skinName, bool isDark)
        {
            base.OnSkinChanged(skinName, isDark);

            // The header colours were copied from the paint appearance, so they are copied again
            // to match the new skin.
            if (trackedGridColumn != null)
            {
                trackedGridColumn.AppearanceHeader.BackColor = gridView.PaintAppearance.SelectedRow.BackColor;
                trackedGridColumn.AppearanceHeader.ForeColor = gridView.PaintAppearance.SelectedRow.ForeColor;
            }
        }

        public bool CanRecalculateTable
        {
            get
            {
                if (!modelManagerService.ProcessingService.CanProcess)
                {
                    return false;
                }
                // True when any grid column is not Ready or has no DmvColumn tag.
                var cols = gridView.Columns.Where(c =>
                    (c.Tag is DmvColumn dc && dc.State != ObjectState.Ready) || c.Tag == null
                );
                return cols.Any();
            }
        }

        public void RecalculateTable()
        {
            // Pending changes are accepted first, then a Calculate refresh of this table is
            // queued.
            viewService.AcceptAll();
            modelManagerService.ProcessingService.QueueProcessing(this.Table, RefreshType.Calculate);
        }

        public Table Table
        {
            get => _table;
            set
            {
                // Setting the table that is already shown does nothing; any other table triggers a
                // full attach.
                if (!ReferenceEquals(value, _table)) AttachTable(value);
            }
        }

        public bool AutoRefresh { get; set; }

        public void SetTable(Table table) => Table = table;

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"></see>
        /// event.
        /// </summary>
        /// <param name="e">An <see cref="T:System.EventArgs"></see>
        /// that contains the event data.</param>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (daxServer != null)
            {
                int visibleRows = Height / ((GridViewInfo)gridView.GetViewInfo()).MinRowHeight;
                // Recomputes the batch size at four times the visible rows, capped at 150; 400 /
                // 20 = 20 rows gives 80. Exceptions from the refresh are swallowed.
                daxServer.BatchSize = Math.Min(visibleRows * 4, 150);

                try
                {
                    gridView.RefreshData();
                }
                catch
                {
                }
            }
        }



        private void DaxServer_PrefetchComplete(object sender, PrefetchCompleteEventArgs eventArgs)
        {
            // The row limit from preferences is used both in the scroll-disabled notices and in
            // the navigator text.
            int limit = PreferencesHelper.Current.DataBrowsing.DirectQueryMaxRows;
            if (eventArgs.ErrorMessage != null)
            {
                // An error or warning replaces all messages and clears hasInfo, so a following
                // clean prefetch knows it has to clear the list.
                PostServerMessage(eventArgs.ErrorMessage, eventArgs.IsWarning ? MessageType.Warning : MessageType.Error);
                hasError = true;
                hasInfo = false;
            }
            else
            {
                switch (daxServer.ScrollDisabled)
                {
                    case ScrollDisabledReason.DirectQuery:
                        OnInformation(new[] { string.Format(Strings.DataPreviewScrollDisabledDirectQuery, limit) });
                        hasInfo = true;
                        break;
                    case ScrollDisabledReason.NoPagination:
                        OnInformation(new[] { string.Format(Strings.DataPreviewScrollDisabledNoPagination, limit) });
                        hasInfo = true;
                        break;

                    default:
                        // Messages are cleared only when an earlier prefetch posted something, so
                        // clean prefetches in a row do not repost an empty list.
                        if (hasError || hasInfo)
                        {
                            this.OnMessagesChanged([]);
                        }
                        hasInfo = false;
                        break;
                }

                // Any prefetch without an error resets hasError, including one that posts a scroll
                // notice.
                hasError = false;
            }

            // Update text in the embedded navigator when the row count is limited:
            gridControl1.EmbeddedNavigator.TextStringFormat = !daxServer.ScrollAllowed && daxServer.Count >= limit
                ? string.Format(Strings.RowCountLimitedFormat, null, limit)
                : Strings.RowCountOfTotalFormat;
        }

        // Prevents gridView1_TopRowChanged from being re-entered while it changes the focused row
        private bool suspendAutoFocusWhenScrolling;

        /// <summary>
        /// Keeps the focused row inside the visible rows. With TopRowIndex 10 and 20 entries in
        /// RowsInfo, focus 5 moves to 10, and focus 29 (at least 10 + 20 - 1) moves to 28.
        /// </summary>
        private void gridView1_TopRowChanged(object sender, EventArgs e)
        {
            if (suspendAutoFocusWhenScrolling)
                return; // Avoid TopRowChanged to be repeatedly called

            // Changing FocusedRowHandle can scroll the grid and raise TopRowChanged again, so the
            // flag stops that nested call.
            suspendAutoFocusWhenScrolling = true;

            // If user has scrolled above the currently focused row, make the topmost row the focused row:
            int focusedRow = gridView.FocusedRowHandle;
            if (focusedRow < gridView.TopRowIndex)
            {
                gridView.FocusedRowHandle = gridView.TopRowIndex;
            }
            else
            {
                int visibleRows = ((GridViewInfo)gridView.GetViewInfo()).RowsInfo.Count;
                if (focusedRow >= gridView.TopRowIndex + visibleRows - 1)
                {
                    gridView.FocusedRowHandle = gridView.TopRowIndex + visibleRows - 2;
                }
            }

            suspendAutoFocusWhenScrolling = false;
        }

        public void RefreshData()
        {
            // Layout is saved before the data source is removed and restored after the columns are
            // rebuilt, so column order and widths survive the refresh.
            var settings = GridSettings.SaveGridSettings(gridView);
            gridControl1.BeginUpdate();

            gridControl1.DataSource = null;
            // The cache is cleared while the grid is unbound, so the rebinding loads fresh rows.
            daxServer.ClearCache();
            trackedGridColumn = null;
            daxServer.PopulateColumns(gridView, _table.MetadataObject);
            gridControl1.DataSource = daxServer;

            settings.RestoreGridSettings(gridView, restoreColumnOrder: true);
            gridControl1.EndUpdate();

            // The columns are new objects, so the explorer selection is applied again to restore
            // the highlight.
            selectionTracker.Replay();
        }

        /// <summary>
        /// Runs the refresh synchronously and returns a completed task; the token is not used.
        /// </summary>
        public Task RefreshDataAsync(CancellationToken cancellationToken)
        {
            this.RefreshData();
            return Task.CompletedTask;
        }

        public void CancelRefresh()
        {
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(WelriTia.UI.Views.DataPreviewDxView));
            this.gridControl1 = new DevExpress.XtraGrid.GridControl();
            this.gridView = new WelriTia.UI.Controls.CustomCopyZoomableGridView();
            this.svgImages = new DevExpress.Utils.SvgImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImages)).BeginInit();
            this.SuspendLayout();
            // 
            // gridControl1
            // 
            this.gridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl1.EmbeddedNavigator.Buttons.Append.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.CancelEdit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Edit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.EndEdit.Visible = false;
            this.gridControl1.EmbeddedNavigator.Buttons.Remove.Visible = false;
            this.gridControl1.EmbeddedNavigator.TextStringFormat = "Row {0:N0} of {1:N0}";
            this.gridControl1.Location = new System.Drawing.Point(0, 0);
            this.gridControl1.MainView = this.gridView;
            this.gridControl1.Name = "gridControl1";
            this.gridControl1.Size = new System.Drawing.Size(523, 327);
            this.gridControl1.TabIndex = 0;
            this.gridControl1.UseEmbeddedNavigator = true;
            this.gridControl1.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.AdjustColumnWidthsOnZoom = true;
            this.gridView.EmptyMessage = null;
            this.gridView.GridControl = this.gridControl1;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.Editable = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsFilter.AllowFilterEditor = false;
            this.gridView.OptionsFilter.FilterEditorUseMenuForOperandsAndOperators = true;
            this.gridView.OptionsFilter.ShowAllTableValuesInCheckedFilterPopup = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsView.ColumnAutoWidth = false;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.TopRowChanged += new System.EventHandler(this.gridView1_TopRowChanged);
            // 
            // svgImages
            // 
            this.svgImages.Add("Effect", resources.GetObject("svgImages.Effect"));
            // 
            // DataPreviewDxView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.gridControl1);
            this.Name = "DataPreviewDxView";
            this.Size = new System.Drawing.Size(523, 327);
            ((System.ComponentModel.ISupportInitialize)(this.gridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.svgImages)).EndInit();
            this.ResumeLayout(false);

        }
    
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraGrid.GridControl gridControl1;
        /// <summary>
        /// The single grid view, filled by PopulateColumns and styled by the handlers above.
        /// </summary>
        private CustomCopyZoomableGridView gridView;
        /// <summary>
        /// Holds one image, used at index 0 to mark calculated columns.
        /// </summary>
        private DevExpress.Utils.SvgImageCollection svgImages;
        #endregion
    }
}
