using System;
using System.Drawing;
using System.Linq;
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.XtraDiagram;
using WelriTia.UI.Views.Diagram;

namespace WelriTia.UI.Views;

/// <summary>
/// The connector as the diagram control uses it: no item of the diagram, it is drawn by the control's
/// background painting (lines first, then the ends and filter arrows), selected by a click on its line,
/// and its ends are always table items.
/// </summary>
public partial class RelationshipConnector
{
    public new TableDiagramItem BeginItem { get => (TableDiagramItem)base.BeginItem; set => base.BeginItem = value; }
    public new TableDiagramItem EndItem { get => (TableDiagramItem)base.EndItem; set => base.EndItem = value; }

    public new bool IsSelected { get; set; }

    private PointF[] Route() => new[] { BeginPoint }.Concat(Points).Concat(new[] { EndPoint }).Select(p => (PointF)p).ToArray();

    /// <summary>Routes the connector between its tables' connection points and draws its line.</summary>
    internal void DrawLines(ConnectorDrawEventArgs e)
    {
        Type = e.Diagram.ConnectorStyle == ConnectorStyle.Line ? ConnectorType.Straight : ConnectorType.RightAngle;
        UpdateRoute();
        var palette = e.Diagram.Palette;
        var selected = Highlight || IsSelected;
        var color = selected ? palette.ConnectorSelected
            : !string.IsNullOrEmpty(Relationship.ErrorMessage) ? palette.ConnectorError
            : Relationship.IsActive ? palette.Connector : palette.ConnectorInactive;
        using var pen = new Pen(color, selected ? 3 : Appearance.BorderSize);
        if (Appearance.BorderDashPattern is { Count: > 0 } dashes) pen.DashPattern = dashes.Select(d => (float)d).ToArray();
        e.GraphicsCache.Graphics.DrawLines(pen, Route());
    }

    /// <summary>Draws the "many" ends and the filter-direction arrows (Draw works relative to the connector).</summary>
    internal void DrawIndicators(ConnectorDrawEventArgs e)
    {
        var g = e.GraphicsCache.Graphics;
        var state = g.Save();
        g.TranslateTransform(X, Y);
        Draw(new CustomDrawItemEventArgs(e.GraphicsCache, this, new DiagramAppearanceObject { BorderSize = Appearance.BorderSize }, DiagramDrawingContext.Canvas));
        g.Restore(state);
    }

    /// <summary>A press within 5 units of the line selects the connector (and only it).</summary>
    internal bool HandleMouseDown(PointFloat location)
    {
        var route = Route();
        for (int i = 1; i < route.Length; i++)
        {
            if (Distance(location, route[i - 1], route[i]) > 5) continue;
            diagram.ClearSelection();
            IsSelected = true;
            diagram.RaiseSelectionChanged();
            diagram.Invalidate();
            return true;
        }
        return false;
    }

    private static float Distance(PointF p, PointF a, PointF b)
    {
        float dx = b.X - a.X, dy = b.Y - a.Y, length = dx * dx + dy * dy;
        var t = length == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length));
        float cx = a.X + t * dx - p.X, cy = a.Y + t * dy - p.Y;
        return (float)Math.Sqrt(cx * cx + cy * cy);
    }
}
