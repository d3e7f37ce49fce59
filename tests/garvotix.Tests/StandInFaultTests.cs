/*
 * Runs three everyday main-window actions, each in a fresh folder from CommandsTests.InFolder with
 * a Window built on it. The actions are closing documents, typing a name that is already taken
 * into the property grid, and saving a model with a culture as a folder before reopening it. User
 * input is played as focus plus a clicked command. A WinForms timer answers a modal box, since it
 * ticks on the UI thread inside the box's own loop.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using WelriTia;
using WelriTia.UI.Controls;
using WelriTia.UI.ViewModels;
using Xunit;
using Window = garvotix.Tests.CommandsTests.Window;

namespace garvotix.Tests;

/// <summary>Everyday input from the main window that the DevExpress and TOM stand-ins must take without stopping the program.</summary>
[Collection(ProgramServices.Name)]
public class StandInFaultTests
{
    [Fact]
    public void Closing_the_rightmost_document_selects_its_neighbour_and_then_none()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new Window(folder);
            foreach (var name in new[] { "A.csx", "B.csx" })
            {
                File.WriteAllText(Path.Combine(folder, name), "Info(\"a\");");
                // Opened in order, so B is the rightmost document and current.
                window.Views.Open(Path.Combine(folder, name));
            }
            var first = window.Views.Documents.First();
            window.Main.Activate();
            // the user has typed in the document: the focus is in it
            bool CloseTyped() => Window.All(window.Views.CurrentDocument).Last(c => c.CanFocus).Focus() && window.Click("FileCloseDocument");

            Assert.True(CloseTyped());
            // Closing B leaves A, the neighbour, current.
            Assert.Same(first, window.Views.CurrentDocument);
            Assert.True(CloseTyped());
            Assert.Empty(window.Views.Documents);
        });
    }

    [Fact]
    public void A_taken_name_typed_in_the_property_grid_shows_the_message_and_keeps_the_old_name()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new Window(folder);
            File.WriteAllText(Path.Combine(folder, "Sales.bim"), ModelDriver.SalesBim);
            window.Models.OpenFromFile(Path.Combine(folder, "Sales.bim"), true);
            var measure = window.Models.ModelHandler.Model.Tables["Sales"].Measures["Total"];
            ((TabularExplorerViewModel)Program.DI<ITabularExplorerViewModel>()).SetSelection([measure]);
            var grid = Window.All(window.Main).OfType<TabularObjectPropertyGridControl>().Single();
            grid.FocusedRow = grid.GetRowByFieldName("Name");
            grid.ShowEditor();
            // Products already names another measure of this model.
            grid.ActiveEditor.Text = "Products";

            string shown = null;
            // Started before PostEditor, which blocks until the message box closes; the box is
            // taken as the first visible form other than the main window.
            using var user = new Timer { Interval = 50 };
            user.Tick += (_, _) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f != window.Main);
                if (box == null) return;
                user.Stop();
                shown = box.Text;
                box.Close();
            };
            user.Start();
            grid.PostEditor();

            // The caption is compared with the localizer's error caption.
            Assert.Equal(Localizer.GetString(StringId.CaptionError), shown);
            Assert.Equal("Total", measure.Name);
            Assert.Equal("Total", grid.GetCellValue(grid.GetRowByFieldName("Name"), 0));
            // The grid shows the old name and is no longer editing.
            Assert.False(grid.IsEditing);
        });
    }

    [Fact]
    public void A_model_with_a_culture_saved_as_a_folder_reopens_with_its_translated_captions()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new Window(folder);
            // A cultures array is spliced in before the relationships property, giving French
            // captions to the Sales table and its Total measure.
            File.WriteAllText(Path.Combine(folder, "Sales.bim"), ModelDriver.SalesBim.Replace("\"relationships\"", """
                "cultures":[{"name":"fr-FR","translations":{"model":{"name":"Model","tables":[{"name":"Sales","translatedCaption":"Ventes",
                  "measures":[{"name":"Total","translatedCaption":"Total des ventes"}]}]}}}],
                "relationships"
                """));
            window.Models.OpenFromFile(Path.Combine(folder, "Sales.bim"), true);
            // This one path answers both the save-as-folder and the open-from-folder dialogs.
            window.Dialog.Path = Path.Combine(folder, "Sales");
            Assert.True(window.Click("FileSaveAsFolder"));
            Assert.True(window.Click("FileOpenModelFromFolder"));

            Assert.Empty(window.Dialog.Shown);
            var sales = window.Models.ModelHandler.Model.Tables["Sales"];
            // The captions are read from the model reopened from the folder.
            Assert.Equal("Ventes", sales.TranslatedNames["fr-FR"]);
            Assert.Equal("Total des ventes", sales.Measures["Total"].TranslatedNames["fr-FR"]);
        });
    }
}
