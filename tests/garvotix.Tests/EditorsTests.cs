using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Messages;
using WelriTia.TOMWrapper;
using WelriTia.UI;
using WelriTia.UI.Controls;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>The expression editor, the Messages window, the perspective editor and the serialize options, on the program's model manager.</summary>
public class EditorsTests
{
    private sealed class BarProvider(BarManager barManager) : IBarManagerProvider
    {
        public BarManager BarManager => barManager;
    }

    private static TabularExplorerViewModel Explorer(ModelDriver driver) => (TabularExplorerViewModel)driver.Services.GetService(typeof(TabularExplorerViewModel));

    [Fact]
    public void Measure_expression_edited_in_the_expression_editor_is_undone_redone_and_saved()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var path = driver.WriteBim();
        manager.OpenFromFile(path, true);
        using var editor = new QuickEditorView();
        var measure = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];

        Explorer(driver).SetSelection(new[] { measure });
        Assert.IsType<DaxEditor>(editor.Editor);
        Assert.Equal("SUM(Sales[Amount])", editor.Editor.Text);
        editor.Editor.Text = "SUM(Sales[Amount]) * 2";
        Assert.True(editor.IsDirty);
        editor.Commit();
        Assert.Equal("SUM(Sales[Amount]) * 2", measure.Expression);
        Assert.False(editor.IsDirty);

        manager.ModelHandler.UndoManager.Undo();
        Assert.Equal("SUM(Sales[Amount])", measure.Expression);
        Assert.Equal("SUM(Sales[Amount])", editor.Editor.Text);
        manager.ModelHandler.UndoManager.Redo();
        Assert.Equal("SUM(Sales[Amount]) * 2", editor.Editor.Text);

        Assert.True(manager.Save());
        manager.CloseModel();
        manager.OpenFromFile(path, true);
        Assert.Equal("SUM(Sales[Amount]) * 2", manager.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression);
    }

    [Fact]
    public void Broken_measure_is_listed_in_the_messages_window_and_going_to_it_selects_it()
    {
        using var driver = new ModelDriver();
        var manager = driver.ModelManager;
        var messages = new ModelMessagesService(manager, new Telemetry(Path.Combine(driver.Folder, "telemetry"), true), driver.Dialog, new PreferencesService(driver.Folder));
        var viewModel = Explorer(driver);
        var toolViews = new ToolViewManager(new BarProvider(new BarManager()));
        toolViews[ToolViewType.TabularExplorer].View = new TabularExplorerView(viewModel, manager);
        using var quickEditor = new QuickEditorView();
        toolViews[ToolViewType.QuickEditor].View = quickEditor;
        var navigation = new MessageNavigationService(manager, messages, () => new NavigationService(null, toolViews));
        using var form = new Form();
        var view = new MessagesView(messages, navigation);
        form.Controls.Add(view);
        form.Show();

        manager.OpenFromFile(driver.WriteBim(json: ModelDriver.SalesBim.Replace("COUNTROWS(Product)", "SUM(Product[Missing])")), true);
        var broken = manager.ModelHandler.Model.Tables["Product"].Measures["Products"];
        var message = Assert.Single(view.Messages, m => m.MessageType == Dax.Analyzer.Ast.MessageType.Error);
        Assert.Equal(broken.MetadataObject, ((Dax.Analyzer.ReferencingObject)message.Source).Owner);

        view.FocusMessage(message);
        view.GoToFocusedMessage();
        Assert.Same(broken, viewModel.Selection.Single());
        Assert.Equal("SUM(Product[Missing])", quickEditor.Editor.Text);
        Assert.True(quickEditor.Editor.SelectionLength > 0);

        broken.Expression = "COUNTROWS(Product)";
        Assert.DoesNotContain(view.Messages, m => m.MessageType == Dax.Analyzer.Ast.MessageType.Error);
        form.Close();
    }
}
