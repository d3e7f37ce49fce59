/*
 * Drives the perspective and translation editors of the running main window against the Sales
 * model written to the window's folder, then checks what the saved .bim keeps. OpenSales and
 * Reopen are the two ends of that round trip: the first writes and opens the file, and the second
 * saves through the model manager, closes, and reads the same path back. Reopen returns the fresh
 * Model, so the last assertions read only what came from disk. All edits go through the DevExpress
 * tree lists of the editors that the tool view manager holds, not through model properties.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The perspective and translation editors in the program's main window: New perspective and New culture
/// from their commands, objects included and captions translated through the editors, kept by the saved .bim.
/// </summary>
[Collection(ProgramServices.Name)]
public class TranslationsTests
{
    /// <summary>
    /// Single throws when no open tool view, or more than one, is of type T, so a test fails here
    /// rather than editing the wrong view.
    /// </summary>
    private static T Editor<T>() where T : class => Program.DI<IToolViewManager>().ToolViews.Select(v => v.View).OfType<T>().Single();

    private static string OpenSales(DaxQueryTests.QueryWindow window)
    {
        var path = Path.Combine(window.Folder, "Sales.bim");
        File.WriteAllText(path, ModelDriver.SalesBim);
        Program.DI<IModelManagerService>().OpenFromFile(path, true);
        return path;
    }

    private static WelriTia.TOMWrapper.Model Reopen(string path)
    {
        var manager = Program.DI<IModelManagerService>();
        // Save has to succeed before the close: otherwise the reopened file would still hold the
        // model as OpenSales wrote it, and the checks after it would not see the edits.
        Assert.True(manager.Save());
        manager.CloseModel();
        manager.OpenFromFile(path, true);
        return manager.ModelHandler.Model;
    }

    [Fact]
    public void New_perspective_gets_a_column_in_the_perspective_editor_and_its_members_are_saved()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var path = OpenSales(window);
        Assert.True(window.Click("perspectiveEditorNew"));
        // Single also proves that the command added exactly one perspective, and that
        // perspective's name keys the editor's column.
        var perspective = Assert.Single(Program.DI<IModelManagerService>().ModelHandler.Model.Perspectives);
        var tree = Editor<PerspectiveEditorView>().Data.TreeList;
        var column = tree.Columns[perspective.Name];
        // Checking the Product table's row includes the whole table; after the reopen, its column
        // Name is in the perspective while the Sales measure Total, which was never checked, is
        // not.
        tree.SetCellValue(tree.FindNode(n => tree.GetDataRecordByNode(n) is WelriTia.TOMWrapper.Table { Name: "Product" }), column, true);

        var model = Reopen(path);
        Assert.True(model.Tables["Product"].Columns["Name"].InPerspective[perspective.Name]);
        Assert.False(model.Tables["Sales"].Measures["Total"].InPerspective[perspective.Name]);
    }

    [Fact]
    public void New_culture_translated_in_the_translation_editor_is_saved_and_a_wrong_culture_name_is_refused()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var path = OpenSales(window);
        // the user types the culture's name in the dialog and presses OK (a timer: the dialog's loop raises no Idle here)
        bool NewCulture(string name)
        {
            // Click blocks in the dialog's modal loop, so this timer polls every 50 ms until the
            // culture dialog is open. It stops before answering so the answer is given only once.
            using var user = new Timer { Interval = 50 };
            user.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == Strings.ChooseCultureCaption);
                if (form == null) return;
                user.Stop();
                form.Controls.OfType<ComboBoxEdit>().Single().Text = name;
                // Setting DialogResult closes the modal form, which lets Click return.
                form.DialogResult = DialogResult.OK;
            };
            user.Start();
            return window.Click("metadataTranslationEditorNew");
        }

        Assert.True(NewCulture("da-DK"));
        var model = Program.DI<IModelManagerService>().ModelHandler.Model;
        Assert.Equal("da-DK", Assert.Single(model.Cultures).Name);
        var tree = Editor<MetadataTranslationEditorView>().Data.TreeList;
        var danish = tree.Columns["da-DK.Caption"];
        var sales = model.Tables["Sales"];
        DevExpress.XtraTreeList.Nodes.TreeListNode Node(object obj)
        {
            // The Sales node is expanded first so that FindNode can reach the measure rows beneath
            // it.
            tree.FindNode(n => tree.GetDataRecordByNode(n) == sales).Expanded = true;
            return tree.FindNode(n => tree.GetDataRecordByNode(n) == obj);
        }
        tree.SetCellValue(Node(sales), danish, "Salg");
        tree.SetCellValue(Node(sales.Measures["Total"]), danish, "I alt");
        Assert.Equal("Salg", Node(sales).GetValue(danish));
        // A translation is one undo step, like any property edit.
        var undo = Program.DI<IModelManagerService>().ModelHandler.UndoManager;
        undo.Undo();
        Assert.Null(sales.Measures["Total"].TranslatedNames["da-DK"]);
        undo.Redo();
        Assert.Equal("I alt", sales.Measures["Total"].TranslatedNames["da-DK"]);

        // With Shown cleared, the count below covers only these two attempts: a name already
        // present and an unknown culture each show a message under the dialog's caption, and
        // neither adds a culture.
        window.Dialog.Shown.Clear();
        NewCulture("da-DK");
        NewCulture("xx-Nowhere");
        Assert.Equal(2, window.Dialog.Shown.Count(s => s.StartsWith(Strings.ChooseCultureCaption)));
        Assert.Single(model.Cultures);

        // After the round trip, both captions come from the file, and Product, which was never
        // translated, has no Danish name.
        model = Reopen(path);
        Assert.Equal("Salg", model.Tables["Sales"].TranslatedNames["da-DK"]);
        Assert.Equal("I alt", model.Tables["Sales"].Measures["Total"].TranslatedNames["da-DK"]);
        Assert.Null(model.Tables["Product"].TranslatedNames["da-DK"]);
    }
}
