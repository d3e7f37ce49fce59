using System.Collections.Generic;
using System.Drawing;
using WelriTia.UI.Views.Diagram;

namespace WelriTia.Files.Models
{
    /// <summary>
    /// A diagram file (.te3diag) as first read: its version, and in the files before version 2 the
    /// tables' places by name.
    /// </summary>
    internal class WelriTiaDiagramV1
    {
        public int version { get; set; }
        public Dictionary<string, RectF> Tables { get; set; }
    }

    /// <summary>The diagram file from version 2 on: pages (the program writes one) of tables, with the view's zoom and scroll.</summary>
    internal class WelriTiaDiagramV2
    {
        /// <summary>Version 3: the tables carry their column display mode.</summary>
        public const int CurrentVersion = 3;

        public WelriTiaDiagramV2() { }

        public WelriTiaDiagramV2(Dictionary<string, TableRectF> tables, float zoomFactor, float scrollX, float scrollY)
        {
            Pages = [new WelriTiaDiagramPage { Tables = tables, ZoomFactor = zoomFactor, ScrollX = scrollX, ScrollY = scrollY }];
        }

        public int version { get; set; } = CurrentVersion;
        public List<WelriTiaDiagramPage> Pages { get; set; } = [];
    }

    internal class WelriTiaDiagramPage
    {
        public Dictionary<string, TableRectF> Tables { get; set; } = [];
        public float ZoomFactor { get; set; } = 1;
        public float ScrollX { get; set; }
        public float ScrollY { get; set; }
    }

    /// <summary>A table's place and size on the diagram.</summary>
    internal class RectF
    {
        public RectF() { }
        public RectF(RectangleF rect) { X = rect.X; Y = rect.Y; Width = rect.Width; Height = rect.Height; }
        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get; set; }
        public float Height { get; set; }
        public RectangleF GetRect() => new RectangleF(X, Y, Width, Height);
    }

    /// <summary>A table's place and size, and which of its columns it shows.</summary>
    internal class TableRectF : RectF
    {
        public TableRectF() { }
        public TableRectF(RectangleF rect, ColumnDisplayMode showColumns) : base(rect) { ShowColumns = showColumns; }
        public ColumnDisplayMode ShowColumns { get; set; } = ColumnDisplayMode.AllColumns;
    }
}
