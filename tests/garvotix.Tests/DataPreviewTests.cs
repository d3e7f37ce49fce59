/*
 * Opens a table's data preview with the main window's TablePreview command after selecting the
 * table in the explorer's view model, then inspects the preview's grid and messages. On the query
 * window's model, the grid gets the table's columns but no rows, together with one server error.
 * Going to a column in the explorer tree must focus that column in the grid. On a model opened
 * from a .bim file with no server, the command shows an error dialog and opens no preview.
 */
using System.IO;
using System.Linq;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The data preview of a table, opened from the table's context menu in the program's main window on the
/// Sales model from a server folder; the query engine is not rebuilt, so its rows fail as with no engine.
/// </summary>
[Collection(ProgramServices.Name)]
public class DataPreviewTests
{
    [Fact]
    public void A_tables_preview_shows_its_columns_follows_the_explorer_and_reports_that_its_rows_need_the_engine()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var explorer = Program.DI<TabularExplorerViewModel>();
        var sales = Program.DI<IModelManagerService>().ModelHandler.Model.Tables["Sales"];
        // The explorer selection decides which table the preview command acts on.
        explorer.SetSelection(new[] { sales });

        Assert.True(window.Click("TablePreview"));
        var preview = Assert.IsType<DataPreviewDxView>(window.Views.CurrentDocument);
        var grid = (GridView)preview.Controls.OfType<GridControl>().Single().MainView;
        Assert.Equal(new[] { "Amount", "ProductKey" }, grid.Columns.Select(c => c.Caption));
        Assert.Equal(0, grid.RowCount);
        // Exactly one message comes from the server side, and it has the Error type.
        var error = Assert.Single(preview.Messages, m => m.Origin == MessageOrigin.ServerMessage);
        Assert.Equal(Dax.Analyzer.Ast.MessageType.Error, error.Type);

        // Takes the explorer tree from the tool view manager. Going to ProductKey there must move
        // the grid's focus to the column with that name.
        var tree = (TabularExplorerView)Program.DI<WelriTia.UI.Utils.IToolViewManager>()[WelriTia.UI.Utils.ToolViewType.TabularExplorer].View;
        tree.GoTo(sales.Columns["ProductKey"], null);
        Assert.Same(grid.Columns["ProductKey"], grid.FocusedColumn);
    }

    [Fact]
    public void A_table_of_a_model_not_connected_to_a_server_is_not_previewed()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var bim = Path.Combine(window.Folder, "Sales.bim");
        File.WriteAllText(bim, ModelDriver.SalesBim);
        var models = Program.DI<IModelManagerService>();
        models.OpenFromFile(bim, true);
        Program.DI<TabularExplorerViewModel>().SetSelection(new[] { models.ModelHandler.Model.Tables["Product"] });

        Assert.True(window.Click("TablePreview"));
        // Only the end of the dialog text is matched, after ": ", because a title precedes the
        // message.
        Assert.Contains(window.Dialog.Shown, s => s.EndsWith(": " + Strings.CanOnlyPreviewTableDataWhenConnectedError));
        Assert.Empty(window.Views.Documents.OfType<DataPreviewDxView>());
    }
}
