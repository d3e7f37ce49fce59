/*
 * Edits the Total measure's format string through the Properties tool window, once in the basic
 * form and once in the property grid. Each test sets the static UiPreferences.Current before it
 * starts and clears it in finally, so no later test inherits it. The test pushes the selection by
 * casting the explorer view model to its concrete type and calling SetSelection. It then checks
 * the model and undoes through the model handler's UndoManager.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>The Properties tool window on the TOM Explorer's selection, editing the model through 014's undo manager.</summary>
public class PropertyGridTests
{
    /// <summary>What the property grid takes from the program's services beside the model manager.</summary>
    internal static void AddServices(IServiceCollection services)
    {
        // One explorer view model shared by the view and the test, so a selection set by the test
        // is the one the grid follows.
        services.AddSingleton<ITabularExplorerViewModel>(p => new TabularExplorerViewModel(p.GetRequiredService<IModelHandlerProvider>()));
        services.AddSingleton<IUiService, WelriTia.UI.UiService>();
        services.AddSingleton<IModelChangeIndexService, ModelChangeIndexService>();
        services.AddSingleton<IFeatureSwitchService, PreviewFeatures>();
    }

    private sealed class PreviewFeatures : FeatureSwitchServiceBase
    {
        /// <summary>
        /// The only switch turned on, which the basic form needs besides the preference set below.
        /// </summary>
        public override FeatureSwitches Features { get; } = new([TE3_BasicPropertiesView]);
    }

    [Fact]
    public void A_field_of_the_basic_form_is_written_when_the_pending_edit_is_committed()
    {
        UiPreferences.Current = new UiPreferences();
        // The second test leaves this preview off, so it gets the grid instead of the basic form.
        UiPreferences.Current.PublicPreviews.BasicPropertiesView = true;
        try
        {
            using var driver = new ModelDriver();
            var manager = driver.ModelManager;
            manager.OpenFromFile(driver.WriteBim(), true);
            using var form = new Form();
            var view = new PropertyGridView { Dock = DockStyle.Fill };
            form.Controls.Add(view);
            form.Show();
            view.RegisterView();
            var measure = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];
            ((TabularExplorerViewModel)driver.Services.GetRequiredService<ITabularExplorerViewModel>()).SetSelection([measure]);

            // The editor is looked up by property name; the cast throws if the basic form uses
            // another editor type for it.
            var box = (TextEdit)view.BasicForm.EditorOf(nameof(Measure.FormatString));
            box.Focus();
            box.Text = "0.0%";
            // The value is asserted only after Accept commits the pending edit.
            view.Accept();
            Assert.Equal("0.0%", measure.FormatString);
            manager.ModelHandler.UndoManager.Undo();
            // The measure starts with no format string, so undo may leave either null or an empty
            // string.
            Assert.True(string.IsNullOrEmpty(measure.FormatString));
            view.UnregisterView();
        }
        finally
        {
            UiPreferences.Current = null;
        }
    }

    [Fact]
    public void Format_string_set_in_the_grid_on_the_explorer_selection_is_undone_and_redone()
    {
        UiPreferences.Current = new UiPreferences();
        try
        {
            using var driver = new ModelDriver();
            var manager = driver.ModelManager;
            manager.OpenFromFile(driver.WriteBim(), true);
            var explorer = driver.Services.GetRequiredService<ITabularExplorerViewModel>();
            using var view = new PropertyGridView();
            view.RegisterView();
            var measure = manager.ModelHandler.Model.Tables["Sales"].Measures["Total"];
            ((TabularExplorerViewModel)explorer).SetSelection([measure]);
            var grid = view.Grid;
            // Assert.Same shows the grid holds the selected measure object itself.
            Assert.Same(measure, grid.SelectedObject);

            var row = grid.GetRowByFieldName(nameof(Measure.FormatString));
            grid.FocusedRow = row;
            grid.ShowEditor();
            grid.ActiveEditor.Text = "0.0%";
            // PostEditor writes the editor's text to the measure; CloseEditor then ends the edit.
            grid.PostEditor();
            grid.CloseEditor();
            Assert.Equal("0.0%", measure.FormatString);

            manager.ModelHandler.UndoManager.Undo();
            Assert.True(string.IsNullOrEmpty(measure.FormatString));
            // Reading the cell back shows the grid itself reflects the undone value.
            Assert.True(string.IsNullOrEmpty(grid.GetCellValue(row, 0) as string));
            manager.ModelHandler.UndoManager.Redo();
            Assert.Equal("0.0%", grid.GetCellValue(row, 0));
            view.UnregisterView();
        }
        finally
        {
            UiPreferences.Current = null;
        }
    }
}
