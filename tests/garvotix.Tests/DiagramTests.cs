/*
 * Tests the diagram and pivot documents on a ModelDriver that opens the Sales model. The diagram
 * tests add every table, then check item positions and connectors. They simulate a column drag by
 * setting DraggingColumn and calling the control's protected drag handlers by reflection with
 * screen coordinates, and they round-trip a diagram through its Content text. The pivot test opens
 * the model from a server folder and expects the OLAP source to hold an error after a refresh.
 * Shot writes images only when DIAGRAM_SHOTS is set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.PivotGrid.OLAP;
using DevExpress.Utils;
using DevExpress.XtraPivotGrid;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>The diagram and pivot grid documents on the Sales model, as the program opens them.</summary>
public class DiagramTests
{
    /// <summary>
    /// Opens the Sales model from the .bim file the driver writes, gives the view a fixed 900×600
    /// size, and creates its control before RegisterView.
    /// </summary>
    private static DiagramView OpenDiagram(ModelDriver driver)
    {
        driver.ModelManager.OpenFromFile(driver.WriteBim(), true);
        var view = new DiagramView { Size = new Size(900, 600) };
        view.CreateControl();
        view.RegisterView();
        return view;
    }

    /// <summary>Saves the view as a PNG when DIAGRAM_SHOTS names a folder (the tries by hand look at them).</summary>
    internal static void Shot(Control view, string name)
    {
        var folder = Environment.GetEnvironmentVariable("DIAGRAM_SHOTS");
        if (string.IsNullOrEmpty(folder)) return;
        using var bitmap = new Bitmap(view.Width, view.Height);
        view.DrawToBitmap(bitmap, new Rectangle(Point.Empty, view.Size));
        bitmap.Save(Path.Combine(folder, name + ".png"));
    }

    /// <summary>
    /// OnDragOver and OnDragDrop are protected on Control, so they are invoked by reflection with
    /// the given event arguments.
    /// </summary>
    private static void Invoke(Control control, string method, EventArgs e) =>
        typeof(Control).GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, [e]);

    [Fact]
    public void Tables_added_to_a_diagram_show_their_relationship_as_a_connector()
    {
        using var driver = new ModelDriver();
        using var view = OpenDiagram(driver);
        var model = driver.ModelManager.ModelHandler.Model;

        view.AddTables(model.Tables);

        var sales = view.Diagram.GetItem(model.Tables["Sales"]);
        var product = view.Diagram.GetItem(model.Tables["Product"]);
        var connector = Assert.Single(view.Diagram.ConnectorMap.Values);
        Assert.Same(sales, connector.BeginItem);
        Assert.Same(product, connector.EndItem);
        // the sides face each other: Product is placed right of Sales
        Assert.Equal(1f, sales.ConnectionPoints[connector.BeginItemPointIndex].X);
        Assert.Equal(0f, product.ConnectionPoints[connector.EndItemPointIndex].X);
        // Adding tables counts as a change, so the document reports unsaved content.
        Assert.True(view.IsDirty);
        Shot(view.Diagram, "diagram");
    }

    [Fact]
    public void Dropping_a_column_on_a_column_creates_a_relationship_as_one_undo_step()
    {
        using var driver = new ModelDriver();
        using var view = OpenDiagram(driver);
        var handler = driver.ModelManager.ModelHandler;
        view.AddTables(handler.Model.Tables);
        var diagram = view.Diagram;
        var sales = diagram.GetItem(handler.Model.Tables["Sales"]);
        // Sales shows ProductKey (in a relationship) first, then Amount: the second row, below the header
        var onAmount = diagram.PointToControl(new PointFloat(sales.X + 20, sales.Y + sales.HeaderHeight + 1.5f * (sales.HeaderHeight - 4)));
        // The item point is turned into control coordinates and then into screen coordinates,
        // because DragEventArgs carries screen positions. Example: with a header height of 24, the
        // point lies 24 + 1.5 × 20 = 54 below the item's top, the middle of the second 20-high
        // row.
        var screen = diagram.PointToScreen(Point.Round(onAmount));

        diagram.DraggingColumn = handler.Model.Tables["Product"].Columns["Name"];
        // A DragOver over the target column comes first, as in a real drag, and then the drop with
        // the Link effect.
        Invoke(diagram, "OnDragOver", new DragEventArgs(null, 0, screen.X, screen.Y, DragDropEffects.Link, DragDropEffects.None));
        Invoke(diagram, "OnDragDrop", new DragEventArgs(null, 0, screen.X, screen.Y, DragDropEffects.Link, DragDropEffects.Link));

        // The dragged Product.Name becomes the relationship's from column, and the column under
        // the drop point, Sales.Amount, becomes its to column.
        var created = handler.Model.Relationships.Single(r => r.FromColumn.Name == "Name");
        Assert.Same(handler.Model.Tables["Sales"].Columns["Amount"], created.ToColumn);
        Assert.Equal(2, diagram.ConnectorMap.Count);
        Shot(view.Diagram, "diagram-relationship");

        // One undo removes both the relationship and its connector, leaving the original one of
        // each.
        handler.UndoManager.Undo();
        Assert.Single(handler.Model.Relationships);
        Assert.Single(diagram.ConnectorMap);
    }

    [Fact]
    public void Drop_on_a_table_header_after_passing_over_another_tables_column_creates_no_relationship()
    {
        using var driver = new ModelDriver();
        using var view = OpenDiagram(driver);
        var handler = driver.ModelManager.ModelHandler;
        view.AddTables(handler.Model.Tables);
        var diagram = view.Diagram;
        var sales = diagram.GetItem(handler.Model.Tables["Sales"]);
        var product = diagram.GetItem(handler.Model.Tables["Product"]);
        var onAmount = diagram.PointToScreen(Point.Round(diagram.PointToControl(new PointFloat(sales.X + 20, sales.Y + sales.HeaderHeight + 1.5f * (sales.HeaderHeight - 4)))));
        // The middle of the Product item's header, half a header height below its top.
        var onProductHeader = diagram.PointToScreen(Point.Round(diagram.PointToControl(new PointFloat(product.X + 20, product.Y + product.HeaderHeight / 2))));

        diagram.DraggingColumn = handler.Model.Tables["Product"].Columns["Name"];
        Invoke(diagram, "OnDragOver", new DragEventArgs(null, 0, onAmount.X, onAmount.Y, DragDropEffects.Link, DragDropEffects.None));
        // The drag passes over Sales.Amount first and then over the Product header. A drop on the
        // header must create nothing, so the earlier hover over a column has no effect on the
        // drop.
        Invoke(diagram, "OnDragOver", new DragEventArgs(null, 0, onProductHeader.X, onProductHeader.Y, DragDropEffects.Link, DragDropEffects.None));
        Invoke(diagram, "OnDragDrop", new DragEventArgs(null, 0, onProductHeader.X, onProductHeader.Y, DragDropEffects.Link, DragDropEffects.Link));

        Assert.Single(handler.Model.Relationships);
    }

    [Fact]
    public void Saved_diagram_reopens_with_its_tables_and_tells_of_a_table_the_model_lost()
    {
        using var driver = new ModelDriver();
        var file = Path.Combine(driver.Folder, "Sales.te3diag");
        using (var view = OpenDiagram(driver))
        {
            var model = driver.ModelManager.ModelHandler.Model;
            view.AddTables(model.Tables);
            // Product is moved to a known position so that the reopened diagram can be compared
            // against it.
            view.Diagram.GetItem(model.Tables["Product"]).Position = new PointFloat(400, 250);
            File.WriteAllText(file, view.Content);
        }

        // Setting Content on a new view rebuilds the diagram from the saved text, with the Product
        // item at the stored position and the connector restored.
        using (var reopened = new DiagramView { Content = File.ReadAllText(file) })
        {
            var product = reopened.Diagram.GetItem(driver.ModelManager.ModelHandler.Model.Tables["Product"]);
            Assert.Equal(new PointFloat(400, 250), product.Position);
            Assert.Single(reopened.Diagram.ConnectorMap);
        }

        // Renaming Product in the saved text leaves a table the model does not have. On reopening,
        // only Sales is shown and a dialog tells that tables were removed.
        File.WriteAllText(file, File.ReadAllText(file).Replace("\"Product\"", "\"Products\""));
        using (var reopened = new DiagramView { Content = File.ReadAllText(file) })
        {
            Assert.Single(reopened.Diagram.TableItems);
            Assert.Contains(Strings.TablesRemovedFromDiagramMessageTitle, driver.Dialog.Shown);
        }
    }

    [Fact]
    public void Pivot_grid_opens_on_the_model_fields_and_reports_that_its_data_needs_the_engine()
    {
        using var driver = new ModelDriver();
        var server = Path.Combine(driver.Folder, "server");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "Sales.bim"), ModelDriver.SalesBim);
        // The scripted dialog supplies the server folder and database name that OpenFromDB asks
        // for.
        driver.Dialog.Server = server;
        driver.Dialog.Database = "Sales";
        driver.ModelManager.OpenFromDB();

        using var view = new PivotGridView { Size = new Size(900, 400) };

        // Pivot fields use bracketed names for measures and hierarchy levels, as in
        // "[Measures].[Total]".
        var fields = view.Pivot.Fields.Select(f => f.FieldName).ToList();
        Assert.Contains("[Measures].[Total]", fields);
        Assert.Contains("[Product].[Name].[Name]", fields);
        view.ShowField("[Product].[Name].[Name]", PivotArea.RowArea);
        view.ShowField("[Measures].[Total]", PivotArea.DataArea);
        view.RefreshData();
        // After the refresh, the OLAP data source's LastError must hold the failure to read data.
        var error = ((PivotOLAPDataSourceBase)view.Pivot.Data.OLAPDataSource).LastError;
        Assert.NotNull(error);
        Shot(view.Pivot, "pivot");
    }
}
