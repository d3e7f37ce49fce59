/*
 * Runs the TOM Explorer's model actions by path through the action manager and reads their enabled
 * state back from the context menu, on a model held by the test driver's model manager. Start
 * connects an explorer view and its view model to that manager, registers the explorer as the
 * tabular explorer tool view, and has an action creator add the common actions to a popup menu.
 * The tests then run actions, rename or select nodes in the tree, and inspect the menu items.
 * Items flattens the menu so that entries inside sub-menus are checked along with the top-level
 * ones.
 */
using System.IO;
using System.Linq;
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI;
using WelriTia.UI.Services.Actions;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>The TOM Explorer and the model actions of its context menu, on the program's model manager.</summary>
public class ExplorerActionTests
{
    /// <summary>
    /// Gives the tool view manager the same bar manager that Start passes to the popup menu, so
    /// both use one bar manager.
    /// </summary>
    private sealed class BarProvider(BarManager barManager) : IBarManagerProvider
    {
        public BarManager BarManager => barManager;
    }

    /// <summary>
    /// Two routes come back in the tuple: actions are run through the action manager taken from the
    /// driver's services, while enablement is read from the popup menu that the creator fills.
    /// </summary>
    private static (TabularExplorerViewModel ViewModel, TabularExplorerView Explorer, IActionManager Actions, ActionCreator Creator, PopupMenu Menu) Start(ModelDriver driver)
    {
        var manager = driver.ModelManager;
        var viewModel = new TabularExplorerViewModel(manager);
        var explorer = new TabularExplorerView(viewModel, manager);
        var barManager = new BarManager();
        var menu = new PopupMenu(barManager);
        var toolViews = new ToolViewManager(new BarProvider(barManager));
        toolViews[ToolViewType.TabularExplorer].View = explorer;
        var creator = new ActionCreator(barManager, menu, driver.Dialog, manager, viewModel, null, toolViews, null);
        creator.AddCommonActions();
        return (viewModel, explorer, (IActionManager)driver.Services.GetService(typeof(IActionManager)), creator, menu);
    }

    [Fact]
    public void New_model_built_through_the_actions_renamed_and_pruned_is_saved_as_bim()
    {
        using var driver = new ModelDriver();
        var (viewModel, explorer, actions, _, _) = Start(driver);
        var manager = driver.ModelManager;
        manager.NewModel(1600, false);

        actions.Execute(@"Create\Table");
        var table = Assert.Single(manager.ModelHandler.Model.Tables);
        // Creating a table selects it, so the two Data Column actions that follow add their
        // columns to that table.
        Assert.Same(table, viewModel.Selection.Table);
        actions.Execute(@"Create\Data Column");
        actions.Execute(@"Create\Data Column");
        // The selection is set back to the table before Create\Measure runs, and the asserts below
        // check that the measure lands in table.Measures and becomes the selection.
        viewModel.SetSelection(new[] { table });
        actions.Execute(@"Create\Measure");
        var measure = Assert.Single(table.Measures);
        Assert.Same(measure, viewModel.Selection.Measure);

        // After Create\Measure the focused node is the new measure, so editing the node's first
        // column renames the measure.
        explorer.TreeList.FocusedNode.SetValue(explorer.TreeList.Columns[0], "Revenue");
        Assert.Equal("Revenue", measure.Name);
        // Goes to the first of the two columns so that Delete removes it and leaves one.
        explorer.GoTo(table.Columns.First(), null);
        actions.Execute("Delete");
        Assert.Single(table.Columns);

        // SaveAs takes its target from the dialog path. Closing and reopening the file makes the
        // asserts read what was written rather than the objects held in memory.
        driver.Dialog.Path = Path.Combine(driver.Folder, "New.bim");
        Assert.True(manager.SaveAs());
        manager.CloseModel();
        manager.OpenFromFile(driver.Dialog.Path, true);
        // The table is looked up by the name Create\Table gave it, because the test never sets a
        // name.
        var saved = manager.ModelHandler.Model.Tables[table.Name];
        Assert.Equal("Revenue", saved.Measures.Single().Name);
        Assert.Single(saved.Columns);
    }

    [Fact]
    public void Undo_of_an_action_removes_everything_it_created_and_the_tree_follows()
    {
        using var driver = new ModelDriver();
        var (viewModel, explorer, actions, creator, menu) = Start(driver);
        var manager = driver.ModelManager;
        manager.OpenFromFile(driver.WriteBim(), true);
        explorer.GoTo(manager.ModelHandler.Model.Tables["Sales"], null);

        actions.Execute(@"Create\Hierarchy");
        Assert.Contains(explorer.TreeList.NodesIterator.All, n => n.Tag is Hierarchy);
        manager.ModelHandler.UndoManager.Undo();

        Assert.Empty(manager.ModelHandler.Model.Tables["Sales"].Hierarchies);
        Assert.DoesNotContain(explorer.TreeList.NodesIterator.All, n => n.Tag is Hierarchy);
        // Actions that don't apply to the selection are disabled in the context menu.
        explorer.GoTo(manager.ModelHandler.Model.Tables["Sales"].Measures["Total"], null);
        // Called after the selection changes so that each item's Enabled flag reflects the Total
        // measure rather than the earlier selection.
        creator.InvalidateItems();
        Assert.DoesNotContain(menu.ItemLinks.SelectMany(Items), i => i.Caption == "Calculation Item" && i.Enabled);
        Assert.Contains(menu.ItemLinks.SelectMany(Items), i => i.Caption == "Delete Total" && i.Enabled);
    }

    [Fact]
    public void Context_menu_on_measures_of_two_tables_offers_the_move_to_either_table()
    {
        using var driver = new ModelDriver();
        var (viewModel, _, _, creator, menu) = Start(driver);
        driver.ModelManager.OpenFromFile(driver.WriteBim(), true);
        var model = driver.ModelManager.ModelHandler.Model;
        // The two measures belong to different tables, so the selection spans two tables.
        viewModel.SetSelection(new ITabularNamedObject[] { model.Tables["Sales"].Measures["Total"], model.Tables["Product"].Measures["Products"] });

        creator.InvalidateItems(); // the menu opens: no action's check may throw at the selection of two tables
        // First throws if no MoveToTable sub-item exists, which fails the test.
        var move = menu.ItemLinks.SelectMany(Items).OfType<BarSubItem>().First(i => i.Name == "MoveToTable");
        Assert.True(move.Enabled);
        Assert.DoesNotContain(menu.ItemLinks.SelectMany(Items), i => i.Name == "NewFolder" && i.Enabled);
    }

    /// <summary>
    /// Recursive. A link to a sub-item yields the sub-item and then every item beneath it, at any
    /// depth. Any other link yields only its own item. For example, Delete plus a Create sub-item
    /// holding Table and Measure flattens to Delete, Create, Table, Measure.
    /// </summary>
    private static System.Collections.Generic.IEnumerable<BarItem> Items(BarItemLink link) =>
        link.Item is BarSubItem sub ? new[] { link.Item }.Concat(sub.ItemLinks.SelectMany(Items)) : new[] { link.Item };
}
