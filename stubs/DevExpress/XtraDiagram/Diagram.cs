// Stands in for DevExpress: the diagram control (DevExpress.XtraDiagram, DevExpress.Diagram.Core).
// Holds shapes and connectors, draws them, hit-tests, selects, moves items with the mouse and lays them out.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Diagram.Core;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace DevExpress.Utils
{
    public struct PointFloat
    {
        public PointFloat(float x, float y) { X = x; Y = y; }
        public PointFloat(PointF p) : this(p.X, p.Y) { }
        public PointFloat(Point p) : this(p.X, p.Y) { }
        public float X { get; set; }
        public float Y { get; set; }
        public PointF ToPointF() => new PointF(X, Y);
        public static implicit operator PointF(PointFloat p) => new PointF(p.X, p.Y);
        public static implicit operator PointFloat(PointF p) => new PointFloat(p);
        public static bool operator ==(PointFloat a, PointFloat b) => a.X == b.X && a.Y == b.Y;
        public static bool operator !=(PointFloat a, PointFloat b) => !(a == b);
        public override bool Equals(object obj) => obj is PointFloat p && p == this;
        public override int GetHashCode() => X.GetHashCode() ^ (Y.GetHashCode() * 31);
        public override string ToString() => $"{X},{Y}";
    }
}

namespace DevExpress.Diagram.Core
{
    public class PointCollection : Collection<PointFloat>
    {
        public PointCollection() { }
        public PointCollection(IEnumerable<PointFloat> points) : base(points.ToList()) { }
    }

    public enum DiagramActionStage { Start, Continue, Finished, Canceled, Update = Continue, Stop = Finished, Cancel = Canceled }
    /// <summary>Dash pattern lengths of a border, in line widths.</summary>
    public class DiagramDoubleCollection : List<double>
    {
        public DiagramDoubleCollection() { }
        public DiagramDoubleCollection(IEnumerable<double> values) : base(values) { }
    }

    public enum DiagramDrawingContext { Canvas, DragPreview, Print, Export }
    public enum ResizeMode { Top, Bottom, Left, Right, TopLeft, TopRight, BottomLeft, BottomRight }

    /// <summary>The way a connector's route is drawn.</summary>
    public sealed class ConnectorType
    {
        private ConnectorType(string name) { Name = name; }
        public string Name { get; }
        public static readonly ConnectorType Straight = new("Straight"), RightAngle = new("RightAngle"), Curved = new("Curved"), OrgChart = new("OrgChart");
        public override string ToString() => Name;
    }

    public sealed class ShapeDescription
    {
        internal ShapeDescription(string id) { Id = id; }
        public string Id { get; }
    }

    public static class BasicShapes
    {
        public static readonly ShapeDescription Rectangle = new("Rectangle"), Ellipse = new("Ellipse"), RoundedRectangle = new("RoundedRectangle");
    }

    public sealed class ArrowDescription
    {
        internal ArrowDescription(string id, bool filled) { Id = id; Filled = filled; }
        public string Id { get; }
        public bool Filled { get; }
    }

    public static class ArrowDescriptions
    {
        public static readonly ArrowDescription Filled90 = new("Filled90", true), Filled60 = new("Filled60", true), Open90 = new("Open90", false), IndentedFilled = new("IndentedFilled", true);
    }

    /// <summary>Aliased by the program; marks a layout constraint.</summary>
    public sealed class Constraint { }

    /// <summary>The layers host the diagram controller keeps its surface focus through.</summary>
    public interface ILayersHost
    {
        bool FocusSurface();
        void InvalidateLayers();
    }
}

namespace DevExpress.XtraDiagram
{
    public class DiagramAppearanceObject : AppearanceObject
    {
        public int BorderSize { get; set; } = 1;
        public DiagramDoubleCollection BorderDashPattern { get; set; }
    }


    public class DiagramAppearance
    {
        public DiagramAppearanceObject Connector { get; } = new DiagramAppearanceObject();
        public DiagramAppearanceObject Shape { get; } = new DiagramAppearanceObject();
    }

    public class DiagramItemCollection : Collection<DiagramItem>
    {
        private readonly DiagramControl owner;
        internal DiagramItemCollection(DiagramControl owner) { this.owner = owner; }
        protected override void InsertItem(int index, DiagramItem item) { base.InsertItem(index, item); item.Diagram = owner; owner.OnItemsChanged(); }
        protected override void RemoveItem(int index)
        {
            var item = this[index];
            base.RemoveItem(index);
            owner.Forget(item);
            owner.OnItemsChanged();
        }
        protected override void ClearItems() { foreach (var i in this.ToList()) owner.Forget(i); base.ClearItems(); owner.OnItemsChanged(); }
    }

    public abstract class DiagramItem
    {
        private PointFloat position;
        private SizeF size = new SizeF(100, 75);
        public DiagramControl Diagram { get; internal set; }
        public DiagramAppearanceObject Appearance { get; } = new DiagramAppearanceObject();
        public object Tag { get; set; }
        public bool CanMove { get; set; } = true;
        public bool CanEdit { get; set; } = true;
        public bool CanDelete { get; set; } = true;
        /// <summary>
        /// This stub has no rotation, in-place text editing or copying, so CanRotate, CanEdit and
        /// CanCopy are stored but never read. In DevExpress these flags govern the rotate handle,
        /// editing a shape's text and copying items.
        /// </summary>
        public bool CanRotate { get; set; } = true;
        public bool CanResize { get; set; } = true;
        public bool CanSelect { get; set; } = true;
        public bool CanCopy { get; set; } = true;

        public PointFloat Position
        {
            get => position;
            set { if (position == value) return; position = value; OnBoundsChanged(new DiagramItemBoundsChangedEventArgs(this)); }
        }
        public SizeF Size
        {
            get => size;
            set { if (size == value) return; size = value; OnBoundsChanged(new DiagramItemBoundsChangedEventArgs(this)); }
        }
        public float X { get => Position.X; set => Position = new PointFloat(value, Position.Y); }
        public float Y { get => Position.Y; set => Position = new PointFloat(Position.X, value); }
        public float Width { get => Size.Width; set => Size = new SizeF(value, Size.Height); }
        public float Height { get => Size.Height; set => Size = new SizeF(Size.Width, value); }
        public virtual RectangleF Bounds => new RectangleF(Position.X, Position.Y, Size.Width, Size.Height);

        public bool IsSelected => Diagram != null && Diagram.SelectedItems.Contains(this);

        public PointCollection ConnectionPoints { get; set; } = new PointCollection(new[] { new PointFloat(.5f, 0), new PointFloat(1, .5f), new PointFloat(.5f, 1), new PointFloat(0, .5f) });

        public IEnumerable<DiagramConnector> OutgoingConnectors => Diagram == null ? Enumerable.Empty<DiagramConnector>() : Diagram.Items.OfType<DiagramConnector>().Where(c => c.BeginItem == this).ToList();
        public IEnumerable<DiagramConnector> IncomingConnectors => Diagram == null ? Enumerable.Empty<DiagramConnector>() : Diagram.Items.OfType<DiagramConnector>().Where(c => c.EndItem == this).ToList();

        /// <summary>Absolute document location of connection point <paramref name="index"/> (points are fractions of the size).</summary>
        public PointFloat GetConnectionPoint(int index)
        {
            if (index < 0 || index >= ConnectionPoints.Count) return new PointFloat(Bounds.X + Bounds.Width / 2, Bounds.Y + Bounds.Height / 2);
            var p = ConnectionPoints[index];
            return new PointFloat(Bounds.X + p.X * Bounds.Width, Bounds.Y + p.Y * Bounds.Height);
        }

        public void Invalidate() => Diagram?.Invalidate();
        public void InvalidateVisual() => Diagram?.Invalidate();

        protected virtual void OnBoundsChanged(DiagramItemBoundsChangedEventArgs e) => Diagram?.Invalidate();

        internal virtual bool HitTest(PointF p) => Bounds.Contains(p);

        /// <summary>Default look of the item, relative to its own top-left corner.</summary>
        protected internal virtual void DrawDefault(GraphicsCache cache, DiagramAppearanceObject appearance) { }
    }

    public class DiagramShape : DiagramItem
    {
        public DiagramShape() { }
        public DiagramShape(ShapeDescription shape) { Shape = shape; }
        public DiagramShape(ShapeDescription shape, float x, float y, float width, float height) : this(shape) { Position = new PointFloat(x, y); Size = new SizeF(width, height); }
        public ShapeDescription Shape { get; set; } = BasicShapes.Rectangle;
        public string Content { get; set; }
        /// <summary>The smallest size the shape is resized to.</summary>
        public float MinWidth { get; set; }
        public float MinHeight { get; set; }

        protected internal override void DrawDefault(GraphicsCache cache, DiagramAppearanceObject appearance)
        {
            var r = new RectangleF(0, 0, Size.Width, Size.Height);
            var back = appearance.BackColor.IsEmpty ? SystemColors.Window : appearance.BackColor;
            var border = appearance.BorderColor.IsEmpty ? SystemColors.WindowFrame : appearance.BorderColor;
            // Only Ellipse gets its own outline here. RoundedRectangle, like any other
            // description, falls through to the plain square-cornered rectangle below, whereas
            // DevExpress draws RoundedRectangle with rounded corners.
            if (Shape == BasicShapes.Ellipse)
            {
                using var b = new SolidBrush(back);
                cache.Graphics.FillEllipse(b, r);
                using var p = new Pen(border, appearance.BorderSize);
                cache.Graphics.DrawEllipse(p, r);
            }
            else
            {
                cache.FillRectangle(back, r);
                cache.DrawRectangle(Rectangle.Round(r), border, Math.Max(1, appearance.BorderSize));
            }
            if (!string.IsNullOrEmpty(Content))
            {
                var fore = appearance.ForeColor.IsEmpty ? SystemColors.WindowText : appearance.ForeColor;
                using var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
                cache.DrawString(Content, appearance.Font ?? SystemFonts.DefaultFont, fore, r, sf);
            }
        }
    }

    public class DiagramConnector : DiagramItem
    {
        private DiagramItem beginItem, endItem;
        public DiagramConnector() { }
        public DiagramConnector(DiagramItem beginItem, DiagramItem endItem) { BeginItem = beginItem; EndItem = endItem; }
        public DiagramItem BeginItem { get => beginItem; set { beginItem = value; UpdateRoute(); } }
        public DiagramItem EndItem { get => endItem; set { endItem = value; UpdateRoute(); } }
        public int BeginItemPointIndex { get; set; } = -1;
        public int EndItemPointIndex { get; set; } = -1;
        public ConnectorType Type { get; set; } = ConnectorType.RightAngle;
        public ArrowDescription BeginArrow { get; set; }
        public ArrowDescription EndArrow { get; set; } = ArrowDescriptions.Filled90;
        public SizeF BeginArrowSize { get; set; } = new SizeF(8, 8);
        public SizeF EndArrowSize { get; set; } = new SizeF(8, 8);
        public float BeginLabelArrowOffset { get; set; }
        public float EndLabelArrowOffset { get; set; }
        public string Content { get; set; }
        public PointFloat BeginPoint { get; set; }
        public PointFloat EndPoint { get; set; }
        /// <summary>Intermediate points of the route, in document coordinates.</summary>
        public PointCollection Points { get; set; } = new PointCollection();
        /// <summary>Texts drawn beside the begin and end of the connector, on its left side.</summary>
        public string BeginLeftLabel { get; set; }
        public string EndLeftLabel { get; set; }
        public string BeginRightLabel { get; set; }
        public string EndRightLabel { get; set; }
        /// <summary>Whether the user may re-route the connector or drag its ends.</summary>
        public bool CanChangeRoute { get; set; } = true;
        /// <summary>
        /// This stub never lets the mouse drag connectors: the move and resize code both leave
        /// connectors out. So CanChangeRoute, CanDragBeginPoint and CanDragEndPoint have no effect
        /// here, while in DevExpress they decide whether the user may re-route a connector or drag
        /// its ends.
        /// </summary>
        public bool CanDragBeginPoint { get; set; } = true;
        public bool CanDragEndPoint { get; set; } = true;

        /// <summary>Recomputes the route between the two ends from their connection points.</summary>
        public void UpdateRoute()
        {
            if (beginItem != null) BeginPoint = beginItem.GetConnectionPoint(BeginItemPointIndex);
            if (endItem != null) EndPoint = endItem.GetConnectionPoint(EndItemPointIndex);
            var pts = new List<PointFloat>();
            // Only RightAngle gets bend points, two of them at the midpoint X. For example, begin
            // (0,0) and end (100,40) give bends (50,0) and (50,40). Curved and OrgChart connectors
            // stay straight lines from BeginPoint to EndPoint, unlike DevExpress, which draws
            // Curved connectors as curves.
            if (Type == ConnectorType.RightAngle && BeginPoint.X != EndPoint.X && BeginPoint.Y != EndPoint.Y)
            {
                var midX = (BeginPoint.X + EndPoint.X) / 2;
                pts.Add(new PointFloat(midX, BeginPoint.Y));
                pts.Add(new PointFloat(midX, EndPoint.Y));
            }
            Points = new PointCollection(pts);
            var all = Route().ToList();
            var minX = all.Min(p => p.X); var minY = all.Min(p => p.Y);
            Position = new PointFloat(minX, minY);
            Size = new SizeF(Math.Max(1, all.Max(p => p.X) - minX), Math.Max(1, all.Max(p => p.Y) - minY));
        }

        internal IEnumerable<PointF> Route()
        {
            yield return BeginPoint;
            foreach (var p in Points) yield return p;
            yield return EndPoint;
        }

        internal override bool HitTest(PointF p)
        {
            var route = Route().ToList();
            for (int i = 1; i < route.Count; i++)
                if (DistanceToSegment(p, route[i - 1], route[i]) <= 4) return true;
            return false;
        }

        private static float DistanceToSegment(PointF p, PointF a, PointF b)
        {
            float dx = b.X - a.X, dy = b.Y - a.Y;
            float len = dx * dx + dy * dy;
            float t = len == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / len));
            float cx = a.X + t * dx - p.X, cy = a.Y + t * dy - p.Y;
            return (float)Math.Sqrt(cx * cx + cy * cy);
        }

        protected internal override void DrawDefault(GraphicsCache cache, DiagramAppearanceObject appearance)
        {
            var color = appearance.BorderColor.IsEmpty ? SystemColors.WindowText : appearance.BorderColor;
            using var pen = new Pen(color, Math.Max(1, appearance.BorderSize));
            if (appearance.BorderDashPattern != null && appearance.BorderDashPattern.Count > 0)
                pen.DashPattern = appearance.BorderDashPattern.Select(d => (float)Math.Max(0.1, d)).ToArray();
            var pts = Route().Select(p => new PointF(p.X - X, p.Y - Y)).ToArray();
            cache.Graphics.DrawLines(pen, pts);
            if (EndArrow != null && pts.Length > 1) DrawArrow(cache.Graphics, color, pts[pts.Length - 2], pts[pts.Length - 1], EndArrowSize);
            if (BeginArrow != null && pts.Length > 1) DrawArrow(cache.Graphics, color, pts[1], pts[0], BeginArrowSize);
            var font = appearance.Font ?? SystemFonts.DefaultFont;
            if (pts.Length > 1)
            {
                DrawLabel(cache.Graphics, BeginLeftLabel, font, color, pts[0], pts[1], true); DrawLabel(cache.Graphics, BeginRightLabel, font, color, pts[0], pts[1], false);
                DrawLabel(cache.Graphics, EndLeftLabel, font, color, pts[pts.Length - 1], pts[pts.Length - 2], false); DrawLabel(cache.Graphics, EndRightLabel, font, color, pts[pts.Length - 1], pts[pts.Length - 2], true);
            }
        }

        /// <summary>Draws a label next to an end of the route, offset to one side of the segment leaving that end.</summary>
        private static void DrawLabel(Graphics g, string text, Font font, Color color, PointF end, PointF next, bool left)
        {
            if (string.IsNullOrEmpty(text)) return;
            var size = g.MeasureString(text, font);
            float dx = Math.Sign(next.X - end.X), dy = Math.Sign(next.Y - end.Y);
            float side = left ? -1 : 1;
            var at = new PointF(end.X + dx * 6 - dy * side * (size.Width / 2 + 4) - size.Width / 2, end.Y + dy * 6 + dx * side * (size.Height / 2 + 2) - size.Height / 2);
            using var b = new SolidBrush(color);
            g.DrawString(text, font, b, at);
        }

        private static void DrawArrow(Graphics g, Color color, PointF from, PointF to, SizeF size)
        {
            var angle = Math.Atan2(to.Y - from.Y, to.X - from.X);
            PointF At(double a) => new PointF(to.X - (float)(size.Width * Math.Cos(a)), to.Y - (float)(size.Width * Math.Sin(a)));
            using var b = new SolidBrush(color);
            // Every arrow is drawn as a filled triangle, because the description's Filled is never
            // read. Open90 therefore comes out solid too, while DevExpress draws open arrowheads
            // as unfilled lines.
            g.FillPolygon(b, new[] { to, At(angle + Math.PI / 4), At(angle - Math.PI / 4) });
        }
    }

    public class MindMapTreeLayoutOptions
    {
        public float NodeSpacing { get; set; } = 30;
        public float HierarchySpacing { get; set; } = 50;
        public float RootSpacing { get; set; } = 80;
    }

    public class DiagramController
    {
        internal DiagramController(DiagramControl owner) { LayersHost = new DefaultLayersHost(owner); }
        public ILayersHost LayersHost { get; set; }

        private sealed class DefaultLayersHost : ILayersHost
        {
            private readonly DiagramControl owner;
            public DefaultLayersHost(DiagramControl owner) { this.owner = owner; }
            public bool FocusSurface() => owner.CanFocus && owner.Focus();
            public void InvalidateLayers() => owner.Invalidate();
        }
    }

    public class DiagramHitInfo
    {
        internal DiagramHitInfo(DiagramItem item, ResizeMode? resizeMode) { Item = item; ResizeMode = resizeMode; }
        public DiagramItem Item { get; }
        public ResizeMode? ResizeMode { get; }
    }

    public static class DiagramHitInfoExtensions
    {
        public static DiagramItem CalcHitItem(this DiagramHitInfo[] hitInfos) => hitInfos?.FirstOrDefault(h => h.Item != null)?.Item;
        public static ResizeMode? GetResizeMode(this DiagramHitInfo[] hitInfos) => hitInfos?.Select(h => h.ResizeMode).FirstOrDefault(m => m.HasValue);
    }

    /// <summary>
    /// Diagram surface: holds items, draws them (background event, then connectors, then shapes), hit-tests,
    /// selects with the mouse and moves/resizes selected items by dragging.
    /// </summary>
    public class DiagramOptionsView { readonly DiagramControl owner; internal DiagramOptionsView(DiagramControl owner) { this.owner = owner; } public float ZoomFactor { get => owner.ZoomFactor; set => owner.ZoomFactor = value; } }
    public class DiagramControl : Control
    {
        public PointF ScrollPos { get => offset; set { offset = value; Invalidate(); } }
        private readonly List<DiagramItem> selection = new List<DiagramItem>();
        private int updateCount;
        private PointF offset;           // document point shown at the client's top-left corner
        private float zoom = 1f;
        private PointF? dragStart;
        private Dictionary<DiagramItem, PointFloat> dragOrigins;
        private DiagramItem resizeItem;
        private ResizeMode resizeMode;
        private RectangleF resizeOrigin;
        private const int GripSize = 6;

        public DiagramControl()
        {
            Items = new DiagramItemCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Controller = new DiagramController(this);
            LookAndFeel = new UserLookAndFeel(this);
            BackColor = SystemColors.Window;
        }

        public DiagramItemCollection Items { get; }
#pragma warning disable CS0067 // no DPI change reaches a control under Xvfb
        /// <summary>The DPI of the parent changed; Mono's Control has no such event, so the diagram declares its own.</summary>
        public new event EventHandler DpiChangedAfterParent;
#pragma warning restore CS0067
        public IList<DiagramItem> SelectedItems => selection.AsReadOnly();
        public DiagramItem PrimarySelection => selection.FirstOrDefault();
        public DiagramController Controller { get; }
        public DiagramAppearance Appearance { get; } = new DiagramAppearance();
        public UserLookAndFeel LookAndFeel { get; }
        public MindMapTreeLayoutOptions OptionsMindMapTreeLayout { get; } = new MindMapTreeLayoutOptions();
        public float ZoomFactor { get => zoom; set { zoom = Math.Max(0.05f, value); Invalidate(); } }
        DiagramOptionsView optionsView;
        /// <summary>View options; its ZoomFactor is the control's.</summary>
        public DiagramOptionsView OptionsView => optionsView ??= new DiagramOptionsView(this);
        /// <summary>Recomputes the routes of the given connectors and repaints.</summary>
        public void UpdateConnectorsRoute(IEnumerable<DiagramConnector> connectors) { foreach (var c in connectors) c.UpdateRoute(); Invalidate(); }
        public bool IsUpdateLocked => updateCount > 0;

        public event EventHandler<CustomDrawBackgroundEventArgs> CustomDrawBackground;
        public event EventHandler<CustomDrawItemEventArgs> CustomDrawItem;
        public event EventHandler<DiagramSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler<DiagramItemsMovingEventArgs> ItemsMoving;
        public event EventHandler<DiagramItemsResizingEventArgs> ItemsResizing;
        public event EventHandler<DiagramBeforeItemsResizingEventArgs> BeforeItemsResizing;

        public void BeginUpdate() => updateCount++;
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) Invalidate(); }

        internal void OnItemsChanged() { if (updateCount == 0) Invalidate(); }
        internal void Forget(DiagramItem item)
        {
            item.Diagram = null;
            if (selection.Remove(item)) OnSelectionChanged(new DiagramSelectionChangedEventArgs());
        }

        public PointFloat PointToDocument(PointFloat clientPoint) => new PointFloat(clientPoint.X / zoom + offset.X, clientPoint.Y / zoom + offset.Y);
        public PointFloat PointToControl(PointFloat documentPoint) => new PointFloat((documentPoint.X - offset.X) * zoom, (documentPoint.Y - offset.Y) * zoom);

        public RectangleF GetViewportBounds() => new RectangleF(offset.X, offset.Y, ClientSize.Width / zoom, ClientSize.Height / zoom);

        public void ScrollToPoint(PointFloat documentPoint, HorzAlignment horz = HorzAlignment.Center, VertAlignment vert = VertAlignment.Center)
        {
            var vp = GetViewportBounds();
            float x = horz switch { HorzAlignment.Near => documentPoint.X, HorzAlignment.Far => documentPoint.X - vp.Width, _ => documentPoint.X - vp.Width / 2 };
            float y = vert switch { VertAlignment.Top => documentPoint.Y, VertAlignment.Bottom => documentPoint.Y - vp.Height, _ => documentPoint.Y - vp.Height / 2 };
            offset = new PointF(x, y);
            Invalidate();
        }

        public void ScrollToItem(DiagramItem item) => ScrollToPoint(new PointFloat(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2));

        /// <summary>Shows all items: the zoom shrinks (never grows past 1) so the drawing fits the client area.</summary>
        public void FitToDrawing()
        {
            var shapes = Items.Where(i => !(i is DiagramConnector)).ToList();
            if (shapes.Count == 0) { offset = PointF.Empty; zoom = 1; Invalidate(); return; }
            var r = shapes.Select(i => i.Bounds).Aggregate(RectangleF.Union);
            r.Inflate(20, 20);
            if (ClientSize.Width > 0 && ClientSize.Height > 0)
                zoom = Math.Min(1f, Math.Min(ClientSize.Width / r.Width, ClientSize.Height / r.Height));
            offset = r.Location;
            Invalidate();
        }

        public DiagramItem CalcHitItem(Point clientPoint)
        {
            var p = PointToDocument(new PointFloat(clientPoint));
            return Items.Where(i => !(i is DiagramConnector)).Reverse().FirstOrDefault(i => i.HitTest(p))
                ?? Items.OfType<DiagramConnector>().Reverse().FirstOrDefault(i => i.HitTest(p));
        }

        public DiagramHitInfo[] CalcHitInfo(Point clientPoint)
        {
            var p = (PointF)PointToDocument(new PointFloat(clientPoint));
            foreach (var item in selection.Where(i => i.CanResize && !(i is DiagramConnector)))
            {
                var mode = GripAt(item.Bounds, p);
                if (mode.HasValue) return new[] { new DiagramHitInfo(item, mode) };
            }
            var hit = CalcHitItem(clientPoint);
            return hit == null ? new DiagramHitInfo[0] : new[] { new DiagramHitInfo(hit, null) };
        }

        private ResizeMode? GripAt(RectangleF b, PointF p)
        {
            float g = GripSize / zoom;
            // Only the four corners and the right and bottom edges count as grips. No plain Left
            // or Top mode is ever returned, so a shape's left or top edge cannot be dragged on its
            // own. DevExpress lets a selected shape be resized from handles on all four sides and
            // corners.
            bool l = Math.Abs(p.X - b.Left) <= g, r = Math.Abs(p.X - b.Right) <= g, t = Math.Abs(p.Y - b.Top) <= g, bo = Math.Abs(p.Y - b.Bottom) <= g;
            bool inX = p.X >= b.Left - g && p.X <= b.Right + g, inY = p.Y >= b.Top - g && p.Y <= b.Bottom + g;
            if (t && l) return ResizeMode.TopLeft;
            if (t && r) return ResizeMode.TopRight;
            if (bo && l) return ResizeMode.BottomLeft;
            if (bo && r) return ResizeMode.BottomRight;
            if (r && inY) return ResizeMode.Right;
            if (bo && inX) return ResizeMode.Bottom;
            return null;
        }

        public void SelectItem(DiagramItem item) => SelectItems(new[] { item });

        public void SelectItems(IEnumerable<DiagramItem> items)
        {
            selection.Clear();
            selection.AddRange(items.Where(i => i != null && i.CanSelect));
            OnSelectionChanged(new DiagramSelectionChangedEventArgs());
            Invalidate();
        }

        public virtual void ClearSelection()
        {
            if (selection.Count == 0) return;
            selection.Clear();
            OnSelectionChanged(new DiagramSelectionChangedEventArgs());
            Invalidate();
        }

        public void DeleteItems(IEnumerable<DiagramItem> items)
        {
            BeginUpdate();
            foreach (var i in items.ToList()) Items.Remove(i);
            EndUpdate();
        }

        /// <summary>
        /// Tree layout: roots are shapes with no incoming connector (or the first shape of a cycle); children
        /// (targets of outgoing connectors) are placed to the right, one hierarchy level per column.
        /// </summary>
        public void ApplyMindMapTreeLayout()
        {
            var shapes = Items.Where(i => !(i is DiagramConnector)).ToList();
            if (shapes.Count == 0) return;
            var connectors = Items.OfType<DiagramConnector>().Where(c => c.BeginItem != null && c.EndItem != null).ToList();
            var children = shapes.ToDictionary(s => s, s => connectors.Where(c => c.BeginItem == s && c.EndItem != s).Select(c => c.EndItem).Distinct().ToList());
            var placed = new HashSet<DiagramItem>();
            var o = OptionsMindMapTreeLayout;
            float y = 0;
            BeginUpdate();
            var roots = shapes.Where(s => !connectors.Any(c => c.EndItem == s && c.BeginItem != s)).Concat(shapes).ToList();
            foreach (var root in roots)
            {
                if (placed.Contains(root)) continue;
                y = PlaceSubtree(root, 0, y, children, placed, o) + o.RootSpacing;
            }
            foreach (var c in connectors) c.UpdateRoute();
            EndUpdate();
        }

        private float PlaceSubtree(DiagramItem item, float x, float top, Dictionary<DiagramItem, List<DiagramItem>> children, HashSet<DiagramItem> placed, MindMapTreeLayoutOptions o)
        {
            placed.Add(item);
            var kids = children.TryGetValue(item, out var k) ? k.Where(c => !placed.Contains(c)).ToList() : new List<DiagramItem>();
            foreach (var c in kids) placed.Add(c);
            float childX = x + item.Size.Width + o.HierarchySpacing, y = top, bottom = top;
            foreach (var c in kids)
            {
                placed.Remove(c);
                bottom = PlaceSubtree(c, childX, y, children, placed, o);
                y = bottom + o.NodeSpacing;
            }
            var childSpan = kids.Count == 0 ? item.Size.Height : bottom - top;
            item.Position = new PointFloat(x, top + Math.Max(0, (childSpan - item.Size.Height) / 2));
            return Math.Max(top + item.Size.Height, bottom);
        }

        protected virtual void OnSelectionChanged(DiagramSelectionChangedEventArgs e) => SelectionChanged?.Invoke(this, e);
        protected virtual void OnItemsMoving(DiagramItemsMovingEventArgs e) => ItemsMoving?.Invoke(this, e);
        protected virtual void OnItemsResizing(DiagramItemsResizingEventArgs e) => ItemsResizing?.Invoke(this, e);
        protected virtual void OnBeforeItemsResizing(DiagramBeforeItemsResizingEventArgs e) => BeforeItemsResizing?.Invoke(this, e);

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (CanFocus) Focus();
            if (e.Button != MouseButtons.Left) return;
            var hit = CalcHitInfo(e.Location);
            var item = hit.CalcHitItem();
            var mode = hit.GetResizeMode();
            if (item != null && mode.HasValue)
            {
                var before = new DiagramBeforeItemsResizingEventArgs(new[] { item });
                OnBeforeItemsResizing(before);
                if (!before.Cancel) { resizeItem = item; resizeMode = mode.Value; resizeOrigin = item.Bounds; dragStart = PointToDocument(new PointFloat(e.Location)); }
                return;
            }
            if (item == null) { ClearSelection(); return; }
            if (!item.IsSelected)
            {
                if ((ModifierKeys & Keys.Control) != 0) SelectItems(selection.Concat(new[] { item }).ToList());
                else SelectItem(item);
            }
            var movable = selection.Where(i => i.CanMove && !(i is DiagramConnector)).ToList();
            if (movable.Count == 0) return;
            dragStart = PointToDocument(new PointFloat(e.Location));
            dragOrigins = movable.ToDictionary(i => i, i => i.Position);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragStart == null) { UpdateCursor(e.Location); return; }
            var p = (PointF)PointToDocument(new PointFloat(e.Location));
            float dx = p.X - dragStart.Value.X, dy = p.Y - dragStart.Value.Y;
            if (resizeItem != null) { Resize(resizeItem, dx, dy, DiagramActionStage.Continue); return; }
            if (dragOrigins != null) Move(dx, dy, dragOrigins.Count > 0 && dragOrigins.Keys.First().Position == dragOrigins.Values.First() && (dx != 0 || dy != 0) ? DiagramActionStage.Start : DiagramActionStage.Continue);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragStart != null)
            {
                var p = (PointF)PointToDocument(new PointFloat(e.Location));
                float dx = p.X - dragStart.Value.X, dy = p.Y - dragStart.Value.Y;
                if (resizeItem != null) Resize(resizeItem, dx, dy, DiagramActionStage.Finished);
                else if (dragOrigins != null && (dx != 0 || dy != 0)) Move(dx, dy, DiagramActionStage.Finished);
            }
            dragStart = null; dragOrigins = null; resizeItem = null;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if ((ModifierKeys & Keys.Control) != 0) ZoomFactor *= e.Delta > 0 ? 1.1f : 1 / 1.1f;
            else { offset = new PointF(offset.X, offset.Y - e.Delta / zoom / 2); Invalidate(); }
        }

        private void UpdateCursor(Point client)
        {
            var mode = CalcHitInfo(client).GetResizeMode();
            Cursor = mode switch
            {
                ResizeMode.Right or ResizeMode.Left => Cursors.SizeWE,
                ResizeMode.Bottom or ResizeMode.Top => Cursors.SizeNS,
                ResizeMode.BottomRight or ResizeMode.TopLeft => Cursors.SizeNWSE,
                ResizeMode.BottomLeft or ResizeMode.TopRight => Cursors.SizeNESW,
                _ => Cursors.Default,
            };
        }

        private void Move(float dx, float dy, DiagramActionStage stage)
        {
            var moves = dragOrigins.Select(kv => new MovingItem(kv.Key, kv.Value, new PointFloat(kv.Value.X + dx, kv.Value.Y + dy))).ToList();
            var args = new DiagramItemsMovingEventArgs(moves, stage);
            OnItemsMoving(args);
            if (!args.Cancel) foreach (var m in moves) m.Item.Position = m.NewDiagramPosition;
            foreach (var c in Items.OfType<DiagramConnector>().Where(c => dragOrigins.ContainsKey(c.BeginItem ?? c) || dragOrigins.ContainsKey(c.EndItem ?? c)).ToList()) c.UpdateRoute();
            Invalidate();
        }

        private void Resize(DiagramItem item, float dx, float dy, DiagramActionStage stage)
        {
            var r = resizeOrigin;
            switch (resizeMode)
            {
                case ResizeMode.Right: r.Width += dx; break;
                case ResizeMode.Bottom: r.Height += dy; break;
                case ResizeMode.BottomRight: r.Width += dx; r.Height += dy; break;
                case ResizeMode.Left: r.X += dx; r.Width -= dx; break;
                case ResizeMode.Top: r.Y += dy; r.Height -= dy; break;
                case ResizeMode.TopLeft: r.X += dx; r.Width -= dx; r.Y += dy; r.Height -= dy; break;
                case ResizeMode.TopRight: r.Width += dx; r.Y += dy; r.Height -= dy; break;
                case ResizeMode.BottomLeft: r.X += dx; r.Width -= dx; r.Height += dy; break;
            }
            // Width and height have a floor of 20 whatever the item's MinWidth and MinHeight,
            // which this stub never reads. In DevExpress those properties bound how small the user
            // can resize the item.
            r.Width = Math.Max(20, r.Width); r.Height = Math.Max(20, r.Height);
            var args = new DiagramItemsResizingEventArgs(new[] { new ResizingItem(item, resizeOrigin, r) }, stage);
            OnItemsResizing(args);
            if (!args.Cancel) { item.Position = new PointFloat(r.Location); item.Size = r.Size; }
            foreach (var c in Items.OfType<DiagramConnector>().Where(c => c.BeginItem == item || c.EndItem == item).ToList()) c.UpdateRoute();
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (updateCount > 0) return;
            var g = e.Graphics;
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            var state = g.Save();
            g.ScaleTransform(zoom, zoom);
            g.TranslateTransform(-offset.X, -offset.Y);
            using (var cache = new GraphicsCache(g))
            {
                var bg = new CustomDrawBackgroundEventArgs(cache, GetViewportBounds());
                CustomDrawBackground?.Invoke(this, bg);
                foreach (var c in Items.OfType<DiagramConnector>()) DrawItem(g, cache, c);
                foreach (var s in Items.Where(i => !(i is DiagramConnector))) DrawItem(g, cache, s);
            }
            g.Restore(state);
            base.OnPaint(e);
        }

        private void DrawItem(Graphics g, GraphicsCache cache, DiagramItem item)
        {
            var st = g.Save();
            g.TranslateTransform(item.X, item.Y);
            var appearance = CopyAppearance(item);
            var args = new CustomDrawItemEventArgs(cache, item, appearance, DiagramDrawingContext.Canvas);
            CustomDrawItem?.Invoke(this, args);
            if (!args.Handled) item.DrawDefault(cache, appearance);
            g.Restore(st);
            if (item.IsSelected && !(item is DiagramConnector))
            {
                var b = item.Bounds;
                using var pen = new Pen(SystemColors.Highlight, 1 / zoom) { DashStyle = DashStyle.Dash };
                g.DrawRectangle(pen, b.X - 2, b.Y - 2, b.Width + 4, b.Height + 4);
                using var grip = new SolidBrush(SystemColors.Highlight);
                float s = GripSize / zoom;
                if (item.CanResize)
                    g.FillRectangle(grip, b.Right - s / 2, b.Bottom - s / 2, s, s);
            }
        }

        private static DiagramAppearanceObject CopyAppearance(DiagramItem item)
        {
            var a = new DiagramAppearanceObject
            {
                BackColor = item.Appearance.BackColor,
                BackColor2 = item.Appearance.BackColor2,
                ForeColor = item.Appearance.ForeColor,
                BorderColor = item.Appearance.BorderColor,
                BorderSize = item.Appearance.BorderSize,
                BorderDashPattern = item.Appearance.BorderDashPattern,
            };
            if (item.Appearance.Font != null) a.Font = item.Appearance.Font;
            return a;
        }
    }

    public class CustomDrawBackgroundEventArgs : EventArgs
    {
        public CustomDrawBackgroundEventArgs(GraphicsCache cache, RectangleF viewportBounds) { GraphicsCache = cache; ViewportBounds = viewportBounds; }
        public GraphicsCache GraphicsCache { get; }
        public RectangleF ViewportBounds { get; }
        public RectangleF TotalBounds => ViewportBounds;
        public bool Handled { get; set; }
    }

    public class CustomDrawItemEventArgs : EventArgs
    {
        public CustomDrawItemEventArgs(GraphicsCache cache, DiagramItem item, DiagramAppearanceObject appearance, DiagramDrawingContext context)
        { GraphicsCache = cache; Item = item; Appearance = appearance; Context = context; }
        public GraphicsCache GraphicsCache { get; }
        public DiagramItem Item { get; }
        public DiagramAppearanceObject Appearance { get; }
        public DiagramDrawingContext Context { get; }
        public bool Handled { get; set; }
        public void DefaultDraw() { Item.DrawDefault(GraphicsCache, Appearance); Handled = true; }
    }

    public class DiagramSelectionChangedEventArgs : EventArgs { }

    public class DiagramItemBoundsChangedEventArgs : EventArgs
    {
        public DiagramItemBoundsChangedEventArgs(DiagramItem item) { Item = item; }
        public DiagramItem Item { get; }
    }

    public class MovingItem
    {
        public MovingItem(DiagramItem item, PointFloat oldPosition, PointFloat newPosition) { Item = item; OldDiagramPosition = oldPosition; NewDiagramPosition = newPosition; }
        public DiagramItem Item { get; }
        public PointFloat OldDiagramPosition { get; }
        public PointFloat NewDiagramPosition { get; set; }
    }

    public class DiagramItemsMovingEventArgs : CancelEventArgs
    {
        public DiagramItemsMovingEventArgs(IList<MovingItem> items, DiagramActionStage stage) { Items = new ReadOnlyCollection<MovingItem>(items); Stage = stage; }
        public ReadOnlyCollection<MovingItem> Items { get; }
        public DiagramActionStage Stage { get; }
    }

    public class ResizingItem
    {
        public ResizingItem(DiagramItem item, RectangleF oldBounds, RectangleF newBounds) { Item = item; OldDiagramBounds = oldBounds; NewDiagramBounds = newBounds; }
        public DiagramItem Item { get; }
        public RectangleF OldDiagramBounds { get; }
        public RectangleF NewDiagramBounds { get; set; }
    }

    public class DiagramItemsResizingEventArgs : CancelEventArgs
    {
        public DiagramItemsResizingEventArgs(IList<ResizingItem> items, DiagramActionStage stage) { Items = new ReadOnlyCollection<ResizingItem>(items); Stage = stage; }
        public ReadOnlyCollection<ResizingItem> Items { get; }
        public DiagramActionStage Stage { get; }
    }

    public class DiagramBeforeItemsResizingEventArgs : CancelEventArgs
    {
        public DiagramBeforeItemsResizingEventArgs(IList<DiagramItem> items) { Items = new ReadOnlyCollection<DiagramItem>(items); }
        public ReadOnlyCollection<DiagramItem> Items { get; }
    }
}

namespace DevExpress.XtraDiagram.ShapeSources
{
    /// <summary>Names the built-in shape sets.</summary>
    public static class ShapeSourceNames
    {
        public const string Basic = "BasicShapes";
    }
}
