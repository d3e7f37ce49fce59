/*
 * Opens the Sales model and a DAX query file in the main window, then drives the find and replace
 * dialog through its buttons. It checks the editor's selection and text, the search results view,
 * and the messages recorded by the window's dialog service. InQuery prepares each case and closes
 * the dialog after the job, even when an assertion inside the job throws. Click checks that a
 * button is enabled, presses it, and pumps the window's messages so the dialog's work has been
 * applied before the asserts read the editor.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using Xunit;
using Window = garvotix.Tests.CommandsTests.Window;

namespace garvotix.Tests;

/// <summary>
/// Edit > Find and Edit > Replace in the main window: the find and replace dialog on the current query's
/// editor and on the Sales model opened from a file.
/// </summary>
[Collection(ProgramServices.Name)]
public class FindReplaceTests
{
    /// <summary>The Sales model open in the window, a query file holding <paramref name="dax"/> with the caret at its start, and the dialog opened by <paramref name="command"/>.</summary>
    private static void InQuery(string dax, string command, Action<Window, FindReplaceDialog, ScintillaNET.Scintilla> job)
    {
        // Each case runs in a folder supplied by CommandsTests.InFolder, which holds the model
        // file and the query file.
        CommandsTests.InFolder(folder =>
        {
            using var window = new Window(folder);
            var bim = Path.Combine(folder, "Sales.bim");
            File.WriteAllText(bim, ModelDriver.SalesBim);
            window.Models.OpenFromFile(bim, true);
            window.Dialog.Path = Path.Combine(folder, "Query.dax");
            File.WriteAllText(window.Dialog.Path, dax);
            // FileOpenOtherFile reads its path from the window's dialog, which was just pointed at
            // the query file.
            Assert.True(window.Click("FileOpenOtherFile"));
            var editor = Assert.IsType<DaxQueryView>(window.Views.CurrentDocument).DaxEditor.daxscilla;
            // Putting the caret at offset 0 makes each search start at the beginning of the query,
            // so the offsets asserted below count from there.
            editor.SetSelection(0, 0);
            Assert.True(window.Click(command));
            // Single fails if the command opened no dialog or more than one.
            var dialog = Application.OpenForms.OfType<FindReplaceDialog>().Single();
            try { job(window, dialog, editor); }
            finally { dialog.Close(); }
        });
    }

    /// <summary>
    /// Asserting Enabled first makes a disabled button fail with its caption in the message,
    /// instead of the click being passed to a disabled button.
    /// </summary>
    private static void Click(Control button)
    {
        Assert.True(button.Enabled, button.Text + " is enabled");
        ((Button)button).PerformClick();
        // Processes pending window messages so the effects of the click are visible to the
        // caller's asserts.
        Window.Pump();
    }

    [Fact]
    public void Edit_Find_selects_the_next_and_the_previous_match_in_the_query()
    {
        // In "EVALUATE Sales -- sales" the search first ignores case, so "Sales" spans 9 to 14 and
        // "sales" spans 18 to 23. With Match case on and the selection at 9..14, Find Next goes to
        // 18..23, the only lowercase match.
        InQuery("EVALUATE Sales -- sales", "EditFind", (window, dialog, editor) =>
        {
            Assert.Same(dialog.pgFind, dialog.tabs.SelectedTabPage);
            dialog.txtFind.Text = "sales";
            Click(dialog.btnFindNext);
            Assert.Equal((9, 14), (editor.SelectionStart, editor.SelectionEnd));
            Click(dialog.btnFindNext);
            Assert.Equal((18, 23), (editor.SelectionStart, editor.SelectionEnd));
            Click(dialog.btnFindPrevious);
            Assert.Equal((9, 14), (editor.SelectionStart, editor.SelectionEnd));

            dialog.chkFindMatchCase.Checked = true;
            Click(dialog.btnFindNext);
            Assert.Equal((18, 23), (editor.SelectionStart, editor.SelectionEnd));
        });
    }

    [Fact]
    public void Edit_Replace_replaces_the_next_match_then_all_of_them()
    {
        InQuery("EVALUATE Sales -- Sales[Amount]", "EditReplace", (window, dialog, editor) =>
        {
            Assert.Same(dialog.pgReplace, dialog.tabs.SelectedTabPage);
            dialog.txtReplaceFind.Text = "Sales";
            dialog.txtReplace.Text = "Product";
            // the first press selects the match, the next replaces it and selects the one after
            Click(dialog.btnReplaceNext);
            Assert.Equal("EVALUATE Sales -- Sales[Amount]", editor.Text);
            Click(dialog.btnReplaceNext);
            // The second press replaced the "Sales" at offset 9 and selected the next match, the
            // one inside the comment.
            Assert.Equal("EVALUATE Product -- Sales[Amount]", editor.Text);
            Assert.Equal("Sales", editor.SelectedText);

            dialog.txtReplaceFind.Text = "Amount";
            dialog.txtReplace.Text = "Qty";
            // Replace All changes every "Amount" in one press, and the completion text reaches the
            // window's dialog service.
            Click(dialog.btnReplaceAll);
            Assert.Equal("EVALUATE Product -- Sales[Qty]", editor.Text);
            Assert.Contains(Strings.ReplaceAllComplete, window.Dialog.Shown);
        });
    }

    [Fact]
    public void Find_all_in_the_entire_model_lists_the_hits_and_a_double_click_goes_to_the_object()
    {
        InQuery("EVALUATE Sales", "EditFind", (window, dialog, editor) =>
        {
            dialog.txtFind.Text = "Amount";
            // Searches the model's objects rather than the query. The only hit is the Total
            // measure, whose expression contains Amount.
            Click(dialog.btnFindAllEntireModel);
            var results = Window.All(window.Main).OfType<SearchResultsView>().Single();
            var grid = Window.All(results).OfType<DataGridView>().Single();
            var hit = Assert.Single(grid.Rows.Cast<DataGridViewRow>().Select(r => r.DataBoundItem).Cast<SearchResult>());
            Assert.Equal(("Total", "SUM(Sales[Amount])"), (hit.ObjectName, hit.Text));

            // The double-click is raised through Control's protected OnDoubleClick by reflection.
            // Its mouse arguments point two pixels inside the first visible cell of row 0.
            var cell = grid.GetCellDisplayRectangle(grid.Columns.Cast<DataGridViewColumn>().First(c => c.Visible).Index, 0, false);
            typeof(Control).GetMethod("OnDoubleClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, [new MouseEventArgs(MouseButtons.Left, 2, cell.X + 2, cell.Y + 2, 0)]);
            Window.Pump();
            // the expression editor shows the measure's expression with the hit selected
            var quickEditor = Window.All(window.Main).OfType<QuickEditorView>().Single();
            Assert.Equal(("SUM(Sales[Amount])", "Amount"), (quickEditor.Editor.Text, quickEditor.Editor.Scintilla.SelectedText));
        });
    }

    [Fact]
    public void Find_all_in_the_query_lists_its_matches()
    {
        InQuery("EVALUATE Sales\n-- Sales", "EditFind", (window, dialog, editor) =>
        {
            dialog.txtFind.Text = "Sales";
            Click(dialog.btnFindAll);
            var grid = Window.All(Window.All(window.Main).OfType<SearchResultsView>().Single()).OfType<DataGridView>().Single();
            Assert.Equal(["(1,10)", "(2,4)"], grid.Rows.Cast<DataGridViewRow>().Select(r => ((SearchResult)r.DataBoundItem).Location));
        });
    }

    [Fact]
    public void An_empty_text_or_a_bad_pattern_is_refused()
    {
        InQuery("EVALUATE Sales", "EditFind", (window, dialog, editor) =>
        {
            // With the find text empty, both find buttons start disabled.
            Assert.False(dialog.btnFindNext.Enabled);
            Assert.False(dialog.btnFindAllEntireModel.Enabled);
            // With regex on, "Sales(" has an unclosed group. The search then fails with a Search
            // failed message, and the selection stays at the caret (0,0).
            dialog.txtFind.Text = "Sales(";
            dialog.chkFindAllowRegex.Checked = true;
            Click(dialog.btnFindNext);
            Assert.Single(window.Dialog.Shown, s => s.StartsWith(Strings.SearchFailed + ":"));
            Assert.Equal((0, 0), (editor.SelectionStart, editor.SelectionEnd));
        });
    }

    [Fact]
    public void The_dialog_shows_at_the_preferred_opacity_while_inactive()
    {
        InQuery("EVALUATE Sales", "EditFind", (window, dialog, editor) =>
        {
            // The preference is a percentage: 60 gives Opacity 0.6 while the dialog is inactive
            // and 1 once it is activated again.
            WelriTia.UI.Services.UiPreferences.Current.EditorPreferences.FindReplaceDialogOpacity = 60;
            // Xvfb has no window manager to move the activation between windows: the form's own events stand for it
            void Raise(string name) => typeof(Form).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(dialog, [EventArgs.Empty]);
            Raise("OnDeactivate");
            // Compared to two decimal places.
            Assert.Equal(0.6, dialog.Opacity, 2);
            Raise("OnActivated");
            Assert.Equal(1, dialog.Opacity, 2);
        });
    }
}
