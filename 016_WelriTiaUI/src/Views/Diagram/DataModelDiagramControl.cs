#region

using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Native;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using WelriTia.TOMWrapper;

#endregion

namespace WelriTia.UI.Views.Diagram
{
    using DevExpress.Utils;
    using DevExpress.XtraDiagram;
    using DevExpress.XtraDiagram.ShapeSources;
    using DevExpress.XtraEditors;
    using System;
    using System.Drawing;

    /// <summary>
    /// Diagram control for the data model.
    /// </summary>
    public class DataModelDiagramControl : DiagramControl
    {
        // Number of active SuppressFocusCapture() scopes. See FocusGuardingLayersHost.
        private int _focusCaptureSuppressed;
        public IMouseInteractItem MouseCaptureItem;

        private TableDiagramItem _currentDraggingOverTable;
        private TOMWrapper.Column _targetColumn;

        public DiagramFontScaler FontScaler { get; }

        public ConnectorStyle ConnectorStyle { get; set; } = ConnectorStyle.LineSegments;

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public DiagramPalette Palette { get; set; } = DiagramPalette.ForSkin(DevExpress.LookAndFeel.UserLookAndFeel.Default);

        private readonly Dictionary<Table, TableDiagramItem> _itemMap = new Dictionary<Table, TableDiagramItem>();
        private readonly Dictionary<SingleColumnRelationship, RelationshipConnector> _connectorMap = new Dictionary<SingleColumnRelationship, RelationshipConnector>();

        public DataModelDiagramControl()
        {
            // Swap in the focus-guarding layers host (see FocusGuardingLayersHost below). Done before any
            // items exist, so the initial sync builds against the wrapped host.
            Controller.LayersHost = FocusGuardingLayersHost.Create(this, Controller.LayersHost);

            FontScaler = new DiagramFontScaler();

            DpiChangedAfterParent += (_, __) => FontScaler.ResetDpi();
            CustomDrawBackground += DataModelDiagramControl_CustomDrawBackground;
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The item under the cursor takes precedence over the capturing item. A drag that has
            // left its item still reaches it through the capture.
            var item = (CalcHitItem(e.Location) as IMouseInteractItem) ?? MouseCaptureItem;
            if (item != null)
            {
                var location = this.PointToDocument(new PointFloat(e.Location));
                if (item.HandleMouseUp(location))
                {
                    MouseCaptureItem = null;
                    return;
                }
            }

            // Capture is released on every mouse-up, whether or not an item handled it.
            MouseCaptureItem = null;
            base.OnMouseUp(e);
        }

        protected override void OnItemsMoving(DiagramItemsMovingEventArgs e)
        {
            base.OnItemsMoving(e);

            // Only the first moved item is handled, and only when it is a table. Other items in a
            // multi-item move are left to the base class.
            if (!(e.Items[0].Item is TableDiagramItem item))
                return;

            if (e.Stage == DiagramActionStage.Start)
            {
                item.IsMoving = true;
            }

            if (e.Stage == DiagramActionStage.Continue)
                item.Position = new PointFloat(e.Items[0].NewDiagramPosition);

            if (e.Stage is DiagramActionStage.Finished or DiagramActionStage.Canceled)
            {
                item.IsMoving = false;
                if (e.Stage == DiagramActionStage.Finished)
                {
                    RerouteConnectors();
                }
                // The position was already applied on each Continue step. Cancelling keeps the
                // base control from applying its own final move on top of that.
                e.Cancel = true;
            }
        }

        public void TomUpdateComplete(Model model)
        {
            using (SuppressFocusCapture()) // BeginUpdate()/EndUpdate() can rename layers; avoid SurfaceLayer.SetFocus()
            {
                BeginUpdate();

                // Snapshot with ToList because DeleteObject removes entries from _itemMap while
                // this loop runs.
                foreach (var t in _itemMap.Keys.ToList())
                {
                    // Cleanup deleted tables:
                    if (t.IsRemoved)
                    {
                        DeleteObject(t);
                        continue;
                    }

                    _itemMap[t].RefreshColumns();
                }
                var anchorItemsRepositioned = false;
                foreach (var r in _connectorMap.Keys.ToList())
                {
                    // Cleanup relationships that are removed or no longer represented:
                    if (r.FromColumn == null || r.ToColumn == null || r.IsRemoved || GetItem(r.FromTable) == null || GetItem(r.ToTable) == null)
                    {
                        DeleteObject(r);
                        continue;
                    }

                    // |= on bool always evaluates the right side, so every connector's appearance
                    // is refreshed even after one has already reported a change.
                    anchorItemsRepositioned |= _connectorMap[r].SetAppearanceFromRelationship();
                }

                anchorItemsRepositioned |= EnsureRelationshipsCreated(model);

                EndUpdate();

                // Runs after EndUpdate, so the sides are computed from the committed item bounds.
                if (anchorItemsRepositioned)
                    RerouteConnectors(); // based on whether or not sides of connection items have changed

                Invalidate();
            }
        }

        /// <summary>
        /// Deletes a tabular table/relationship visualization
        /// </summary>
        /// <param name="tabularObject">The TOM Wrapper object, that should be removed from the diagram.</param>
        public void DeleteObject(ITabularObject tabularObject)
        {
            using (SuppressFocusCapture())
            {
                // Connectors are not diagram items, so removing the map entry is all that is
                // needed to stop drawing and hit-testing them.
                if (tabularObject is SingleColumnRelationship r && GetConnector(r) is not null)
                    _connectorMap.Remove(r);

                if (tabularObject is Table t)
                {
                    var item = GetItem(t);
                    if (item is not null)
                    {
                        this.DeleteItems(new DiagramItem[] { item });
                        _itemMap.Remove(t);
                    }
                }
            }
        }

        public RelationshipConnector LastConnectorMouseDown { get; private set; }
        public event EventHandler<ConnectorDoubleClickEventArgs> ConnectorDoubleClick;
        private void OnConnectorDoubleClick(ConnectorDoubleClickEventArgs e) => ConnectorDoubleClick?.Invoke(this, e);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Clear this so that we can tell if a connector was clicked:
            LastConnectorMouseDown = null;

            var hitInfos = CalcHitInfo(e.Location);

            // If a diagram item was picked and has an active resize mode enabled, we should let DevExpress handle this event - otherwise we continue below:
            if (hitInfos.GetResizeMode().HasValue)
            {
                base.OnMouseDown(e);
                return;
            }

            IMouseInteractItem item = hitInfos.CalcHitItem() as IMouseInteractItem ?? MouseCaptureItem;
            var location = this.PointToDocument(new PointFloat(e.Location));
            if (item is not null)
            {
                if (item.HandleMouseDown(location))
                    return;
            }
            else
            {
                // No diagram item captured the event. Since connectors are not DevExpress diagram items, we must handle this theirselves:
                foreach (var connector in _connectorMap.Values)
                {
                    if (connector.HandleMouseDown(location))
                    {
                        // Remember the connector, so we can tell if the user double clicked on it later:
                        LastConnectorMouseDown = connector;

                        if (e.Clicks == 2)
                            OnConnectorDoubleClick(new ConnectorDoubleClickEventArgs(connector, e));

                        return;
                    }
                }
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var location = this.PointToDocument(new PointFloat(e.Location));

            // Every table sees every move before hit-testing, so tables the cursor has just left
            // can update their state.
            foreach (var item in TableItems)
            {
                item.HandleDiagramMouseMove(location);
            }

            var hitItem = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if (hitItem != null && hitItem.HandleMouseMove(location))
                return;

            base.OnMouseMove(e);
        }

        protected override void OnItemsResizing(DiagramItemsResizingEventArgs e)
        {
            foreach (var resizingItem in e.Items.Select(i => i.Item).OfType<IMouseInteractItem>())
            {
                resizingItem.IsResizing = true;
            }

            base.OnItemsResizing(e);
        }

        public event EventHandler<CustomDrawBackgroundEventArgs> CustomDrawBackgroundEx;

        public Color BackgroundColor => DevExpress.Skins.CommonSkins.GetSkin(LookAndFeel).Colors.GetColor(DevExpress.Skins.CommonColors.DisabledControl);

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel events have no capture fallback; only the item under the cursor can consume
            // them.
            if (CalcHitItem(e.Location) is IMouseInteractItem item && item.HandleMouseWheel(e.Delta))
                return;

            base.OnMouseWheel(e);
        }

        private void DataModelDiagramControl_CustomDrawBackground(object sender, CustomDrawBackgroundEventArgs e)
        {
            // Order matters: the background is filled first, so CustomDrawBackgroundEx handlers
            // paint over it, followed by shadows, lines and indicators.
            e.GraphicsCache.FillRectangle(BackgroundColor, e.ViewportBounds);
            CustomDrawBackgroundEx?.Invoke(this, e);
            var g = e.GraphicsCache;

            foreach (var item in Items)
            {
                g.DropShadow(item.Bounds);
            }

            // Draw connector lines before table items:
            foreach (var connector in ConnectorMap.Values)
            {
                connector.DrawLines(new ConnectorDrawEventArgs(this, g, Appearance.Connector));
            }

            // Draw relationship indicators after table items:
            foreach (var connector in ConnectorMap.Values)
            {
                connector.DrawIndicators(new ConnectorDrawEventArgs(this, g, Appearance.Connector));
            }
        }

        /// <summary>
        /// Temporarily suppresses diagram focus capture until the returned object is disposed.
        /// </summary>
        public IDisposable SuppressFocusCapture()
        {
            _focusCaptureSuppressed++;
            return new FocusCaptureSuppression(this);
        }

        /// <summary>
        /// Pans the diagram to show the item, if it is not already in view.
        /// Unlike ScrollToItem, which centers (and thereby undoes a previous panning), this is a no-op if the item
        /// is already (partially) in view. If the whole item doesn't fit, the upper left corner is prioritized.
        /// </summary>
        public void PanIntoView(TableDiagramItem item)
        {
            if (CalcPanTarget(GetViewportBounds(), item.Bounds, item.HeaderHeight) is { } target)
                ScrollToPoint(new PointFloat(target), HorzAlignment.Center, VertAlignment.Center);
        }

        /// <summary>
        /// The document point to center the viewport on in order to bring the item "into view", or null if the item is already in view.
        /// If the whole item fits in the viewport (on an axis), nothing is panned as long as it is in view at all.
        /// If it doesn't fit, panning stops once any of it is in view, with the part of the item nearest the view's
        /// upper left corner prioritized, up to the item's header height from the view's edge.
        /// </summary>
        internal static PointF? CalcPanTarget(RectangleF viewport, RectangleF itemBounds, float headerHeight)
        {
            // A viewport with no area, such as one not yet laid out, never pans.
            if (viewport.Width <= 0 || viewport.Height <= 0)
                return null;
            // Horizontally, half the viewport width must be visible. Vertically, only the header
            // height must be visible.
            if (IsInView(itemBounds.X, itemBounds.Width, viewport.X, viewport.Width, viewport.Width / 2f)
                && IsInView(itemBounds.Y, itemBounds.Height, viewport.Y, viewport.Height, headerHeight))
                return null;
            // Centering on start + min(length, view)/2 centres an item that fits, and aligns an
            // oversized item's start with the view's start. Example: item X 1000, width 2000, view
            // width 800 gives target 1400, so the view spans 1000–1800.
            return new PointF(itemBounds.X + Math.Min(itemBounds.Width, viewport.Width) / 2f,
                              itemBounds.Y + Math.Min(itemBounds.Height, viewport.Height) / 2f);
        }

        private static bool IsInView(float start, float length, float viewStart, float viewLength, float leadingStrip)
        {
            // An item that starts before the viewport's start counts as out of view, even when the
            // rest of it is visible.
            if (start < viewStart) return false;
            // if the full item doesn't fit, only the leading strip needs to be in view
            return start + (length <= viewLength ? length : Math.Min(leadingStrip, viewLength)) <= viewStart + viewLength;
        }

        public void ClearSelection()
        {
            // Clear selected and highlighted columns in all tables:
            foreach (var table in _itemMap.Values)
            {
                table.SelectedColumn = null;
                table.HighlightedColumns.Clear();
            }

            // Clear selection of connectors:
            foreach (var connector in ConnectorMap.Values)
            {
                connector.IsSelected = false;
            }

            base.ClearSelection();
        }

        public TableDiagramItem GetItem(Table table)
        {
            if (_itemMap.TryGetValue(table, out var item))
                return item;
            return null;
        }

        public RelationshipConnector GetConnector(SingleColumnRelationship relationship)
        {
            if (_connectorMap.TryGetValue(relationship, out var connector))
                return connector;
            return null;
        }

        public IReadOnlyDictionary<SingleColumnRelationship, RelationshipConnector> ConnectorMap => _connectorMap;

        public IEnumerable<RelationshipConnector> SelectedConnectors => _connectorMap.Values.Where(c => c.IsSelected);

        public void RemoveSelected()
        {
            var itemsToDelete = new List<DiagramItem>();
            // Snapshot, because _itemMap is changed inside the loop. Connectors for all
            // relationships of a removed table are dropped, whichever table they lead to.
            foreach (var item in SelectedItems.OfType<TableDiagramItem>().ToList())
            {
                _itemMap.Remove(item.Table);
                itemsToDelete.Add(item);

                // Look for a relationship connected to this table and remove it from the connector map:
                foreach (var rel in item.Table.UsedInRelationships)
                {
                    if (_connectorMap.ContainsKey(rel))
                        _connectorMap.Remove(rel);
                }
            }
            DeleteItems(itemsToDelete);
        }

        public IEnumerable<TableDiagramItem> TableItems => _itemMap.Values;

        public void ArrangeDiagram()
        {
            // Spacing values for the mind-map tree layout, in diagram units.
            OptionsMindMapTreeLayout.NodeSpacing = 35;
            OptionsMindMapTreeLayout.HierarchySpacing = 60;
            OptionsMindMapTreeLayout.RootSpacing = 90;

            // We need to create dummy connectors, so that the mind map tree layout created by DevExpress
            // has connector lines to work with. The real connectors will get positioned afterwards.
            BeginUpdate();
            // The model is taken from the first item. When that item is not a table, no
            // placeholder connectors are made, and the layout runs without any links.
            var model = (Items.FirstOrDefault() as TableDiagramItem)?.Table.Model;
            var dummyConnectors = new List<DiagramConnector>();
            if (model != null)
            {
                // Deduplicates ordered pairs, so several relationships between the same two tables
                // produce one placeholder. A→B and B→A still count as separate pairs.
                var pairSet = new HashSet<(TableDiagramItem from, TableDiagramItem to)>();
                foreach (var rel in model.Relationships)
                {
                    if (rel.FromTable == null || rel.ToTable == null
                        || !_itemMap.TryGetValue(rel.FromTable, out var fromItem)
                        || !_itemMap.TryGetValue(rel.ToTable, out var toItem)
                        || !pairSet.Add((fromItem, toItem)))
                        continue;

                    var connector = new DiagramConnector(fromItem, toItem);
                    Items.Add(connector);
                    dummyConnectors.Add(connector);
                }
            }

            // Locking routing keeps RerouteConnectors from running while the layout moves items.
            // The single explicit reroute follows once the lock is released.
            BeginRouting();
            ApplyMindMapTreeLayout();
            EndRouting();

            RerouteConnectors();

            // Remove dummy connectors:
            foreach (var connector in dummyConnectors)
            {
                // Placeholders are removed only after rerouting. RecalcSides uses _connectorMap
                // alone, so they don't affect the sides.
                Items.Remove(connector);
            }
            EndUpdate();

            BeginRouting();
            FitToDrawing();
            EndRouting();
        }

        public Column DraggingColumn { get; set; }


        private int _suspendNavigation = 0;

        public bool NavigationSuspended => _suspendNavigation > 0;

        /// <summary>
        /// Counter-based, so nested suspend/resume pairs work. Navigation is suspended while the
        /// count is above zero.
        /// </summary>
        public void SuspendNavigation() => _suspendNavigation++;

        public void ResumeNavigation() => _suspendNavigation--;


        private void SetCurrentDraggingOverTable(TableDiagramItem value)
        {
            // Only the previously hovered table loses its highlight when the hover target changes.
            if (_currentDraggingOverTable != value)
            {
                if (_currentDraggingOverTable != null)
                {
                    _currentDraggingOverTable.HighlightedColumns.Clear();
                    _currentDraggingOverTable.Invalidate();
                    _targetColumn = null;
                }
            }
            _currentDraggingOverTable = value;
            // Leaving a table forgets the target column; OnDragOver sets the new one.
            if (_currentDraggingOverTable == null)
                _targetColumn = null;
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (DraggingColumn != null)
            {
                var cl = PointToClient(new Point(drgevent.X, drgevent.Y));
                if (CalcHitItem(cl) is TableDiagramItem overTable)
                {
                    // A table whose selected column is the dragged column provides no drop target.
                    if (overTable.SelectedColumn != DraggingColumn)
                    {
                        SetCurrentDraggingOverTable(overTable);
                        var dp = PointToDocument(new PointFloat(cl.X, cl.Y));
                        var column = overTable.GetColumnAtAbsoluteLocation(dp);
                        var highlightedColumn = overTable.HighlightedColumns.FirstOrDefault();
                        // Highlights are rebuilt and repainted only when the column under the
                        // cursor changes, not on every drag-over event.
                        if (column != highlightedColumn)
                        {
                            overTable.HighlightedColumns.Clear();
                            _targetColumn = column;
                            if (column != null)
                                overTable.HighlightedColumns.Add(column);
                            overTable.Invalidate();
                        }
                    }
                    else
                    {
                        SetCurrentDraggingOverTable(null);
                    }
                }
                else
                {
                    SetCurrentDraggingOverTable(null);
                }

                // Link is offered whenever a column is dragged, even with no target under the
                // cursor.
                drgevent.Effect = DragDropEffects.Link;
            }
            base.OnDragOver(drgevent);
        }

        public event EventHandler<CreateRelationshipDragEventArgs> CreateRelationshipDrag;

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            var dragSourceColumn = DraggingColumn;
            var dragTargetColumn = _targetColumn; // SetCurrentDraggingOverTable(null) below resets it, so cache first

            SetCurrentDraggingOverTable(null);

            base.OnDragDrop(drgevent);

            // Drops onto a column of the same table never propose a relationship.
            if (dragSourceColumn != null && dragTargetColumn != null && dragSourceColumn.Table != dragTargetColumn.Table)
            {
                CreateRelationshipDrag?.Invoke(this, new CreateRelationshipDragEventArgs(dragSourceColumn, dragTargetColumn));
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            SetCurrentDraggingOverTable(null);
        }

        public bool EnsureRelationshipsCreated(Model model)
        {
            // Returns whether any new connector was added:
            var added = false;
            foreach (var rel in model.Relationships)
            {
                // The null-column checks come first, so incomplete relationships are skipped
                // before their tables are looked up.
                if (!_connectorMap.ContainsKey(rel) && rel.FromColumn is not null && rel.ToColumn is not null && _itemMap.ContainsKey(rel.FromTable) && _itemMap.ContainsKey(rel.ToTable))
                {
                    var connection = CreateConnectionItem(rel);

                    _connectorMap.Add(rel, connection);

                    added = true;
                }
            }
            return added;
        }
        /// <summary>
        /// Raises the <see cref="OnSelectionChanged(DiagramSelectionChangedEventArgs)"/> event even if nothing is selected
        /// </summary>
        internal void RaiseSelectionChanged()
        {
            OnSelectionChanged(new DiagramSelectionChangedEventArgs());
        }
        /// <summary>
        /// Raises the <see cref="OnSelectionChanged(DiagramSelectionChangedEventArgs)"/> event even if nothing is selected
        /// </summary>
        internal void RaiseSelectionChanged(Column columnSelection)
        {
            OnSelectionChanged(new TableDiagramSelectionChangedEventArgs(columnSelection));
        }

        protected override void OnSelectionChanged(DiagramSelectionChangedEventArgs e)
        {
            // Clear connector selection if a diagram item is selected:
            if (SelectedItems.Count > 0)
            {
                foreach (var connector in ConnectorMap.Values)
                {
                    connector.IsSelected = false;
                }
            }

            // If a connector was selected (by the user), we want to highlight the columns that are connected by this connector:
            var selectedConnectors = SelectedConnectors.ToList();
            if (selectedConnectors.Count > 0)
            {
                // Get a set of all tables involved in the selected connectors:
                var tables = new HashSet<TableDiagramItem>(selectedConnectors
                    .Select(c => c.BeginItem)
                    .Concat(selectedConnectors.Select(c => c.EndItem))
                );

                // Highlight all columns of each affected table that are involved in the selected connectors:
                foreach (var item in TableItems)
                {
                    // With any connector selected, highlights are cleared on every table,
                    // including those not involved.
                    item.HighlightedColumns.Clear();
                    if (tables.Contains(item))
                    {
                        foreach (var column in selectedConnectors.Where(c => c.BeginItem == item).Select(c => c.Relationship.FromColumn))
                            item.HighlightedColumns.Add(column);

                        foreach (var column in selectedConnectors.Where(c => c.EndItem == item).Select(c => c.Relationship.ToColumn))
                            item.HighlightedColumns.Add(column);
                    }
                }
            }

            base.OnSelectionChanged(e);
        }


        public void ClearHighlights(bool invalidate = true)
        {
            foreach (var item in Items.OfType<TableDiagramItem>())
            {
                item.HighlightedColumns.Clear();
            }
            foreach (var connector in ConnectorMap.Values)
            {
                connector.Highlight = false;
                connector.IsSelected = false;
            }

            if (invalidate)
                Invalidate();
        }

        public void AddTables(IEnumerable<Table> tables, bool autoArrange = false)
        {
            // RectangleF.Empty makes AddTable keep the item's default position and size.
            AddTables(tables.Select(t => (t, RectangleF.Empty, ColumnDisplayMode.AllColumns)), autoArrange);
        }

        public void AddTables(IEnumerable<(Table table, RectangleF position, ColumnDisplayMode mode)> tables, bool autoArrange = false, bool raiseChangedEvents = true)
        {
            var tableList = (tables as IList<(Table table, RectangleF position, ColumnDisplayMode mode)>) ?? tables.ToList();
            // An empty batch returns before TablesAdded is raised.
            if (!tableList.Any())
                return;

            try
            {
                // Routing is locked while tables are added, so sides are not recalculated against
                // a partial set of connectors.
                BeginRouting();
                BeginUpdate();
                foreach (var table in tableList)
                {
                    AddTable(table.table, table.position, table.mode);
                }
                // Make sure that all possible relationships are created - otherwise
                //   calculation of sides won't work properly afterwards.
                var model = tableList[0].table.Model;
                EnsureRelationshipsCreated(model);
            }
            finally
            {
                // Ended in reverse order of beginning, so the update lock is released while
                // routing is still locked.
                EndUpdate();
                EndRouting();
            }

            // ArrangeDiagram reroutes on its own, so only the non-arranged path needs an explicit
            // reroute here.
            if (autoArrange)
                ArrangeDiagram();
            else
                RerouteConnectors();


            BeginRouting();
            FitToDrawing();
            EndRouting();

            if (raiseChangedEvents) TablesAdded?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler TablesAdded;

        private bool SuspendRouting => _routingLocks > 0;
        private int _routingLocks = 0;

        /// <summary>
        /// Counter-based, so nested Begin/End pairs only release routing at the outermost
        /// EndRouting.
        /// </summary>
        public void BeginRouting() => _routingLocks++;

        public void EndRouting() => _routingLocks--;

        /// <summary>
        /// Dynamically overrides <see cref="ILayersHost"/> to suppress calls to "FocusSurface" methods
        /// while focus capture is suppressed. All other calls are forwarded to the inner host.
        /// Public: on Mono the proxy type that DispatchProxy generates may only derive from a class it can see.
        /// </summary>
        public class FocusGuardingLayersHost : System.Reflection.DispatchProxy
        {
            private DataModelDiagramControl owner;
            private ILayersHost inner;

            public static ILayersHost Create(DataModelDiagramControl owner, ILayersHost inner)
            {
                // DispatchProxy builds the instance itself, so the owner and inner host can only
                // be assigned afterwards. This is fine because the proxy is not yet reachable by
                // the controller at this point.
                var proxy = Create<ILayersHost, FocusGuardingLayersHost>();
                var instance = (FocusGuardingLayersHost)proxy;
                
                instance.owner = owner;
                instance.inner = inner;

                return proxy;
            }

            protected override object Invoke(System.Reflection.MethodInfo targetMethod, object[] args)
            {
                // Matching is by method name only, so every FocusSurface overload is blocked while
                // any scope is open. The boxed false is handed back to the caller in place of the
                // real result.
                if (owner._focusCaptureSuppressed > 0 && targetMethod.Name == nameof(ILayersHost.FocusSurface))
                    return false;

                try
                {
                    return targetMethod.Invoke(inner, args);
                }
                catch (System.Reflection.TargetInvocationException tie) when (tie.InnerException != null)
                {
                    // Unwrapping keeps the original exception type and stack trace, so callers of
                    // the host see the same exception they would get without the proxy.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(tie.InnerException).Throw();
                    throw; // unreachable - Capture(...).Throw() rethrows the inner exception
                }
            }
        }

        private sealed class FocusCaptureSuppression : IDisposable
        {
            private readonly DataModelDiagramControl _owner;

            public FocusCaptureSuppression(DataModelDiagramControl owner)
            {
                _owner = owner;
            }

            public void Dispose()
            {
                if (_owner.IsHandleCreated)
                    _owner.BeginInvoke(new Action(() => _owner._focusCaptureSuppressed--));
                else
                    _owner._focusCaptureSuppressed--;
            }
        }

        private void AddTable(Table table, RectangleF? position = null, ColumnDisplayMode mode = ColumnDisplayMode.AllColumns)
        {
            // Tables already on the diagram or removed from the model are ignored silently.
            if (_itemMap.ContainsKey(table) || table.IsRemoved)
                return;

            var item = new TableDiagramItem(table, this, mode);
            if (position.HasValue && position.Value != RectangleF.Empty)
            {
                item.Position = position.Value.Location;
                item.Size = position.Value.Size;
            }
            Items.Add(item);
            _itemMap.Add(table, item);
        }

        private RelationshipConnector CreateConnectionItem(SingleColumnRelationship rel)
        {
            return new RelationshipConnector(rel, this);
        }

        public void RerouteConnectors()
        {
            // Calls made while locked are dropped, not deferred. Callers must reroute themselves
            // after EndRouting.
            if (SuspendRouting)
                return;

            // Right now, we're just re-calculating connector sides and routing automatically
            // according to internal logic (relies on bounds).
            foreach (var table in Items.OfType<TableDiagramItem>())
            {
                table.RecalcSides(_connectorMap.Values);
            }

            ConnectorsRerouted?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ConnectorsRerouted;
    }
}
