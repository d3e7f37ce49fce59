/*
 * Draws one table as a diagram shape, with a header and a scrollable list of column names, and
 * turns mouse input on it into column selection, scrolling and column dragging. A press on a
 * column row goes through GetColumnAtLocation to the SelectedColumn setter, which navigates to the
 * column and highlights the relationships and columns it touches on connected tables. Later moves
 * either start a drag or drive the scrollbar through SetScroll. Draw and GetColumnAtLocation both
 * recompute scrollbarVisible and maxOffset through CalcScrollSliderPosition, so a click maps to
 * the row last painted at that spot. scrollPct, from 0 (top) to 1 (bottom), is the shared scroll
 * state.
 */
using DevExpress.Diagram.Core;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraDiagram;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid.Views.Diagram.ViewInfo;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using WelriTia.Shared.Extensions;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using WelriTia.UI.Views.Diagram;
using WelriTia.Utils;
using Constraint = DevExpress.Diagram.Core.Constraint;

namespace WelriTia.UI.Views
{
    public partial class TableDiagramItem : DiagramShape, IMouseInteractItem
    {
        /// <summary>
        /// Exposed through IMouseInteractItem; while it is set, scrollbar drags are ignored, and
        /// HandleMouseUp clears it.
        /// </summary>
        private bool isResizing;
        bool IMouseInteractItem.IsResizing { get => isResizing; set => isResizing = value; }
        private Column _selectedColumn;
        /// <summary>
        /// Screen position of the last press on a column row, kept only so HandleMouseMove can tell
        /// a click from a drag; null otherwise.
        /// </summary>
        private Point? mouseDownLocation;
        /// <summary>
        /// Filled by the SelectedColumn setter of the table at the other end of a relationship;
        /// Draw outlines every column in it.
        /// </summary>
        public HashSet<Column> HighlightedColumns { get; private set; } = new HashSet<Column>();

        readonly DataModelDiagramControl diagram;
        readonly INavigationService navigationService;

        public Column SelectedColumn
        {
            get => _selectedColumn;
            set
            {
                // Navigation runs before the early return, so clicking the column that is already
                // selected still navigates to it.
                if (value != null)
                    navigationService.GoTo(value, new GotoBehavior { SelectionOnly = true });

                if (_selectedColumn == value && IsSelected)
                    return;
                
                // Clear all highlights (the connectors are no items of the diagram):
                diagram.ClearHighlights(invalidate: false);
                
                _selectedColumn = value;
                if (_selectedColumn != null)
                {
                    // Highlight outgoing:
                    foreach (var outC in OutgoingConnectors.OfType<RelationshipConnector>().Where(c => c.Relationship.FromColumn == SelectedColumn))
                    {
                        outC.Highlight = true;
                        (outC.EndItem as TableDiagramItem).HighlightedColumns.Add(outC.Relationship.ToColumn);
                    }

                    // Highlight incoming:
                    foreach (var inC in IncomingConnectors.OfType<RelationshipConnector>().Where(c => c.Relationship.ToColumn == SelectedColumn))
                    {
                        inC.Highlight = true;
                        (inC.BeginItem as TableDiagramItem).HighlightedColumns.Add(inC.Relationship.FromColumn);
                    }

                    // An unselected table is selected here and the method returns without calling
                    // Invalidate.
                    if (IsSelected == false)
                    {
                        diagram.SelectItem(this);
                        return;
                    }

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Shared with the diagram, so all tables scale fonts the same way; the constructor calls
        /// Init on it before any size is computed.
        /// </summary>
        private DiagramFontScaler FontScaler => diagram.FontScaler;

        /// <summary>
        /// Maps the pointer's Y inside the scroll track to a fraction, the inverse of the slider
        /// formula in CalcScrollSliderPosition. For example, with height 200 and header 24 the
        /// track runs from 34 over 156 pixels, so Y = 112 gives (112 - 34) / 156 = 0.5; values
        /// outside the track clamp to 0 or 1.
        /// </summary>
        private void SetScroll(PointF relativeLocation)
        {
            var rowHeight = FontScaler.GetHeaderSize();
            var height = (int)Bounds.Height ;
            var headerHeight = CalcTableHeaderHeight();
            var itemRowHeight = CalcTableItemRowHeight();
            scrollPct = Math.Max(0, Math.Min(1, (relativeLocation.Y - headerHeight - 10) / (height - headerHeight - 20)));
            InvalidateVisual();
        }

        public bool HandleMouseWheel(int delta)
        {
            if (scrollbarVisible && Control.ModifierKeys == Keys.None)
            {
                // A wheel step of 120 moves 0.12 of the range, and a positive delta scrolls up.
                // With a modifier key held, or no scrollbar, false is returned so the diagram
                // handles the wheel.
                scrollPct = Math.Max(0, Math.Min(1, scrollPct + (-delta / 1000f)));
                InvalidateVisual();
                return true;
            }
            return false;
        }

        public bool HandleMouseMove(PointFloat location)
        {
            var relativeLocation = new PointF(location.X - Position.X, location.Y - Position.Y);

            // Compares screen positions; the squared distance must pass 10, so the pointer has to
            // move more than about 3.2 pixels before a drag begins.
            if (mouseDownLocation != null && Control.MouseButtons == MouseButtons.Left)
            {
                var dx = Control.MousePosition.X - mouseDownLocation.Value.X;
                var dy = Control.MousePosition.Y - mouseDownLocation.Value.Y;

                var distance = dx * dx + dy * dy;
                
                if (distance > 10) // A small drag displacement initiates a column "drag":
                {
                    // Start handling of a column drag operation:
                    BeginDragColumn();
                    
                    mouseDownLocation = null;
                }
            }

            // The scroll strip is the rightmost 15 pixels below the header; CanMove is turned off
            // so dragging there does not move the shape.
            if (scrollbarVisible && relativeLocation.Y >= FontScaler.GetHeaderSize() && relativeLocation.X > Width - 15)
            {
                if (isResizing == false && Control.MouseButtons == MouseButtons.Left)
                {
                    SetScroll(relativeLocation);
                }
                CanMove = false;
            }
            else if (isResizing == false && diagram.MouseCaptureItem == this && Control.MouseButtons == MouseButtons.Left)
            {
                SetScroll(relativeLocation);
            }
            else
            {
                // Otherwise the shape can be moved only by its header band.
                CanMove = relativeLocation.Y < FontScaler.GetHeaderSize() + 4;
            }

            // Always false, so the diagram still gets every move.
            return false;
        }

        /// <summary>
        /// A column row is as tall as the header font, and the header adds 4 pixels to that.
        /// </summary>
        private int CalcTableItemRowHeight() => (int)FontScaler.GetHeaderSize();

        private int CalcTableHeaderHeight() => (int)(FontScaler.GetHeaderSize() + 4);

        /// <summary>
        /// The row offset matches Draw: with header 24, row 20, scrollPct 0.5 and maxOffset 100,
        /// offset is 24 - 50 = -26, so Y = 54 gives (54 + 26) / 20 = row 4, the fifth column.
        /// Clicks in the header, or below the last row, return null.
        /// </summary>
        public Column GetColumnAtLocation(PointF relativeLocation)
        {
            var hdr = CalcTableHeaderHeight();

            if (relativeLocation.Y >= FontScaler.GetHeaderSize() + 4)
            {
                var rowHeight = CalcTableItemRowHeight();

                scrollbarVisible = CalcScrollSliderPosition(out var _);
                var offset = (int)(hdr  - (scrollPct * maxOffset));

                var row = (int)(relativeLocation.Y - offset) / rowHeight;
                if (row >= 0 && row < Columns.Count())
                {
                    return Columns.Skip(row).First();
                }
            }

            return null;
        }

        public Column GetColumnAtAbsoluteLocation(PointF location)
        {
            var relativeLocation = new PointF(location.X - Position.X, location.Y - Position.Y);
            return GetColumnAtLocation(relativeLocation);
        }

        /// <summary>
        /// The scroll strip is tested first and captures the mouse; otherwise a hit on a column
        /// selects it and records the screen position for drag detection. Bounds.Contains is given
        /// the absolute location, while hit-testing uses the relative one.
        /// </summary>
        public bool HandleMouseDown(PointFloat location)
        {
            var relativeLocation = new PointF(location.X - Position.X, location.Y - Position.Y);
            mouseDownLocation = null;

            if (isResizing == false && scrollbarVisible && 
                relativeLocation.Y >= FontScaler.GetHeaderSize() && 
                relativeLocation.X > (Width-15) && relativeLocation.X < Width)
            {
                diagram.MouseCaptureItem = this;
                SetScroll(relativeLocation);
                return true;
            }

            if(Bounds.Contains(location.X, location.Y))
            {
                var col = GetColumnAtLocation(relativeLocation);

                if (col != null)
                {
                    mouseDownLocation = Control.MousePosition;
                    SelectedColumn = col;
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The item is selected first so the dragged column is shown as the selection;
        /// DraggingColumn tells the diagram which column is in flight.
        /// </summary>
        private void BeginDragColumn()
        {
            if (IsSelected == false)
            {
                diagram.SelectItem(this);
            }
            diagram.DraggingColumn = SelectedColumn;
            diagram.DoDragDrop(SelectedColumn, DragDropEffects.Link);
        }

        public void Invalidate()
        {
            InvalidateVisual();
        }

        /// <summary>
        /// A selected table that is not resizing consumes the release. In every other case the
        /// resize flag is cleared and the whole diagram is repainted.
        /// </summary>
        public bool HandleMouseUp(PointFloat location)
        {
            mouseDownLocation = null;

            if (IsSelected && !isResizing)
            {
                return true;
            }

            isResizing = false;
            diagram.Invalidate();
            return false;
        }

        public Table Table { get; }

        List<Column> Columns { get; } = new List<Column>();

        public void RefreshColumns()
        {
            // The order of this list is the row order for both Draw and GetColumnAtLocation, so
            // both depend on it matching the table.
            Columns.Clear();
            // The columns the display mode shows: those used in relationships first, then by name.
            Columns.AddRange(Table.Columns.Where(IsShown).OrderByDescending(c => c.UsedInRelationships.Any()).ThenBy(c => c.Name));
        }

        /// <summary>
        /// Places the new table 65 pixels right of the rightmost existing item, level with the
        /// topmost one, or at (0, 0) in an empty diagram. The starting height shows at most 10
        /// rows: 4 columns give 36 + 120 = 156, and 25 columns give 36 + 300 = 336.
        /// </summary>
        public TableDiagramItem(Table table, DataModelDiagramControl diagram)
        {
            navigationService = Program.DI<INavigationService>();
            this.diagram = diagram;
            FontScaler.Init(this);
            var maxX = diagram.Items.Select(i => i.Bounds.Left + i.Bounds.Width + 65).DefaultIfEmpty(0).Max();
            var minY = diagram.Items.Select(i => i.Bounds.Top).DefaultIfEmpty(0).Min();
            this.Position = new PointFloat(maxX, minY);
            this.MinHeight = 30;
            this.MinWidth = 100;
            this.Width = 170;
            this.Height = 36 + Math.Min(10, table.Columns.Count) * 30;
            this.Shape = DevExpress.Diagram.Core.BasicShapes.Rectangle;
            this.Table = table;
            RefreshColumns();
            CanEdit = false;
            CanDelete = false;
            CanRotate = false;

            Appearance.BackColor = diagram.Palette.TableColor;
            Appearance.BorderSize = 2;

            // A single connection point at the shape's origin.
            ConnectionPoints = new PointCollection()
            {
                new PointFloat(0, 0)
            };
        }

        /// <summary>
        /// Connectors are rerouted after a resize or other bounds change, but not while IsMoving is
        /// set.
        /// </summary>
        protected override void OnBoundsChanged(DiagramItemBoundsChangedEventArgs e)
        {
            base.OnBoundsChanged(e);
            if(!IsMoving) diagram.RerouteConnectors();
        }

        bool scrollbarVisible = false;
        float scrollPct = 0;

        /// <summary>
        /// Sets maxOffset even when it returns false, as the scroll distance of the content: 15
        /// rows of 20 plus a 24 header in a 200-high shape gives 324 - 200 = 124. The slider shows
        /// only on a selected table whose columns overflow it; otherwise sliderPosition is -1.
        /// </summary>
        private bool CalcScrollSliderPosition(out int sliderPosition)
        {
            var height = (int)Bounds.Height;

            var headerHeight = CalcTableHeaderHeight();
            var rowHeight = CalcTableItemRowHeight();
           
            var actualHeight = Columns.Count() * rowHeight + headerHeight;
            maxOffset = Math.Max(0, actualHeight - height);

            if (maxOffset <= 0 || !IsSelected)
            {
                sliderPosition = -1;
                return false;
            }

            sliderPosition = (int)((height - headerHeight - 20) * scrollPct + headerHeight + 10);
            return true;
        }

        /// <summary>
        /// Set from outside; while true, Draw skips the drag preview and OnBoundsChanged skips
        /// rerouting.
        /// </summary>
        internal bool IsMoving { get; set; }

        int maxOffset = 0;
        /// <summary>
        /// Rows are painted first, starting at the scrolled offset. Rows scrolled above the header
        /// are skipped, and painting stops at the first row below the shape. The header is painted
        /// afterwards, so it covers any row that is only partly scrolled away.
        /// </summary>
        internal void Draw(CustomDrawItemEventArgs e)
        {
            if (IsMoving && e.Context == DiagramDrawingContext.DragPreview) return;
            
            var g = e.GraphicsCache;
            g.SetClip(new RectangleF(0, 0, e.Item.Bounds.Width, e.Item.Bounds.Height), false);
            
            var width = (int)e.Item.Bounds.Width;
            var height = (int)e.Item.Bounds.Height;
            var sf = new StringFormat() { Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap | StringFormatFlags.FitBlackBox };

            var headerHeightFloat = FontScaler.GetHeaderSize(e.GraphicsCache);
            
            g.FillRectangle(diagram.Palette.TableColor, new Rectangle(0, 0, width, height));
            var headerHeight = CalcTableHeaderHeight();
            var rowHeight = CalcTableItemRowHeight();
            
            scrollbarVisible = CalcScrollSliderPosition(out var sliderTop);
            var offset = (int)(headerHeight - (scrollPct * maxOffset));

            g.SetClip(new RectangleF(0, 0, e.Item.Bounds.Width, e.Item.Bounds.Height - 1), false);

            foreach (var c in Columns)
            {
                // Rows are 12 pixels narrower when the scrollbar shows, leaving room for the bar.
                var bounds = new Rectangle(3, offset, width - (scrollbarVisible ? 18: 6), rowHeight);
                var textbounds = new Rectangle(3, offset - 1, width - (scrollbarVisible ? 18 : 6), rowHeight + 2);
                
                // If we haven't scrolled to the bottom of the table header:
                if (bounds.Bottom > headerHeight)
                {
                    // If we're out of bounds, don't draw stuff:
                    if (bounds.Top > e.Item.Size.Height) break;

                    // Highlight selected items
                    if (c == SelectedColumn && IsSelected)
                        g.FillRectangle(diagram.Palette.ColumnBackgroundSelected, bounds);

                    // Highlight highlighted column
                    if (HighlightedColumns.Contains(c))
                    {
                        g.DrawRectangle(bounds, diagram.Palette.ColumnBorderActive, 2);
                    }

                    // Font color priority: selected column, then hidden, then key, then normal.
                    var fc = c == SelectedColumn && IsSelected ? diagram.Palette.ColumnFontSelected : (c.IsHidden ? diagram.Palette.ColumnFontHidden : c.IsKey ? diagram.Palette.ColumnFontKey : diagram.Palette.ColumnFont);

                    // Key columns are drawn in a bold copy of the column font.
                    g.DrawString(c.Name, c.IsKey ? new Font(FontScaler.ColumnFont, FontStyle.Bold) : FontScaler.ColumnFont, fc, textbounds, sf);
                }

                offset += rowHeight;
            }

            // The clip is widened by one pixel, so the 2-pixel border and the scrollbar are not
            // cut off at the right and bottom edges.
            e.GraphicsCache.SetClip(new RectangleF(0, 0,  e.Item.Bounds.Width + 1, e.Item.Bounds.Height + 1), false);
            
            // Table header:
            g.FillRectangle(
                IsSelected ? diagram.Palette.TableHeaderSelected : diagram.Palette.TableHeaderInactive, 
                new Rectangle(0, 0, width, (int)headerHeightFloat + 3));
            g.DrawRectangle(new Rectangle(0, 0, width, height), diagram.Palette.TableBorder, 2);
            g.DrawString(
            Table.Name, 
                FontScaler.HeaderFont,
                IsSelected ? diagram.Palette.TableHeaderFontSelected : diagram.Palette.TableHeaderFontInactive,
                new RectangleF(3, 1, (float)e.Item.Bounds.Width - 6, headerHeightFloat), sf);

            // The track sits 11 pixels from the right edge; the 13-pixel slider is drawn 5 pixels
            // above sliderTop, the point SetScroll treats as the pointer position.
            if (scrollbarVisible)
            {
                // Draw the scroll bar
                g.FillRoundedRectangle(
                    diagram.Palette.Scrollbar,
                    new Rectangle(width - 11, headerHeight + 6, 7, height - headerHeight - 10),
                    new CornerRadius(3));

                // Draw the scroll slider:
                g.FillRoundedRectangle(
                    diagram.Palette.ScrollbarSlider, 
                    new Rectangle(width - 14, sliderTop - 5, 13, 13), 
                    new CornerRadius(3));
            }
            

            // Marks the event handled, so the control's default shape drawing is not used.
            e.Handled = true;
        }
    }
}
