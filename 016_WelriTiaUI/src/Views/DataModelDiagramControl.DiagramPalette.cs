/*
 * Holds the colors for diagram tables, columns, scrollbars and relationship connectors, with a
 * light and a dark preset. Setters are private, so colors are set only inside the class, as the
 * two preset initializers do.
 */
using System.Drawing;

namespace WelriTia.UI.Views;

public partial class DiagramPalette
{
    public Color TableColor { get; private set; }
    public Color TableBorder { get; private set; }
    public Color TableHeaderInactive { get; private set; }
    public Color TableHeaderSelected { get; private set; }
    public Color TableHeaderFontInactive { get; private set; }
    public Color TableHeaderFontSelected { get; private set; }
    public Color ColumnFont { get; private set; }
    public Color ColumnFontHidden { get; private set; }
    public Color ColumnFontSelected { get; private set; }
    public Color ColumnFontKey { get; private set; }
    public Color ColumnBackgroundSelected { get; private set; }
    public Color ColumnBorderActive { get; private set; }
    public Color Scrollbar { get; private set; }
    public Color ScrollbarSlider { get; private set; }
    public Color Connector { get; private set; }
    /// <summary>
    /// Both presets make this equal to Connector, so inactive relationships are told apart by the
    /// dashed line RelationshipConnector sets, not by color.
    /// </summary>
    public Color ConnectorInactive { get; private set; }
    public Color ConnectorSelected { get; private set; }
    /// <summary>
    /// RelationshipConnector.Draw uses this when a relationship has an error message, unless the
    /// connector is highlighted or selected.
    /// </summary>
    public Color ConnectorError { get; private set; }

    /// <summary>
    /// Expression-bodied, so each read builds a new instance and callers never share one palette
    /// object.
    /// </summary>
    public static DiagramPalette Light => new()
    {
        TableColor = Color.White,
        TableBorder = Color.LightGray,
        TableHeaderInactive = Color.LightGray,
        TableHeaderFontInactive = Color.Black,
        TableHeaderSelected = Color.Gray,
        TableHeaderFontSelected = Color.White,
        ColumnBorderActive = Color.Gray,
        ColumnFont = Color.Black,
        ColumnFontHidden = Color.Gray,
        ColumnFontSelected = Color.Black,
        ColumnFontKey = Color.Black,
        ColumnBackgroundSelected = Color.LightBlue,
        Scrollbar = Color.FromArgb(230,230,230),
        ScrollbarSlider = Color.DarkGray,
        Connector = Color.Gray,
        ConnectorInactive = Color.Gray,
        ConnectorSelected = Color.Black,
        ConnectorError = Color.Red
    };
    /// <summary>
    /// Same set of colors as Light, tuned for a dark background; each access likewise creates a
    /// fresh object.
    /// </summary>
    public static DiagramPalette Dark => new()
    {
        TableColor = Color.Black,
        TableBorder = Color.DarkGray,
        TableHeaderInactive = Color.FromArgb(110, 110, 110),
        TableHeaderFontInactive = Color.White,
        TableHeaderSelected = Color.FromArgb(215, 215, 215),
        TableHeaderFontSelected = Color.Black,
        ColumnBorderActive = Color.Gray,
        ColumnFont = Color.White,
        ColumnFontHidden = Color.FromArgb(140, 140, 140),
        ColumnFontSelected = Color.White,
        ColumnFontKey = Color.White,
        ColumnBackgroundSelected = Color.DarkBlue,
        Scrollbar = Color.FromArgb(60, 60, 60),
        ScrollbarSlider = Color.LightGray,
        Connector = Color.Silver,
        ConnectorInactive = Color.Silver,
        ConnectorSelected = Color.White,
        ConnectorError = Color.Red
    };
}
