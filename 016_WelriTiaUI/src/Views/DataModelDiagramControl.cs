/*
 * Shows a model's tables and single-column relationships as an editable diagram. Two maps link
 * each table to its shape and each relationship to its connector, so model refreshes, deletions
 * and additions can find and change the matching items. Mouse events go first to items that
 * implement IMouseInteractItem and reach the base control only when no item handles them. Moves,
 * additions, layout and refreshes end in RerouteConnectors, which spreads connection points around
 * the affected tables' edges and reroutes the connectors they touch. A lock counter makes that
 * rerouting do nothing while a batch is open. A dragged column dropped onto a column of another
 * table raises CreateRelationshipDrag.
 */
using DevExpress.Diagram.Core;
using DevExpress.Diagram.Core.Layout;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Properties;
using WelriTia.TOMWrapper;
using WelriTia.UI.Commands;
using WelriTia.UI.Editors.RepositoryItemComboBoxes;
using WelriTia.UIMessages;
using WelriTia.Utils;

namespace WelriTia.UI.Views
{
    public class DataModelDiagramControl : DiagramControl
    {
        // The current drag&drop highlighted table
        private TableDiagramItem _currentDraggingOverTable;
        /// <summary>
        /// Column under the cursor during a column drag. OnDragDrop reads it as the relationship
        /// target, and it is cleared whenever the hovered table changes or goes away.
        /// </summary>
        private Column _targetColumn;
        public DiagramFontScaler FontScaler { get; }
        public DiagramPalette Palette { get; set; } = DiagramPalette.Light;

        /// <summary>
        /// When set, this item gets mouse-up ahead of the hit-tested item, and gets mouse-down and
        /// mouse-move when nothing is hit. OnMouseUp clears it on every path.
        /// </summary>
        public IMouseInteractItem MouseCaptureItem;

        /// <summary>
        /// Holds at most one item per table, because AddTable refuses tables already present.
        /// DeleteObject, RemoveSelected and AddTable keep it in step with Items.
        /// </summary>
        private Dictionary<Table, TableDiagramItem> itemMap = new Dictionary<Table, TableDiagramItem>();
        private Dictionary<SingleColumnRelationship, RelationshipConnector> connectorMap = new Dictionary<SingleColumnRelationship, RelationshipConnector>();

        public DataModelDiagramControl()
        {
            FontScaler = new DiagramFontScaler();
            // The scaler caches DPI-dependent values, so it is reset whenever the control's DPI
            // changes.
            DpiChangedAfterParent += (s, e) => { FontScaler.ResetDpi(); };
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // Capture wins over hit-testing here, so the capturing item gets the release even when
            // the pointer is over another item or over empty space.
            var activeItem = MouseCaptureItem ?? CalcHitItem(e.Location) as IMouseInteractItem;
            if (activeItem != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));
                // A handled release skips the base handler entirely, so the diagram's own
                // selection and drag logic never sees it.
                if (activeItem.HandleMouseUp(point))
                {
                    MouseCaptureItem = null;
                    return;
                }
            }

            MouseCaptureItem = null;
            base.OnMouseUp(e);
        }

        protected override void OnItemsMoving(DiagramItemsMovingEventArgs e)
        {
            base.OnItemsMoving(e);
            // Only the first moved item is followed. Every stage writes or reads state on that
            // table item.
            var tableItem = e.Items[0].Item as TableDiagramItem;
            if (e.Stage == DiagramActionStage.Start)
            {
                tableItem.IsMoving = true;
            }
            if (e.Stage == DiagramActionStage.Update)
            {
                // Returning here skips the Stop/Cancel handling below. The item's position is
                // written directly at each update step.
                tableItem.Position = new PointFloat(e.Items[0].NewDiagramPosition);
                return;
            }
            if (e.Stage == DiagramActionStage.Stop || e.Stage == DiagramActionStage.Cancel)
            {
                tableItem.IsMoving = false;
                if (e.Stage == DiagramActionStage.Stop)
                {
                    RerouteConnectors(tableItem);
                }
                // Both Stop and Cancel mark the action cancelled and clear IsMoving. Only a
                // completed move reroutes the moved table's connectors.
                e.Cancel = true;
            }
        }

        /// <summary>
        /// Brings the diagram back in line with the model after an edit, all inside one update
        /// batch. Tables are handled before relationships, so a connector whose table was just
        /// deleted fails the GetItem check and is removed too. Rerouting runs after EndUpdate, and
        /// only if an appearance change or a new connector asked for it.
        /// </summary>
        public void TomUpdateComplete(Model model)
        {
            BeginUpdate();

            // Remove deleted tables:
            foreach (var table in itemMap.Keys.ToList())
            {
                if (table.IsRemoved)
                {
                    DeleteObject(table);
                }
                else
                {                    
                    itemMap[table].RefreshColumns();
                }
            }

            // Remove deleted relationships
            bool reroute = false;
            foreach (var rel in connectorMap.Keys.ToList())
            {
                if (rel.FromColumn == null 
                    || rel.ToColumn == null 
                    || rel.IsRemoved 
                    || GetItem(rel.FromTable) == null 
                    || GetItem(rel.ToTable) == null)
                {
                    DeleteObject(rel);
                }
                else
                {
                    // Any one connector that reports a change is enough to reroute the whole
                    // diagram.
                    reroute |= connectorMap[rel].SetAppearanceFromRelationship();
                }
            }

            reroute |= EnsureRelationshipsCreated(model);

            EndUpdate();

            if (reroute) RerouteConnectors();

            Invalidate();
        }

        /// <summary>
        /// Removes the diagram item and the map entry for a relationship or a table; other objects
        /// are ignored. Deleting a table leaves its connectors in connectorMap. TomUpdateComplete's
        /// relationship pass removes them later, because GetItem then returns null.
        /// </summary>
        public void DeleteObject(ITabularObject tabularObject)
        {
            if (tabularObject is SingleColumnRelationship rel)
            {
                var connector = GetConnector(rel);
                if (connector != null && !connector.IsDisposed)
                {
                    DeleteItems(new[] { connector });
                    connectorMap.Remove(rel);
                }
            }

            if (tabularObject is Table table)
            {
                var item = GetItem(table);
                if (item != null)
                {
                    DeleteItems(new TableDiagramItem[] { item });
                    itemMap.Remove(table);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Unlike OnMouseUp, the hit item comes before the captured item for presses and moves.
            var activeItem = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if (activeItem != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));                
                if (activeItem.HandleMouseDown(point)) return;
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var activeItem = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if (activeItem != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));
                if (activeItem.HandleMouseMove(point)) return;
            }

            base.OnMouseMove(e);
        }

        protected override void OnBeforeItemsResizing(DiagramBeforeItemsResizingEventArgs e)
        {
            base.OnBeforeItemsResizing(e);
        }

        protected override void OnItemsResizing(DiagramItemsResizingEventArgs e)
        {            
            // Resized items are flagged before the base control applies the resize.
            foreach (var item in e.Items.Select(i => i.Item).OfType<IMouseInteractItem>())
            {
                item.IsResizing = true;
            }
            base.OnItemsResizing(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Wheel events go only to the hit item; the captured item is not consulted.
            var activeItem = CalcHitItem(e.Location) as IMouseInteractItem;
            if (activeItem != null && activeItem.HandleMouseWheel(e.Delta)) return;

            base.OnMouseWheel(e);
        }

        public TableDiagramItem GetItem(Table table)
        {
            if (itemMap.TryGetValue(table, out var item)) return item;
            return null;
        }
        public RelationshipConnector GetConnector(SingleColumnRelationship relationship)
        {
            if (connectorMap.TryGetValue(relationship, out var connector)) return connector;
            return null;
        }

        public IReadOnlyDictionary<SingleColumnRelationship, RelationshipConnector> ConnectorMap => connectorMap;

        /// <summary>
        /// Pairs each connector on this item with the table at its other end and sorts it onto one
        /// of four sides. The sort compares the offset between centres, with the horizontal offset
        /// weighted by 1.5. An offset of (100, -200) gives 150 &lt; 200 and a smaller Y, so the
        /// connector goes on top. An offset of (100, 100) gives 150 &gt; 100 and a larger X, so it
        /// goes on the right. A connector whose weighted offsets are equal falls on no side and
        /// keeps its current point index.
        /// </summary>
        private void ReassignConnectionPoints(TableDiagramItem item)
        {
            var allRels = item.OutgoingConnectors.OfType<RelationshipConnector>().Select(c => (c, c.EndItem as TableDiagramItem))
                .Concat(item.IncomingConnectors.OfType<RelationshipConnector>().Select(c => (c, c.BeginItem as TableDiagramItem))).ToList();

            var center = item.Bounds.Center();

            var topIncomingRelationships = allRels.Where(i => Math.Abs(i.Item2.Bounds.Center().X - center.X) * 1.5f < Math.Abs(i.Item2.Bounds.Center().Y - center.Y) && i.Item2.Bounds.Center().Y < center.Y).ToList();
            var rightIncomingRelationships = allRels.Where(i => Math.Abs(i.Item2.Bounds.Center().X - center.X) * 1.5f > Math.Abs(i.Item2.Bounds.Center().Y - center.Y) && i.Item2.Bounds.Center().X > center.X).ToList();
            var bottomIncomingRelationships = allRels.Where(i => Math.Abs(i.Item2.Bounds.Center().X - center.X) * 1.5f < Math.Abs(i.Item2.Bounds.Center().Y - center.Y) && i.Item2.Bounds.Center().Y > center.Y).ToList();
            var leftIncomingRelationships = allRels.Where(i => Math.Abs(i.Item2.Bounds.Center().X - center.X) * 1.5f > Math.Abs(i.Item2.Bounds.Center().Y - center.Y) && i.Item2.Bounds.Center().X < center.X).ToList();

            // Points are relative to the item's bounds (0 to 1). Index 0 is fixed at the top-left
            // corner, so the numbering below starts at 1. The sides run clockwise: top from left
            // to right, right from top to bottom, bottom from right to left, left from bottom to
            // top.
            var points = new List<PointFloat>();
            points.Add(new PointFloat(0, 0));
            // The base spacing of 0.05 is scaled against a 170-wide, 330-tall reference, so gaps
            // stay the same on screen. A 340-wide item gets 0.025, which is still 8.5 units apart.
            foreach (var x in GetNEvenlySpaced(topIncomingRelationships.Count, 0.05f / (item.Width / 170f))) points.Add(new PointFloat(x, 0));
            foreach (var y in GetNEvenlySpaced(rightIncomingRelationships.Count, 0.05f / (item.Height / 330f))) points.Add(new PointFloat(1, y));
            foreach (var x in GetNEvenlySpaced(bottomIncomingRelationships.Count, 0.05f / (item.Width / 170f))) points.Add(new PointFloat(1 - x, 1));
            foreach (var y in GetNEvenlySpaced(leftIncomingRelationships.Count, 0.05f / (item.Height / 330f))) points.Add(new PointFloat(0, 1 - y));
            item.ConnectionPoints = new PointCollection(points);

            // Each side is sorted in the same direction its points run, so connectors to tables
            // further along that side take points further along it and do not cross near the edge.
            // Ties are broken by the from-column name.
            topIncomingRelationships = topIncomingRelationships.OrderBy(i => i.Item2.Bounds.Center().X).ThenByDescending(i => i.Item1.Relationship.FromColumn.Name).ToList();
            rightIncomingRelationships = rightIncomingRelationships.OrderBy(i => i.Item2.Bounds.Center().Y).ThenByDescending(i => i.Item1.Relationship.FromColumn.Name).ToList();
            bottomIncomingRelationships = bottomIncomingRelationships.OrderByDescending(i => i.Item2.Bounds.Center().X).ThenBy(i => i.Item1.Relationship.FromColumn.Name).ToList();
            leftIncomingRelationships = leftIncomingRelationships.OrderByDescending(i => i.Item2.Bounds.Center().Y).ThenBy(i => i.Item1.Relationship.FromColumn.Name).ToList();

            // The index keeps counting across all four sides in the order the points were added.
            // The k-th connector of a side therefore lands on that side's k-th point. Whichever
            // end of the connector is this item gets the index.
            int j = 1;
            foreach (var i in topIncomingRelationships)
            {
                if (i.Item1.BeginItem == item) i.Item1.BeginItemPointIndex = j;
                else i.Item1.EndItemPointIndex = j;
                j++;
            }
            foreach (var i in rightIncomingRelationships)
            {
                if (i.Item1.BeginItem == item) i.Item1.BeginItemPointIndex = j;
                else i.Item1.EndItemPointIndex = j;
                j++;
            }
            foreach (var i in bottomIncomingRelationships)
            {
                if (i.Item1.BeginItem == item) i.Item1.BeginItemPointIndex = j;
                else i.Item1.EndItemPointIndex = j;
                j++;
            }
            foreach (var i in leftIncomingRelationships)
            {
                if (i.Item1.BeginItem == item) i.Item1.BeginItemPointIndex = j;
                else i.Item1.EndItemPointIndex = j;
                j++;
            }
        }


        public void RerouteConnectors()
        {
            RerouteConnectors(itemMap.Values);
        }

        public void RerouteConnectors(TableDiagramItem item)
        {
            RerouteConnectors(Enumerable.Repeat(item, 1));
        }

        /// <summary>
        /// Removes only selected table items, with every mapped connector of their relationships,
        /// in one DeleteItems call. Selected connectors on their own are left alone, and nothing is
        /// rerouted afterwards.
        /// </summary>
        public void RemoveSelected()
        {
            var itemsToDelete = new List<DiagramItem>();
            foreach (var item in SelectedItems.OfType<TableDiagramItem>().ToList())
            {
                itemMap.Remove(item.Table);
                itemsToDelete.Add(item);

                foreach (var rel in item.Table.UsedInRelationships)
                {
                    if (connectorMap.ContainsKey(rel))
                    {
                        itemsToDelete.Add(connectorMap[rel]);
                        connectorMap.Remove(rel);
                    }
                }
            }

            DeleteItems(itemsToDelete);
        }

        public IEnumerable<TableDiagramItem> TableItems => itemMap.Values;

        /// <summary>
        /// While the routing lock is held, the layout and the fit cannot trigger RerouteConnectors.
        /// The single explicit reroute runs between the two locked sections, after every table has
        /// its final position.
        /// </summary>
        public void ArrangeDiagram()
        {
            OptionsMindMapTreeLayout.NodeSpacing = 35;
            OptionsMindMapTreeLayout.HierarchySpacing = 60;
            OptionsMindMapTreeLayout.RootSpacing = 90;
            BeginRouting();
            ApplyMindMapTreeLayout();
            EndRouting();

            RerouteConnectors();

            BeginRouting();
            FitToDrawing();
            EndRouting();
        }

        public Column DraggingColumn { get; set; }

        /// <summary>
        /// Leaving a table clears its highlight and forgets the drop target, so a drop outside any
        /// column creates nothing.
        /// </summary>
        private TableDiagramItem CurrentDraggingOverTable
        {
            get => _currentDraggingOverTable;
            set
            {
                if (_currentDraggingOverTable != value && _currentDraggingOverTable != null) {
                    _currentDraggingOverTable.HighlightedColumns.Clear();
                    _currentDraggingOverTable.Invalidate();
                    _targetColumn = null;
                }
                _currentDraggingOverTable = value;
                // Setting null clears the target even when no table was being hovered.
                if(_currentDraggingOverTable is null)
                {
                    _targetColumn = null;
                }
            }
        }

        /// <summary>
        /// Hovering the column's own selected column counts as hovering no table, so the drag
        /// cannot target its source. The highlight and target change only when the column under the
        /// cursor changes; between columns the target becomes null. Copy is shown for every column
        /// drag, wherever the cursor is.
        /// </summary>
        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (DraggingColumn != null)
            {
                // Drag coordinates are in screen space and must be converted to client space
                // before hit-testing.
                var cursorPos = PointToClient(new Point(drgevent.X, drgevent.Y));
                if (CalcHitItem(cursorPos) is TableDiagramItem item)
                {
                    if (item.SelectedColumn != DraggingColumn)
                    {
                        CurrentDraggingOverTable = item;
                        var pointInDocument = PointToDocument(new PointFloat(cursorPos.X, cursorPos.Y));
                        var currentColumn = item.GetColumnAtAbsoluteLocation(pointInDocument);
                        var previousColumn = item.HighlightedColumns.FirstOrDefault();
                        if (currentColumn != previousColumn)
                        {
                            item.HighlightedColumns.Clear();
                            _targetColumn = currentColumn;
                            if (currentColumn != null) item.HighlightedColumns.Add(currentColumn);
                            item.Invalidate();
                        }
                    }
                    else
                    {
                        CurrentDraggingOverTable = null;
                    }
                }
                else
                {
                    CurrentDraggingOverTable = null;
                }
                drgevent.Effect = DragDropEffects.Copy;
            }
            base.OnDragOver(drgevent);
        }

        public event EventHandler<CreateRelationshipDragEventArgs> CreateRelationshipDrag;
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Source and target are read before the setter below clears _targetColumn. The event
            // fires only when both exist and belong to different tables.
            var sourceColumn = DraggingColumn;
            var targetColumn = _targetColumn;
            CurrentDraggingOverTable = null;
            base.OnDragDrop(drgevent);
            if (sourceColumn != null && targetColumn != null && sourceColumn.Table != targetColumn.Table)
            {
                CreateRelationshipDrag?.Invoke(this, new CreateRelationshipDragEventArgs(sourceColumn, targetColumn));
            }
        }

        protected override void OnDragLeave(EventArgs e)
        {
            CurrentDraggingOverTable = null;
        }


        /// <summary>
        /// Adds a connector for every model relationship that has both columns, has both tables on
        /// the diagram, and has no connector yet. Returns whether any were added, which
        /// TomUpdateComplete uses to decide whether to reroute.
        /// </summary>
        public bool EnsureRelationshipsCreated(Model model)
        {
            bool result = false;
            foreach (var rel in model.Relationships)
            {
                if (!connectorMap.ContainsKey(rel)
                    && rel.FromColumn != null
                    && rel.ToColumn != null
                    && itemMap.ContainsKey(rel.FromTable)
                    && itemMap.ContainsKey(rel.ToTable))
                {
                    var con = CreateConnectionItem(rel);
                    connectorMap.Add(rel, con);
                    Items.Add(con);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Places each new table at its given bounds. Tables already shown or removed are skipped,
        /// and they are not rerouted afterwards. Relationships are looked up only in the first
        /// table's model. The enumerable is read several times, so it must give the same tables
        /// each time. The try/finally releases the routing lock and the update batch even if adding
        /// fails.
        /// </summary>
        public void AddTables(IEnumerable<(Table Table, RectangleF Position)> tables)
        {
            if (!tables.Any()) return;

            BeginRouting();
            List<TableDiagramItem> addedItems = new List<TableDiagramItem>();
            BeginUpdate();
            try
            {
                foreach (var t in tables) {
                    var item = AddTable(t.Table, t.Position);
                    if (item != null) addedItems.Add(item);
                }
                var model = tables.First().Table.Model;
                EnsureRelationshipsCreated(model);
            }
            finally
            {
                EndUpdate();
                EndRouting();
            }

            RerouteConnectors(addedItems);

            BeginRouting();
            FitToDrawing();
            EndRouting();
        }

        public void AddTables(IEnumerable<Table> tables, bool autoArrange = false)
        {
            if (!tables.Any()) return;

            BeginRouting();
            BeginUpdate();
            List<TableDiagramItem> addedItems = new List<TableDiagramItem>();

            foreach (var table in tables)
            {
                var item = AddTable(table);
                if (item != null) addedItems.Add(item);
            }
            var model = tables.First().Model;
            EnsureRelationshipsCreated(model);
            
            EndUpdate();
            EndRouting();

            // Either lays out the whole diagram, which reroutes everything, or reroutes only
            // around the newly added tables.
            if (autoArrange)
                ArrangeDiagram();
            else
                RerouteConnectors(addedItems);

            BeginRouting();
            FitToDrawing();
            EndRouting();
        }

        /// <summary>
        /// Counts nested BeginRouting calls, and RerouteConnectors returns at once while the count
        /// is positive. Every BeginRouting needs a matching EndRouting; one extra Begin leaves
        /// routing suspended for good.
        /// </summary>
        private bool SuspendRouting => _routingLocks > 0;
        private int _routingLocks;
        public void BeginRouting() => _routingLocks++;
        public void EndRouting() => _routingLocks--;

        private TableDiagramItem AddTable(Table table, RectangleF? position = null)
        {
            // Returns null for a table already on the diagram or one that has been removed.
            // Callers use that null to leave the table out of their reroute lists.
            if (itemMap.ContainsKey(table) || table.IsRemoved) return null;

            var item = new TableDiagramItem(table, this);
            if (position != null)
            {
                item.Position = new PointFloat(position.Value.Location);
                item.Size = position.Value.Size;
            }
            Items.Add(item);
            itemMap.Add(table, item);
            return item;
        }

        private RelationshipConnector CreateConnectionItem(SingleColumnRelationship rel)
        {
            return new RelationshipConnector(rel, this);
        }

        public void RerouteConnectors(IEnumerable<TableDiagramItem> items)
        {
            // Rerouting also spreads to the other end of each relationship. If A moves, A relates
            // to B, and B relates to C, points are reassigned on A and B, and both A-B and B-C are
            // rerouted, but C's points are left as they are.
            if (SuspendRouting) return;
            var affectedTables = new HashSet<Table>(items.Select(i => i.Table).Where(t => !t.IsRemoved && GetItem(t) != null));
            if (affectedTables.Count == 0) return;

            // Relationships come from the first affected table's model and are matched on either
            // end.
            var rels = affectedTables.First().Model.Relationships.Where(r => affectedTables.Contains(r.FromTable) || affectedTables.Contains(r.ToTable)).ToList();
            var itemsToUpdate = new HashSet<TableDiagramItem>(rels.Where(r => r.FromTable != null).Select(r => GetItem(r.FromTable)).Where(i => i != null)
                .Concat(rels.Where(r => r.ToTable != null).Select(r => GetItem(r.ToTable)).Where(i => i != null)));

            var connectorsToUpdate = new HashSet<RelationshipConnector>(rels.Select(r => GetConnector(r)).Where(c => c != null));
            foreach (var item in itemsToUpdate.ToList())
            {
                foreach (var tableItem in item.OutgoingConnectors)
                {
                    // Every connector attached to a table item is cast to RelationshipConnector,
                    // so the diagram must hold no other connector type.
                    RelationshipConnector conn = (RelationshipConnector)tableItem;
                    connectorsToUpdate.Add(conn);
                }
                foreach (var tableItem in item.IncomingConnectors)
                {
                    RelationshipConnector conn = (RelationshipConnector)tableItem;
                    connectorsToUpdate.Add(conn);
                }
            }

            if (connectorsToUpdate.Count == 0) return;

            BeginRouting();
            BeginUpdate();
            foreach (var item in itemsToUpdate)
            {
                ReassignConnectionPoints(item);
            }
            UpdateConnectorsRoute(connectorsToUpdate);
            EndUpdate();
            EndRouting();
            
            // Raised only when connectors were actually reassigned and rerouted.
            ConnectorsRerouted?.Invoke(this, new EventArgs());
        }

        public event EventHandler ConnectorsRerouted;

        /// <summary>
        /// Returns n positions centred on 0.5 with the given gap, squeezed so the total span never
        /// exceeds maxspan. For n=3: the span is 0.1, giving 0.45, 0.5 and 0.55. For n=20: a span
        /// of 0.95 exceeds 0.9, so the gap becomes 0.9/19, about 0.047, running from 0.05 to 0.95.
        /// n=1 gives 0.5, and 0 gives an empty list.
        /// </summary>
        private IList<float> GetNEvenlySpaced(int n, float spacing = 0.05f, float maxspan = 0.9f)
        {
            var result = new List<float>(n);
            if (n == 0) return result;
            if (n == 1)
            {
                result.Add(0.5f);
                return result;
            }

            float expectedSpan = (n - 1) * spacing;

            if (expectedSpan > maxspan)
            {
                spacing = maxspan / (n - 1);
                expectedSpan = maxspan;
            }

            float start = 0.5f - expectedSpan / 2;

            for (int i = 0; i < n; i++)
            {
                result.Add(start);
                start += spacing;
            }

            return result;
        }
    }
}
