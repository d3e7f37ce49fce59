/*
 * Drives the main window's DAX query document through real UI commands. QueryWindow builds the
 * module's services, swaps in its Dialog object for the prompt, message and preference services,
 * and stores the provider in Program's private static field. It then shows Main and opens a Sales
 * model written to a temporary server folder. Tests click bar items by name and pump messages so
 * that posted work runs. They read results from private fields by reflection and start debug
 * sessions from result cells. Because Program's provider is static, the collection attribute keeps
 * these tests from running beside each other.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTreeList;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Services.Debugging;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The DAX query document in the program's main window (its services as the composition root joins them,
/// the user's answers given by the test), on the Sales model opened from a server folder; the query engine
/// is not rebuilt, so a run fails as with no engine.
/// </summary>
[Collection(ProgramServices.Name)]
public class DaxQueryTests
{
    /// <summary>
    /// Internal, so editor tests in this assembly reuse the same window setup. Dispose undoes
    /// everything the constructor set up.
    /// </summary>
    internal sealed class QueryWindow : IDisposable
    {
        /// <summary>
        /// One object answers the prompts. It carries Server, Database and the Current preferences,
        /// and collects the texts it was asked to show in Shown.
        /// </summary>
        public readonly ModelDriver.Dialogs Dialog = new();
        /// <summary>
        /// A GUID formatted with N (32 hex digits, no dashes) gives each window its own folder, so
        /// leftover folders from other runs cannot collide.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvotix-query-" + Guid.NewGuid().ToString("N"));
        public readonly Main Main;
        private readonly ServiceProvider services;

        public QueryWindow()
        {
            // Telemetry off: its scrubber has no word list until a model's names are handed to it, which nothing does yet.
            Dialog.Current.CollectTelemetry = false;
            var collection = new ServiceCollection();
            WelriTiaModule.ConfigureServices(collection);
            // Registered after ConfigureServices: with Microsoft's container, resolving a single
            // service returns the last registration, so these replace the module's own dialogs and
            // preferences.
            collection.AddSingleton<IMessageDialogService>(Dialog);
            collection.AddSingleton<ISimpleMessageDialogService>(Dialog);
            collection.AddSingleton<IConnectionPromptService>(Dialog);
            collection.AddSingleton<IPreferencesProvider>(Dialog);
            services = collection.BuildServiceProvider();
            // Writing the private static field makes Program.DI resolve from this container.
            // Dispose sets it back to null.
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, services);
            // Main is created only after the provider is stored, so anything it resolves through
            // Program.DI comes from this container.
            Main = new Main { Size = new System.Drawing.Size(1200, 800) };
            Main.Show();
            var server = Path.Combine(Folder, "server");
            Directory.CreateDirectory(server);
            File.WriteAllText(Path.Combine(server, "Sales.bim"), ModelDriver.SalesBim);
            (Dialog.Server, Dialog.Database) = (server, "Sales");
            // Dialog, registered as the connection prompt, carries the folder and database name
            // set just above.
            Program.DI<IModelManagerService>().OpenFromDB();
        }

        public IViewService Views => Program.DI<IViewService>();

        /// <summary>
        /// Single throws when no bar item, or more than one, has this name.
        /// </summary>
        public BarItem Item(string name) => Main.BarManager.Items.Cast<BarItem>().Single(i => i.Name == name);

        public bool Click(string name)
        {
            // Invalidating first brings Enabled up to date with the current document and selection
            // before it is read.
            Program.DI<WelriTia.UI.Utils.IUILinker>().Invalidate();
            var item = Item(name);
            // A disabled command is not clicked, and false lets tests assert that a command is
            // unavailable.
            if (!item.Enabled) return false;
            item.PerformClick();
            Pump();
            return true;
        }

        /// <summary>Lets the window run what was posted to it (a command runs after its click returns).</summary>
        public static void Pump()
        {
            // Twenty rounds of DoEvents, each followed by a 5 ms sleep, give posted work at least
            // 100 ms to run.
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        public DaxQueryView NewQuery(string dax)
        {
            Assert.True(Click("FileNewDaxQuery"));
            // If no document opened, the exception lists the dialog texts shown and the document
            // count to explain why.
            var query = Assert.IsType<DaxQueryView>(Views.CurrentDocument ?? throw new Exception(string.Join("; ", Dialog.Shown) + " documents: " + Views.Documents.Count()));
            query.DaxEditor.Text = dax;
            // Focus puts the editor's own commands on this query's text.
            query.DaxEditor.daxscilla.Focus();
            Pump();
            return query;
        }

        public void Dispose()
        {
            // The window is closed before the static provider is cleared and the container
            // disposed. A folder still in use is left behind rather than failing the test.
            Main.Dispose();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            services.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    [Fact]
    public void New_query_on_the_open_model_autocompletes_its_columns_and_measures()
    {
        using var window = new QueryWindow();
        // Each call opens a new query and places the caret at the end of the text by making
        // selection start and end equal.
        List<string> Offered(string text)
        {
            var editor = window.NewQuery(text).DaxEditor.daxscilla;
            editor.SetSelection(text.Length, text.Length);
            Assert.True(window.Click("EditShowAutoComplete"));
            // The list is worked out in the background and shown when it is ready.
            for (var i = 0; i < 50 && !editor.AutoCompleteManager.Popup.Visible; i++) QueryWindow.Pump();
            // The wait above is at most 50 pumps, about 50 × 20 × 5 ms = 5 s of sleeping. This
            // assertion fails if the popup never appeared.
            Assert.True(editor.AutoCompleteManager.Popup.Visible);
            IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
            // The list view is found by searching the popup's whole control tree, and exactly one
            // must be present.
            return All((Control)editor.AutoCompleteManager.Popup).OfType<SydeLor.PopupControl.AutoCompleteListView>().Single().AcItems.Select(i => i.DisplayText).ToList();
        }

        var offered = Offered("EVALUATE ROW(\"x\", SUMX(Sales, ");
        // In SUMX's row context over Sales: the table's columns and the model's measures.
        Assert.Contains("Sales[Amount]", offered);
        Assert.Contains("[Total]", offered);
        Assert.Contains("[Products]", offered);
    }

    [Fact]
    public void Format_and_comment_change_the_query_text()
    {
        using var window = new QueryWindow();
        var query = window.NewQuery("evaluate row(\"Total\",sum(Sales[Amount]))");

        Assert.True(window.Click("daxFormat"));
        // Formatting upper-cases the keywords, so the text now begins with EVALUATE instead of
        // evaluate.
        Assert.StartsWith("EVALUATE", query.Content);
        Assert.Contains("SUM", query.Content);

        // With the caret at 0, comment and uncomment act on the first line, and a round trip
        // returns the formatted text.
        query.DaxEditor.daxscilla.SetSelection(0, 0);
        Assert.True(window.Click("EditCommentCode"));
        Assert.StartsWith("//", query.Content);
        Assert.True(window.Click("EditUncommentCode"));
        Assert.StartsWith("EVALUATE", query.Content);
    }

    [Fact]
    public void Run_reaches_the_server_session_and_shows_the_engines_error_in_the_documents_messages()
    {
        using var window = new QueryWindow();
        var query = window.NewQuery("EVALUATE Sales");

        Assert.True(window.Click("DaxQueryExecute"));
        // Waits up to 30 seconds of pumping while the query reports Running. A query still running
        // after that fails the Failed check.
        var deadline = DateTime.Now.AddSeconds(30);
        while (query.State == DaxQueryView.QueryState.Running && DateTime.Now < deadline) Application.DoEvents();

        Assert.Equal(DaxQueryView.QueryState.Failed, query.State);
        // Exactly one message may come from the server, and it must be an error.
        var error = Assert.Single(query.Messages, m => m.Origin == MessageOrigin.ServerMessage);
        Assert.Equal(Dax.Analyzer.Ast.MessageType.Error, error.Type);
        // Formatting the prefix with an empty argument leaves only its fixed text, which the error
        // must start with.
        Assert.StartsWith(string.Format(Strings.ASEngineErrorPrefix, ""), error.Text);
        // After a failed run there is no data to export.
        Assert.False(window.Item("DaxQueryExportData").Enabled);
    }

    [Fact]
    public void A_result_cell_is_debugged_in_the_call_tree_until_the_session_stops()
    {
        using var window = new QueryWindow();
        var dax = "EVALUATE SUMMARIZECOLUMNS(Product[Name], \"Total\", [Total])";
        var query = window.NewQuery(dax);
        // The engine's result stands in a grid the test fills: one row, as the server would send it.
        var result = new DataTable();
        result.Columns.Add("Product[Name]");
        result.Columns.Add("[Total]", typeof(decimal));
        result.Rows.Add("Bike", 10m);
        var grid = new GridControl { Parent = window.Main };
        var view = new GridView { GridControl = grid };
        grid.MainView = view;
        grid.DataSource = result;
        view.PopulateColumns(result);
        // The hit describes a click on the cell at row 0 in the [Total] column of the grid built
        // above.
        var hit = new DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo { View = view, RowHandle = 0, Column = view.Columns["[Total]"], HitTest = DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.RowCell };
        // The query is analysed against the editor's model, and the translator receives the
        // resulting semantic tree.
        var analysis = Dax.Analyzer.Ast.AstHelper.BuildQuery(query.DaxEditor.Model, dax);

        // The debugger's entry point type is internal to the debugger, so the calls go by name.
        var translator = new QueryDebugFilterTranslator(dax, (Dax.Analyzer.Ast.QueryNode)analysis.SemanticTree, 0);
        // Invoke copies any by-reference argument back into this array, which is why its second
        // slot is checked after the call.
        var arguments = new object[] { new GridCellContext(hit), null };
        var entry = typeof(QueryDebugFilterTranslator).GetMethod("GetDebugEntryPointFromQueryCell").Invoke(translator, arguments);
        Assert.Null(arguments[1]);
        var debug = Program.DI<IDebugService>();
        // Start is chosen by its two-parameter overload and receives the entry point and the query
        // document.
        typeof(IDebugService).GetMethods().Single(m => m.Name == "Start" && m.GetParameters().Length == 2).Invoke(debug, new[] { entry, query });
        Application.DoEvents();

        var callTree = (Control)Program.DI<WelriTia.UI.Utils.IToolViewManager>()[WelriTia.UI.Utils.ToolViewType.DebugCallTree].View;
        // The call tree control keeps its TreeList in the private treeCalls field.
        var tree = (TreeList)callTree.GetType().GetField("treeCalls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(callTree);
        Assert.True(tree.Nodes.Count > 0);
        Assert.True(tree.Enabled);
        // Stopping the session clears the tree's data source and marks the debugger inactive.
        debug.Stop();
        Assert.Null(tree.DataSource);
        Assert.False(debug.Active);
    }
    [Fact]
    public void The_call_tree_scrolls_with_the_wheel_when_ctrl_is_up()
    {
        using var tree = new WelriTia.UI.DxExtensions.TreeListZoomable { Width = 200, Height = 80 };
        tree.Columns.Add().Visible = true;
        for (var i = 0; i < 30; i++) tree.AppendNode(new object[] { "call " + i }, null);
        // A delta of -120 is one wheel notch down, and MouseButtons.None means no Ctrl is held.
        // The tree must scroll past its first node while the zoom stays at 0.
        typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(tree, new object[] { new HandledMouseEventArgs(MouseButtons.None, 0, 10, 40, -120) });
        Assert.True(tree.TopVisibleNodeIndex > 0);
        Assert.Equal(0, tree.ZoomFactor);
    }
    [Fact]
    public void Stepping_moves_the_debugged_call_and_the_call_tree_and_query_text_follow()
    {
        using var window = new QueryWindow();
        // Big and the inline Twice compute the same SUMX, so the cells differ only in whether a
        // measure stands behind them.
        var query = window.NewQuery("DEFINE MEASURE Sales[Big] = SUMX(Sales, Sales[Amount] * 2)\nEVALUATE SUMMARIZECOLUMNS(Product[Name], \"Big\", [Big], \"Twice\", SUMX(Sales, Sales[Amount] * 2))");
        Assert.True(window.Click("DaxQueryExecute"));
        for (var deadline = DateTime.Now.AddSeconds(30); query.State == DaxQueryView.QueryState.Running && DateTime.Now < deadline;) Application.DoEvents();
        // The engine's rows stand in the query's own grid, as after a successful run.
        var result = new DataTable();
        result.Columns.Add("Product[Name]");
        result.Columns.Add("[Big]", typeof(decimal));
        result.Columns.Add("[Twice]", typeof(decimal));
        result.Rows.Add("Bike", 20m, 20m);
        // The rows go into the first of the view's private grid views. The success flag is set by
        // reflection because the run itself failed.
        var view = ((List<GridView>)typeof(DaxQueryView).GetField("_views", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(query))[0];
        view.AssignColumns(result);
        typeof(DaxQueryView).GetField("_lastExecutedSuccess", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(query, true);
        void DebugCell(string column)
        {
            // A right click on the cell opens the grid's menu; its debug item starts the session.
            var grid = (DataGridView)typeof(GridView).GetField("Dgv", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);
            // The display rectangle of row 0 in the column whose header matches. The click lands 2
            // pixels inside its corner.
            var cell = grid.GetCellDisplayRectangle(grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == column).Index, 0, false);
            DevExpress.Utils.Menu.DXMenuItem item = null;
            // ??= keeps the first matching menu item, and the click below fails if the menu never
            // showed a debug entry.
            view.PopupMenuShowing += (_, e) => item ??= e.Menu.Items.Single(i => i.Caption == Strings.DebugCell);
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(grid, new object[] { new MouseEventArgs(MouseButtons.Right, 1, cell.X + 2, cell.Y + 2, 0) });
            item.GenerateClickEvent();
            QueryWindow.Pump();
        }
        var debug = Program.DI<IDebugService>();

        // A column computed inline has no measure to debug.
        DebugCell("[Twice]");
        // Debugging an inline column shows the unable-to-debug text and starts no session.
        Assert.Contains(Strings.UnableToDebug, window.Dialog.Shown);
        Assert.False(debug.Active);

        DebugCell("[Big]");
        var callTree = (Control)Program.DI<WelriTia.UI.Utils.IToolViewManager>()[WelriTia.UI.Utils.ToolViewType.DebugCallTree].View;
        var tree = (TreeList)callTree.GetType().GetField("treeCalls", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(callTree);
        string Current() => query.DaxEditor.daxscilla.SelectedText;
        // Stepping in from the measure selects its SUMX in the query text, one level down in the
        // call tree.
        Assert.True(window.Click("DebugStepIn"));
        Assert.Equal("SUMX(Sales, Sales[Amount] * 2)", Current());
        Assert.Equal(1, tree.FocusedNode.Level);
        Assert.True(window.Click("DebugStepIn"));
        // Stepping in again and then over reaches the iterator's inner expression at level 2.
        // Stepping out returns to the SUMX.
        Assert.True(window.Click("DebugStepOver"));
        // The iterator's expression, drawn with its tag in the call tree.
        Assert.Equal("Sales[Amount] * 2", Current());
        Assert.Equal(2, tree.FocusedNode.Level);
        Assert.True(window.Click("DebugStepOut"));
        Assert.Equal("SUMX(Sales, Sales[Amount] * 2)", Current());
        Assert.True(window.Click("DebugStop"));
        Assert.False(debug.Active);
        // After the session stops, the step commands are disabled.
        Assert.False(window.Item("DebugStepIn").Enabled);
    }
}
