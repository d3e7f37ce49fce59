/*
 * Shows model tables and their single-column relationships on a DevExpress diagram, keeping one
 * TableDiagramItem per table and one RelationshipConnector per relationship in two maps that the
 * add, remove and routing methods share. AddTables places items, EnsureRelationshipsCreated adds
 * connectors only where both end tables are on the diagram, and RerouteConnectors spreads each
 * affected table's connectors over its four edges before each connector recomputes its route.
 * Mouse events go first to the item under the pointer or to a captured item, and reach the base
 * control only when that item does not handle them. Dragging a column onto a column of another
 * table highlights the target and, on drop, raises CreateRelationshipDrag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views
{
    public class CustomDiagramControl : DiagramControl, IDiagramControl
    {
        /// <summary>
        /// Tables currently shown; AddTable refuses a table already present here, and
        /// RemoveSelected drops entries so a removed table can be added again later.
        /// </summary>
        private Dictionary<Table, TableDiagramItem> itemMap = new Dictionary<Table, TableDiagramItem>();
        /// <summary>
        /// Connectors currently shown, keyed by relationship; EnsureRelationshipsCreated uses it to
        /// avoid creating a second connector for the same relationship.
        /// </summary>
        private Dictionary<SingleColumnRelationship, RelationshipConnector> connectorMap = new Dictionary<SingleColumnRelationship, RelationshipConnector>();
        /// <summary>
        /// While true, RerouteConnectors returns at once; AddTables sets it only around
        /// FitToDrawing so that call does not trigger rerouting.
        /// </summary>
        private bool suspendRouting;

        /// <summary>
        /// Item that keeps receiving mouse down, move and up events even when the pointer is not
        /// over it; it is cleared on every mouse up, handled or not.
        /// </summary>
        public IMouseInteractItem MouseCaptureItem;

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The item under the pointer wins over the captured one; if it handles the release,
            // the base control never sees it.
            var item = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if (item != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));
                if (item.HandleMouseUp(point))
                {
                    MouseCaptureItem = null;
                    return;
                }
            }
            MouseCaptureItem = null;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // A true return from HandleMouseDown consumes the press, so the base control does not
            // start its own selection or drag.
            var item = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if(item != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));
                if (item.HandleMouseDown(point))
                    return;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            var item = CalcHitItem(e.Location) as IMouseInteractItem ?? MouseCaptureItem;
            if (item != null)
            {
                var point = PointToDocument(new PointFloat(e.Location));
                if (item.HandleMouseMove(point))
                    return;
            }
            base.OnMouseMove(e);
        }

        protected override void OnBeforeItemsResizing(DiagramBeforeItemsResizingEventArgs e)
        {
            base.OnBeforeItemsResizing(e);
        }

        protected override void OnItemsResizing(DiagramItemsResizingEventArgs e)
        {
            // Marks each interactive item being resized before the base class applies the new
            // size.
            foreach (var item in e.Items.Select(i => i.Item).OfType<IMouseInteractItem>())
            {
                item.IsResizing = true;
            }
            base.OnItemsResizing(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The wheel uses only the item under the pointer, not MouseCaptureItem; an unhandled
            // wheel scrolls or zooms as the base control does.
            var item = CalcHitItem(e.Location) as IMouseInteractItem;
            if (item != null && item.HandleMouseWheel(e.Delta))
                return;
            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Returns null for tables not on the diagram, which RerouteConnectors relies on to skip
        /// them.
        /// </summary>
        public TableDiagramItem GetItem(Table table) => itemMap.TryGetValue(table, out var value) ? value : null;
        public RelationshipConnector GetConnector(SingleColumnRelationship relationship) => connectorMap.TryGetValue(relationship, out var value) ? value : null;

        public IReadOnlyDictionary<SingleColumnRelationship, RelationshipConnector> ConnectorMap => connectorMap;

        /// <summary>
        /// Rebuilds an item's connection points so each connector sits on the edge facing the table
        /// at its other end, and points each connector's begin or end index at its slot; a
        /// connector touching the item at both ends is visited once for each end.
        /// </summary>
        private void ReassignConnectionPoints(TableDiagramItem item)
        {
            // Pairs each connector with the table at its far end, whichever direction the
            // relationship runs.
            var connectors = item.OutgoingConnectors.OfType<RelationshipConnector>().Select(c => (Connector: c, Table: c.EndItem as TableDiagramItem))
                .Concat(item.IncomingConnectors.OfType<RelationshipConnector>().Select(c => (Connector: c, Table: c.BeginItem as TableDiagramItem))).ToList();

            // TABLE CENTER POINT:
            var pos = DiagramItemHelper.Center(item.Bounds);

            // A neighbour counts as above or below when its vertical offset exceeds 1.5 times its
            // horizontal offset, otherwise as left or right; e.g. offset dx=100, dy=-200 gives 150
            // < 200 with dy negative, so above, while dx=100, dy=120 gives 150 > 120 with dx
            // positive, so right. A neighbour exactly on the boundary or centred on this item
            // falls in no group and keeps its old index.
            var above = connectors.Where(i => Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).X - pos.X) * 1.5f < Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).Y - pos.Y) && DiagramItemHelper.Center(i.Table.Bounds).Y < pos.Y).ToList();
            var right = connectors.Where(i => Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).X - pos.X) * 1.5f > Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).Y - pos.Y) && DiagramItemHelper.Center(i.Table.Bounds).X > pos.X).ToList();
            var below = connectors.Where(i => Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).X - pos.X) * 1.5f < Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).Y - pos.Y) && DiagramItemHelper.Center(i.Table.Bounds).Y > pos.Y).ToList();
            var left = connectors.Where(i => Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).X - pos.X) * 1.5f > Math.Abs(DiagramItemHelper.Center(i.Table.Bounds).Y - pos.Y) && DiagramItemHelper.Center(i.Table.Bounds).X < pos.X).ToList();

            var connectionPoints = new List<PointFloat>();
            // Point 0, the top-left corner, fills the first slot so that edge slots start at index
            // 1.
            connectionPoints.Add(new PointFloat(0, 0));
            // Edges are filled clockwise: the top runs left to right, the right edge top to
            // bottom, the bottom right to left and the left edge bottom to top, in coordinates
            // relative to the item's size.
            foreach(var v in GetNEvenlySpaced(above.Count))
            {
                connectionPoints.Add(new PointFloat(v, 0));
            }
            foreach (var v in GetNEvenlySpaced(right.Count))
            {
                connectionPoints.Add(new PointFloat(1, v));
            }
            foreach (var v in GetNEvenlySpaced(below.Count))
            {
                connectionPoints.Add(new PointFloat(1 - v, 1));
            }
            foreach (var v in GetNEvenlySpaced(left.Count))
            {
                connectionPoints.Add(new PointFloat(0, 1 - v));
            }
            item.ConnectionPoints = new PointCollection(connectionPoints);

            // Each group is sorted in the same direction its edge slots run, so connectors do not
            // cross near the table; column name breaks ties between neighbours at the same
            // position.
            above = above.OrderBy(i => DiagramItemHelper.Center(i.Table.Bounds).X).ThenBy(i => i.Connector.Relationship.FromColumn.Name).ToList();
            right = right.OrderBy(i => DiagramItemHelper.Center(i.Table.Bounds).Y).ThenBy(i => i.Connector.Relationship.FromColumn.Name).ToList();
            below = below.OrderByDescending(i => DiagramItemHelper.Center(i.Table.Bounds).X).ThenByDescending(i => i.Connector.Relationship.FromColumn.Name).ToList();
            left = left.OrderByDescending(i => DiagramItemHelper.Center(i.Table.Bounds).Y).ThenByDescending(i => i.Connector.Relationship.FromColumn.Name).ToList();

            // Starts at 1 to match the slot order built above, with point 0 skipped.
            var index = 1;
            foreach (var c in above)
            {
                if (c.Connector.BeginItem == item)
                    c.Connector.BeginItemPointIndex = index;
                else
                    c.Connector.EndItemPointIndex = index;
                index++;
            }
            foreach (var c in right)
            {
                if (c.Connector.BeginItem == item)
                    c.Connector.BeginItemPointIndex = index;
                else
                    c.Connector.EndItemPointIndex = index;
                index++;
            }
            foreach (var c in below)
            {
                if (c.Connector.BeginItem == item)
                    c.Connector.BeginItemPointIndex = index;
                else
                    c.Connector.EndItemPointIndex = index;
                index++;
            }
            foreach (var c in left)
            {
                if (c.Connector.BeginItem == item)
                    c.Connector.BeginItemPointIndex = index;
                else
                    c.Connector.EndItemPointIndex = index;
                index++;
            }
        }

        public void RerouteConnectors()
        {
            // Reroutes every connector attached to any table on the diagram.
            RerouteConnectors(itemMap.Values);
        }

        public void RerouteConnectors(TableDiagramItem item)
        {
            RerouteConnectors(Enumerable.Repeat(item, 1));
        }

        public void RemoveSelected()
        {
            var toRemove = new List<DiagramItem>();
            // Iterates a copy of the selection, since deleting items changes it.
            foreach (var i in SelectedItems.OfType<TableDiagramItem>().ToList())
            {
                itemMap.Remove(i.Table);
                toRemove.Add(i);

                foreach (var c in i.Table.UsedInRelationships)
                {
                    // When both ends of a relationship are selected, the first table removes its
                    // connector from the map, so the second table does not add it to the delete
                    // list again.
                    if (connectorMap.ContainsKey(c))
                    {
                        toRemove.Add(connectorMap[c]);
                        connectorMap.Remove(c);
                    }
                }
            }
            DeleteItems(toRemove);
        }

        public IEnumerable<TableDiagramItem> TableItems => itemMap.Values;

        public void ArrangeDiagram()
        {
            // Layout moves the tables, so connectors are reassigned and rerouted before the view
            // is fitted.
            ApplyMindMapTreeLayout();
            RerouteConnectors();
            FitToDrawing();
        }

        /// <summary>
        /// Column being dragged from a table; it must be set for OnDragOver to highlight targets or
        /// OnDragDrop to raise CreateRelationshipDrag.
        /// </summary>
        public Column DraggingColumn { get; set; }

        private TableDiagramItem _currentDraggingOverTable = null;
        private Column _targetColumn;
        private TableDiagramItem CurrentDraggingOverTable
        {
            get => _currentDraggingOverTable;
            // Leaving a table clears its highlight and the pending target column so a stale
            // highlight or target never survives a move to another table or off all tables.
            set
            {
                if (_currentDraggingOverTable != value && _currentDraggingOverTable != null)
                {
                    _currentDraggingOverTable.HighlightedColumns.Clear();
                    _currentDraggingOverTable.Invalidate();
                    _targetColumn = null;
                }

                _currentDraggingOverTable = value;

                if (_currentDraggingOverTable == null)
                {
                    _targetColumn = null;
                }
            }
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            if (DraggingColumn != null)
            {
                var mLoc = PointToClient(new System.Drawing.Point(drgevent.X, drgevent.Y));
                var currentTable = CalcHitItem(mLoc) as TableDiagramItem;

                if (currentTable != null)
                {
                    // Hovering over the table whose selected column is the dragged one is treated
                    // as hovering over no table.
                    if (currentTable.SelectedColumn != DraggingColumn)
                    {
                        CurrentDraggingOverTable = currentTable;
                        var pointOnTable = PointToDocument(new PointFloat(mLoc.X, mLoc.Y));
                        var targetColumn = currentTable.GetColumnAtAbsoluteLocation(pointOnTable);
                        var highlightedColumn = currentTable.HighlightedColumns.FirstOrDefault();

                        // The highlight and _targetColumn change only when the column under the
                        // pointer differs from the one already highlighted, which avoids
                        // repainting on every drag-over event.
                        if (targetColumn != highlightedColumn)
                        {
                            currentTable.HighlightedColumns.Clear();
                            _targetColumn = targetColumn;
                            if (targetColumn != null)
                            {
                                currentTable.HighlightedColumns.Add(targetColumn);
                            }
                            currentTable.Invalidate();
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
                // The Link effect is set while a column drag is active, even off any table.
                drgevent.Effect = DragDropEffects.Link;
            }
            base.OnDragOver(drgevent);
        }

        public event EventHandler<CreateRelationshipDragEventArgs> CreateRelationshipDrag;

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // Both values are read before clearing the hover, because clearing
            // CurrentDraggingOverTable also resets _targetColumn.
            var draggingColumn = DraggingColumn;
            var targetColumn = _targetColumn;
            CurrentDraggingOverTable = null;
            base.OnDragDrop(drgevent);

            // A relationship is requested only when dropping onto a column of a different table.
            if (draggingColumn != null && targetColumn != null && draggingColumn.Table != targetColumn.Table)
            {
                CreateRelationshipDrag?.Invoke(this, new CreateRelationshipDragEventArgs(draggingColumn, targetColumn));
            }
        }
        protected override void OnDragLeave(EventArgs e)
        {
            CurrentDraggingOverTable = null;
        }

        public void EnsureRelationshipsCreated(Model model)
        {
            foreach (var r in model.Relationships)
            {
                // Only relationships still lacking a connector are considered, so calling this
                // repeatedly adds each connector once; one whose tables appear later is created on
                // a later call.
                if (!connectorMap.ContainsKey(r))
                {
                    if (itemMap.ContainsKey(r.FromTable) && itemMap.ContainsKey(r.ToTable))
                    {
                        var con = CreateConnectionItem(r);
                        connectorMap.Add(r, con);
                        Items.Add(con);
                    }
                }
            }
        }

        /// <summary>
        /// Places each table at a given rectangle, using the first table's model to create
        /// connectors for all of them.
        /// </summary>
        public void AddTables(IEnumerable<(Table table, System.Drawing.RectangleF position)> tables)
        {
            // An empty input returns before BeginUpdate, so no update batch is left open.
            if (!tables.Any()) return;
            BeginUpdate();
            var containers = new List<TableDiagramItem>();
            foreach (var tablePos in tables)
            {
                var container = AddTable(tablePos.table, tablePos.position);
                // AddTable returns null for tables already shown or removed; these are left out of
                // rerouting.
                if(container != null) containers.Add(container);
            }
            var model = tables.First().table.Model;
            EnsureRelationshipsCreated(model);
            EndUpdate();

            // Routing runs after EndUpdate, once the new items and connectors are on the diagram.
            RerouteConnectors(containers);

            suspendRouting = true;
            FitToDrawing();
            suspendRouting = false;
        }

        public void AddTables(IEnumerable<Table> tables, bool autoArrange = false)
        {
            if (!tables.Any()) return;
            BeginUpdate();
            var containers = new List<TableDiagramItem>();
            foreach (var table in tables)
            {
                var container = AddTable(table);
                if(container != null) containers.Add(container);
            }
            var model = tables.First().Model;
            EnsureRelationshipsCreated(model);
            EndUpdate();

            // Auto-arrange reroutes everything via ArrangeDiagram; otherwise only connectors
            // touching the new tables are rerouted.
            if (autoArrange)
                ArrangeDiagram();
            else
                RerouteConnectors(containers);

            suspendRouting = true;
            FitToDrawing();
            suspendRouting = false;
        }

        private TableDiagramItem AddTable(Table table, System.Drawing.RectangleF? position = null)
        {
            // Tables already on the diagram or marked removed are skipped.
            if (itemMap.ContainsKey(table) || table.IsRemoved) return null;
            var item = new TableDiagramItem(table, this);
            if (position != null)
            {
                // Without a position, the item keeps its default placement and size.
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

        /// <summary>
        /// Reroutes connectors touching the given tables, and also reassigns connection points on
        /// the tables at their other ends, since those tables' edge slots change too.
        /// </summary>
        public void RerouteConnectors(IEnumerable<TableDiagramItem> items)
        {
            if (suspendRouting) return;
            // Removed tables and tables not on the diagram are ignored; if none remain, nothing is
            // rerouted.
            var affectedTables = new HashSet<Table>(items.Select(i => i.Table).Where(t => !t.IsRemoved && GetItem(t) != null));
            if (affectedTables.Count == 0) return;

            var rels = affectedTables.First().Model.Relationships.Where(r => affectedTables.Contains(r.FromTable) || affectedTables.Contains(r.ToTable)).ToList();

            var affectedItems = new HashSet<TableDiagramItem>(rels.Where(r => r.FromTable != null).Select(r => GetItem(r.FromTable)).Where(i => i != null)
                    .Concat(rels.Where(r => r.ToTable != null).Select(r => GetItem(r.ToTable)).Where(i => i != null)));

            var affectedConnectors = new HashSet<RelationshipConnector>(rels.Select(r => GetConnector(r)).Where(c => c != null));
            // Tables with no connectors on the diagram leave nothing to reroute, and no event is
            // raised.
            if (affectedConnectors.Count == 0) return;

            BeginUpdate();
            // Points are reassigned on every affected table before any route is updated, so each
            // route uses the new indices at both ends.
            foreach (var i in affectedItems)
                ReassignConnectionPoints(i);
            foreach (var c in affectedConnectors)
                c.UpdateRoute();

            EndUpdate();
            // Raised only after routes were actually updated.
            ConnectorsRerouted?.Invoke(this, new EventArgs());
        }
        public event EventHandler ConnectorsRerouted;

        /// <summary>
        /// Returns n positions between 0 and 1, centred on 0.5 and 0.05 apart; e.g. n=3 gives 0.45,
        /// 0.5, 0.55, and n=0 gives an empty list.
        /// </summary>
        private IList<float> GetNEvenlySpaced(int n)
        {
            float maxSpacing = 0.05f;
            float maxStretch = .9f;

            var ls = new List<float>(n);
            if(n == 0) return ls;
            if(n == 1)
            {
                ls.Add(.5f);
                return ls;
            }

            var widthRequired = (n - 1) * maxSpacing;
            // When n slots at 0.05 would span more than 0.9, the spacing shrinks so they span
            // exactly 0.9; e.g. n=20 needs 0.95, so spacing becomes 0.9/19, about 0.047, running
            // from 0.05 to 0.95.
            if (widthRequired > maxStretch)
            {
                maxSpacing = (maxStretch / (n - 1));
                widthRequired = maxStretch;
            }

            var firstX = .5f - widthRequired / 2;
            for(int i = 0; i < n; i++)
            {
                ls.Add(firstX);
                firstX += maxSpacing;
            }
            return ls;
        }
    }
}
