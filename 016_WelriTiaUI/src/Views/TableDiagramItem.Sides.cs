using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.Diagram;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// What the diagram control asks of a table item: the columns it shows, its header height, and the
    /// sides its relationship connectors attach to. The connectors are no items of the diagram, so the
    /// item finds them in the diagram's connector map.
    /// </summary>
    public partial class TableDiagramItem
    {
        public TableDiagramItem(Table table, DataModelDiagramControl diagram, ColumnDisplayMode columnDisplayMode) : this(table, diagram)
        {
            ColumnDisplayMode = columnDisplayMode;
            RefreshColumns();
        }

        public ColumnDisplayMode ColumnDisplayMode { get; set; } = ColumnDisplayMode.AllColumns;

        private bool IsShown(Column column) => ColumnDisplayMode switch
        {
            ColumnDisplayMode.None => false,
            ColumnDisplayMode.KeysOnly => column.IsKey || column.UsedInRelationships.Any(),
            _ => true
        };

        public float HeaderHeight => CalcTableHeaderHeight();

        private new IEnumerable<RelationshipConnector> OutgoingConnectors => diagram.ConnectorMap.Values.Where(c => c.BeginItem == this);
        private new IEnumerable<RelationshipConnector> IncomingConnectors => diagram.ConnectorMap.Values.Where(c => c.EndItem == this);

        /// <summary>
        /// Every table sees every mouse move: once the cursor is outside the table with no button held, a
        /// press on one of its columns no longer starts a column drag.
        /// </summary>
        public void HandleDiagramMouseMove(PointFloat location)
        {
            if (!Bounds.Contains(location.X, location.Y) && Control.MouseButtons == MouseButtons.None)
                mouseDownLocation = null;
        }

        /// <summary>
        /// Spreads the connectors of this table over its four edges: each goes to the edge facing the table
        /// at its other end (above or below only when the vertical offset exceeds 1.5 times the horizontal
        /// one), ordered clockwise so their lines do not cross near the box. Point 0 stays a placeholder at
        /// the top-left corner.
        /// </summary>
        public void RecalcSides(IEnumerable<RelationshipConnector> connectors)
        {
            var center = RectangleExtensions.Center(Bounds);
            var ends = connectors.Where(c => c.BeginItem == this || c.EndItem == this)
                .Select(c => (Connector: c, Other: RectangleExtensions.Center((c.BeginItem == this ? c.EndItem : c.BeginItem).Bounds))).ToList();
            bool Vertical(PointF p) => Math.Abs(p.X - center.X) * 1.5f < Math.Abs(p.Y - center.Y);
            string Name((RelationshipConnector Connector, PointF Other) i) => i.Connector.Relationship.FromColumn.Name;

            var top = ends.Where(i => Vertical(i.Other) && i.Other.Y < center.Y).OrderBy(i => i.Other.X).ThenBy(Name).ToList();
            var right = ends.Where(i => !Vertical(i.Other) && i.Other.X > center.X).OrderBy(i => i.Other.Y).ThenBy(Name).ToList();
            var bottom = ends.Where(i => Vertical(i.Other) && i.Other.Y > center.Y).OrderByDescending(i => i.Other.X).ThenByDescending(Name).ToList();
            var left = ends.Where(i => !Vertical(i.Other) && i.Other.X < center.X).OrderByDescending(i => i.Other.Y).ThenByDescending(Name).ToList();

            var points = new List<PointFloat> { new PointFloat(0, 0) };
            points.AddRange(Spaced(top.Count).Select(v => new PointFloat(v, 0)));
            points.AddRange(Spaced(right.Count).Select(v => new PointFloat(1, v)));
            points.AddRange(Spaced(bottom.Count).Select(v => new PointFloat(1 - v, 1)));
            points.AddRange(Spaced(left.Count).Select(v => new PointFloat(0, 1 - v)));
            ConnectionPoints = new PointCollection(points);

            var index = 1;
            foreach (var (connector, _) in top.Concat(right).Concat(bottom).Concat(left))
            {
                if (connector.BeginItem == this) connector.BeginItemPointIndex = index;
                else connector.EndItemPointIndex = index;
                index++;
            }
        }

        /// <summary>n positions centred on 0.5, 0.05 apart, spread over at most 0.9.</summary>
        private static IEnumerable<float> Spaced(int n)
        {
            var spacing = n > 1 ? Math.Min(0.05f, 0.9f / (n - 1)) : 0;
            return Enumerable.Range(0, n).Select(i => 0.5f - spacing * (n - 1) / 2 + i * spacing);
        }
    }
}
