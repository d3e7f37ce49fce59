/*
 * Tests the model manager against files and a folder used as a server. Each test gets its own
 * ModelDriver, so services and temp files are disposed at the end. The tests cover an edit round
 * trip with undo and redo through a TMDL folder save, saving a database back to its source, the
 * unsaved-changes prompt on close, a failed open that keeps the current model, and a BPA rule read
 * from a model annotation.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelriTia.TOMWrapper;
using Xunit;

namespace garvotix.Tests;

/// <summary>Open, edit and save a model through the program's model manager.</summary>
[Collection(ProgramServices.Name)]
public class ModelManagerTests
{
    [Fact]
    public void Bim_edited_with_undo_and_redo_saved_as_tmdl_folder_reopens_with_the_changes()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        var measure = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];

        measure.Expression = "SUM(Sales[Amount]) * 2";
        measure.FormatString = "#,0.00";
        Assert.True(manager.IsDirty);
        // Undo reverts only the last change, the format string. Redo brings it back, so both edits
        // are in the save.
        manager.ModelHandler.UndoManager.Undo();
        Assert.Null(measure.FormatString);
        manager.ModelHandler.UndoManager.Redo();

        // Dialog.Path answers the folder picker used by SaveAsFolder and is reused below to reopen
        // the saved folder.
        driver.Dialog.Path = Path.Combine(driver.Folder, "SalesTmdl");
        Assert.True(manager.SaveAsFolder(useTmdl: true));
        Assert.False(manager.IsDirty);
        // After the save, the manager tracks the model as a TMDL folder on disk.
        Assert.Equal(WelriTia.Shared.Services.ModelDiskMode.TmdlFolder, manager.ModelDiskMode);
        manager.CloseModel();
        Assert.False(manager.IsModelLoaded);

        // Reopening from the folder shows that the save wrote both measure edits and kept the
        // relationship.
        manager.OpenFromFile(driver.Dialog.Path, true);
        var reopened = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];
        Assert.Equal("SUM(Sales[Amount]) * 2", reopened.Expression);
        Assert.Equal("#,0.00", reopened.FormatString);
        Assert.Single(manager.ModelHandler.Model.Relationships);
    }

    [Fact]
    public void Database_opened_from_a_server_folder_is_saved_back_to_the_server()
    {
        using var driver = new ModelDriver();
        var server = Path.Combine(driver.Folder, "server");
        Directory.CreateDirectory(server);
        File.WriteAllText(Path.Combine(server, "Sales.bim"), ModelDriver.SalesBim);
        // The fake connection prompt hands back the folder as the server and Sales as the
        // database.
        driver.Dialog.Server = server;
        driver.Dialog.Database = "Sales";
        var manager = driver.ModelManager;

        manager.OpenFromDB();
        Assert.True(manager.IsDbConnected);
        Measure.CreateNew(manager.ModelHandler.Model.Tables["Sales"], "Margin", "1");
        // Save writes to the database the model came from, so the second OpenFromDB sees the new
        // measure.
        Assert.True(manager.Save());
        manager.CloseModel();

        manager.OpenFromDB();
        Assert.Contains(manager.ModelHandler.Model.Tables["Sales"].Measures, m => m.Name == "Margin");
    }

    [Fact]
    public void Closing_with_unsaved_changes_asks_and_cancel_keeps_the_model()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression = "0";

        // With unsaved changes, CloseModel prompts. Cancel keeps the model, and the single
        // recorded title shows that exactly one prompt appeared.
        driver.Dialog.Answer = DialogResult.Cancel;
        manager.CloseModel();
        Assert.Single(driver.Dialog.Shown);
        Assert.True(manager.IsModelLoaded);

        // No closes the model without saving, so it unloads.
        driver.Dialog.Answer = DialogResult.No;
        manager.CloseModel();
        Assert.False(manager.IsModelLoaded);
    }

    [Fact]
    public void Failed_open_shows_the_error_and_keeps_the_open_model()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        var handler = manager.ModelHandler;

        // The missing file cannot open: the error is recorded once and the previous handler stays
        // in place.
        manager.OpenFromFile(Path.Combine(driver.Folder, "missing.bim"), true);

        Assert.Same(handler, manager.ModelHandler);
        Assert.Single(driver.Dialog.Shown);
    }

    [Fact]
    public void Bpa_lists_the_violation_of_a_rule_stored_in_the_model()
    {
        using var driver = new ModelDriver();
        var bpa = (WelriTia.UI.Services.IBpaService)driver.Services.GetService(typeof(WelriTia.UI.Services.IBpaService));
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        // The rule is stored as JSON in a model annotation and flags measures whose expression
        // contains "* 2"; the next line makes that true for Total.
        manager.ModelHandler.Model.SetAnnotation("BestPracticeAnalyzer",
            """[{"ID":"NO_X2","Name":"No doubled measures","Category":"Test","Severity":2,"Scope":"Measure","Expression":"Expression.Contains(\"* 2\")"}]""");
        manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression = "SUM(Sales[Amount]) * 2";

        var results = bpa.Analyze();

        Assert.Contains(results, r => r.Rule.ID == "NO_X2" && r.Object.Name == "Total");
        // Analyze also reports through the status service, whose StatusBpa setter fills Bpa.
        Assert.NotNull(driver.Dialog.Bpa);
    }
}
