/*
 * Draws a relationship between two table items as a non-editable right-angle connector. It paints
 * its own crow's feet at Many ends and filter-direction triangles at the middle of its longest
 * segment. The constructor calls SetAppearanceFromRelationship, which needs the diagram field to
 * look up table items. Draw takes colors from the owning diagram's palette and works in
 * coordinates relative to the connector's X and Y.
 */
using DevExpress.Utils;
using DevExpress.Diagram.Core;
using DevExpress.XtraDiagram;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using WelriTia.TOMWrapper;
using WelriTia.UI.Views.Diagram;

namespace WelriTia.UI.Views;

public partial class RelationshipConnector : DiagramConnector
{
    /// <summary>
    /// Owning control, used for the palette and for looking up the table item of each table.
    /// </summary>
    readonly DataModelDiagramControl diagram;

    public SingleColumnRelationship Relationship { get; }

    /// <summary>
    /// When true, Draw uses the selected color and a thicker line even if the connector is not
    /// selected.
    /// </summary>
    public bool Highlight { get; set; }

    /// <summary>
    /// Edge of a table a connection point lies on; it sets which way the crow's-foot lines point.
    /// </summary>
    enum Side
    {
        Top, Bottom, Left, Right
    }

    public RelationshipConnector(SingleColumnRelationship rel, DataModelDiagramControl diagram)
    {
        // Must be set before SetAppearanceFromRelationship below, which reads it.
        this.diagram = diagram;
        CanEdit = false;
        CanDelete = false;
        CanDragBeginPoint = false;
        CanChangeRoute = false;
        CanDragEndPoint = false;
        Type = ConnectorType.RightAngle;
        BeginLabelArrowOffset = 4f;
        Relationship = rel;
        BeginArrow = ArrowDescriptions.Filled90;
        BeginArrowSize = new SizeF(10, 10);
        EndArrowSize = new SizeF(10, 10);
        SetAppearanceFromRelationship();
        // Connection point 0 on both items; GetConnectionPoint reads these to find where the line
        // meets each table.
        EndItemPointIndex = 0;
        BeginItemPointIndex = 0;
        Appearance.BorderSize = 2;
        Appearance.Font = new Font(Appearance.Font.FontFamily, 13f);
    }

    /// <summary>
    /// Draws two lines from points 7 units either side of pos, along the edge, meeting 10 units out
    /// from the table. For example, Right at (100,50) gives (100,57)-(110,50) and
    /// (100,43)-(110,50).
    /// </summary>
    private void DrawBirdFeet(DevExpress.Utils.Drawing.GraphicsCache cache, PointF pos, Side side, DiagramAppearanceObject appearance)
    {
        switch(side)
        {
            case Side.Right:
                cache.DrawLine(PointF.Add(pos, new SizeF(0, 7)), PointF.Add(pos, new SizeF(10, 0)), appearance.BorderColor, appearance.BorderSize);
                cache.DrawLine(PointF.Add(pos, new SizeF(0, -7)), PointF.Add(pos, new SizeF(10, 0)), appearance.BorderColor, appearance.BorderSize);
                break;
            case Side.Left:
                cache.DrawLine(PointF.Add(pos, new SizeF(0, 7)), PointF.Add(pos, new SizeF(-10, 0)), appearance.BorderColor, appearance.BorderSize);
                cache.DrawLine(PointF.Add(pos, new SizeF(0, -7)), PointF.Add(pos, new SizeF(-10, 0)), appearance.BorderColor, appearance.BorderSize);
                break;
            case Side.Top:
                cache.DrawLine(PointF.Add(pos, new SizeF(7, 0)), PointF.Add(pos, new SizeF(0, -10)), appearance.BorderColor, appearance.BorderSize);
                cache.DrawLine(PointF.Add(pos, new SizeF(-7, 0)), PointF.Add(pos, new SizeF(0, -10)), appearance.BorderColor, appearance.BorderSize);
                break;
            case Side.Bottom:
                cache.DrawLine(PointF.Add(pos, new SizeF(7, 0)), PointF.Add(pos, new SizeF(0, 10)), appearance.BorderColor, appearance.BorderSize);
                cache.DrawLine(PointF.Add(pos, new SizeF(-7, 0)), PointF.Add(pos, new SizeF(0, 10)), appearance.BorderColor, appearance.BorderSize);
                break;               
        }
    }

    internal void Draw(CustomDrawItemEventArgs e)
    {
        e.Appearance.BackColor2 = diagram.Palette.ConnectorSelected;
        // Selected or highlighted gives the selected color at width 3. Otherwise an error message
        // wins, then active or inactive picks the color.
        if (Highlight || IsSelected)
        {
            e.Appearance.ForeColor = diagram.Palette.ConnectorSelected;
            e.Appearance.BorderColor = diagram.Palette.ConnectorSelected;
            e.Appearance.BorderSize = 3;
        }
        else
        {
            e.Appearance.BorderColor = string.IsNullOrEmpty(Relationship.ErrorMessage)
                ? Relationship.IsActive ? diagram.Palette.Connector : diagram.Palette.ConnectorInactive
                : diagram.Palette.ConnectorError;
        }
        
        PointF start = GetConnectionPoint((TableDiagramItem)BeginItem, BeginItemPointIndex, out Side beginSide);
        PointF end = GetConnectionPoint((TableDiagramItem)EndItem, EndItemPointIndex, out Side endSide);

        // Each end whose cardinality is Many gets crow's feet at its table edge.
        if (Relationship.FromCardinality == RelationshipEndCardinality.Many)
        {
            DrawBirdFeet(e.GraphicsCache, start, beginSide, e.Appearance);
        }
        if(Relationship.ToCardinality == RelationshipEndCardinality.Many)
        {
            DrawBirdFeet(e.GraphicsCache, end, endSide, e.Appearance);
        }

        // Find all points of our polyline:
        var points = new List<PointF>();
        points.Add(start);
        // Route points become connector-relative by subtracting X and Y, matching start and end.
        points.AddRange(Points.Select(p => new PointF(p.X - X, p.Y - Y)));
        points.Add(end);

        // Find the line-segment with the greatest lenghth.
        // We want to place our "cardinality" arrow in the middle of this one.

        float maxLength = 0;
        // Lengths are compared squared, so there is no square root. Segments 30 and 40 long
        // compare as 900 and 1600, and strict > keeps the first of equal segments.
        int maxLineSegment = -1;
        for (int i = 0; i < points.Count - 1; i++)
        {
            var diff = new PointF(points[i].X - points[i + 1].X, points[i].Y - points[i + 1].Y);
            var length = diff.X * diff.X + diff.Y * diff.Y;
            if (length > maxLength)
            {
                maxLength = length;
                maxLineSegment = i;
            }
        }

        // From here on, start and end are the ends of the longest segment, not of the connector.
        start = points[maxLineSegment];
        end = points[maxLineSegment+1];
        PointF midPoint = new PointF((start.X + end.X) / 2, (start.Y + end.Y) / 2);

        // For single-direction filtering, one triangle is drawn, chosen by segment direction, with
        // horizontal checked before vertical. Here end is left of start, so the tip at
        // midPoint+(10,0) points toward start.
        if (end.X < start.X && Relationship.CrossFilteringBehavior != CrossFilteringBehavior.BothDirections)
        {
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, -10)),
                PointF.Add(midPoint, new SizeF(10, 0)),
                PointF.Add(midPoint , new SizeF(-10, 10)),
                PointF.Add(midPoint, new SizeF(-10, -10))
            }, e.Appearance.BorderColor);
        }
        else if(start.X < end.X && Relationship.CrossFilteringBehavior != CrossFilteringBehavior.BothDirections)
        {
            // End is right of start; the tip at midPoint-(10,0) again points toward start.
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(10, -10)),
                PointF.Add(midPoint, new SizeF(-10, 0)),
                PointF.Add(midPoint , new SizeF(10, 10)),
                PointF.Add(midPoint, new SizeF(10, -10))
            }, e.Appearance.BorderColor);
        }
        else if(end.Y < start.Y && Relationship.CrossFilteringBehavior != CrossFilteringBehavior.BothDirections)
        {
            // End is above start; the tip at midPoint+(0,10) points down toward start.
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, -10)),
                PointF.Add(midPoint, new SizeF(0, 10)),
                PointF.Add(midPoint , new SizeF(10, -10)),
                PointF.Add(midPoint, new SizeF(-10, -10))
            }, e.Appearance.BorderColor);
                
        }
        else if(start.Y < end.Y && Relationship.CrossFilteringBehavior != CrossFilteringBehavior.BothDirections)
        {
            // End is below start; the tip is at midPoint-(0,10).
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, 10)),
                PointF.Add(midPoint, new SizeF(0, -10)),
                PointF.Add(midPoint , new SizeF(10, 10)),
                PointF.Add(midPoint, new SizeF(10, 10))
            }, e.Appearance.BorderColor);
        }
        else if((start.X < end.X || start.X > end.X) && Relationship.CrossFilteringBehavior == CrossFilteringBehavior.BothDirections)
        {
            // Both directions on a horizontal segment: the two opposite triangles from the
            // branches above, drawn over each other.
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, -10)),
                PointF.Add(midPoint, new SizeF(10, 0)),
                PointF.Add(midPoint , new SizeF(-10, 10)),
                PointF.Add(midPoint, new SizeF(-10, -10))
            }, e.Appearance.BorderColor);
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(10, -10)),
                PointF.Add(midPoint, new SizeF(-10, 0)),
                PointF.Add(midPoint , new SizeF(10, 10)),
                PointF.Add(midPoint, new SizeF(10, -10))
            }, e.Appearance.BorderColor);
        }
        else if((start.Y < end.Y || start.Y > end.Y) && Relationship.CrossFilteringBehavior == CrossFilteringBehavior.BothDirections)
        {
            // Both directions on a vertical segment: tips meet at the midpoint, one triangle
            // spanning 20 units above and one 20 below.
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, -20)),
                PointF.Add(midPoint, new SizeF(0, 0)),
                PointF.Add(midPoint , new SizeF(10, -20)),
                PointF.Add(midPoint, new SizeF(-10, -20))
            }, e.Appearance.BorderColor);
            e.GraphicsCache.FillPolygon(new PointF[]{
                PointF.Add(midPoint, new SizeF(-10, 20)),
                PointF.Add(midPoint, new SizeF(0, 0)),
                PointF.Add(midPoint , new SizeF(10, 20)),
                PointF.Add(midPoint, new SizeF(10, 20))
            }, e.Appearance.BorderColor);
        }
    }

    /// <summary>
    /// Connection points are fractions of item size; Y 0 is Top, X 0 Left, X 1 Right, else Bottom,
    /// checked in that order. An item at (200,100) sized 150x80, with the connector at (50,20) and
    /// point (1,0.5), gives Right at (300,120).
    /// </summary>
    private PointF GetConnectionPoint(TableDiagramItem item, int pointIndex, out Side side)
    {
        PointFloat point = item.ConnectionPoints[pointIndex];
        if (point.Y == 0)
        {
            side = Side.Top;
        }
        else if (point.X == 0)
        {
            side = Side.Left;
        }
        else if (point.X == 1f)
        {
            side = Side.Right;
        }
        else
        {
            side = Side.Bottom;
        }
        var x = (item.X - X) + item.Width * point.X;
        var y = (item.Y - Y) + item.Height * point.Y;

        return new PointF((float)x, (float)y);
    }

    /// <summary>
    /// Sets the appearance (line color etc.) of this connector, based on
    /// the properties of the underlying relationship.
    /// </summary>
    /// <returns>True if the role of tables have changed (ie. the "from" table is now the "to" table of this connector).</returns>
    public bool SetAppearanceFromRelationship()
    {
        bool rescale = false;
        TableDiagramItem from = diagram.GetItem(Relationship.FromTable);
        TableDiagramItem to = diagram.GetItem(Relationship.ToTable);

        BeginLeftLabel = "\u200B";
        // Compared before assigning, so a change of either end item makes the method return true.
        if (BeginItem != from) rescale = true;
        BeginItem = from;

        EndLeftLabel = "\u200B";
        
        // Clears the built-in arrows, including the Filled90 set in the constructor; Draw paints
        // crow's feet and triangles itself.
        BeginArrow = null;
        EndArrow = null;

        if (EndItem != to) rescale = true;
        EndItem = to;

        // Inactive relationships get a 10-on, 5-off dash; a null pattern gives active ones a solid
        // line.
        Appearance.BorderDashPattern = Relationship.IsActive ? null
            : new DevExpress.Diagram.Core.DiagramDoubleCollection(new[] { 10d, 5 });

        return rescale;
    }
}
