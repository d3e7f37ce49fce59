using System.IO;
using System.Linq;
using System.Windows.Forms;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using WelriTia.UI.ViewModels;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The import tables wizard opened from the explorer's context menu in the program's main window: on the
/// model it starts with a new source, on a data source with that source.
/// </summary>
[Collection(ProgramServices.Name)]
public class TableImportActionTests
{
    [Fact]
    public void Import_tables_of_the_context_menu_opens_the_wizard_on_the_open_model_or_on_the_chosen_source()
    {
        using var window = new DaxQueryTests.QueryWindow();
        var bim = Path.Combine(window.Folder, "Sales.bim");
        File.WriteAllText(bim, ModelDriver.SalesBim.Replace("\"model\":{", "\"model\":{\"dataSources\":[{\"name\":\"Shop\",\"connectionString\":\"Provider=MSDASQL;Driver={PostgreSQL Unicode};Server=127.0.0.1;Database=shop\"}],"));
        var models = Program.DI<IModelManagerService>();
        models.OpenFromFile(bim, true);
        var model = models.ModelHandler.Model;
        var source = Assert.IsType<ProviderDataSource>(model.DataSources.Single());

        VirtualDataSource Open(ITabularNamedObject node)
        {
            Program.DI<TabularExplorerViewModel>().SetSelection(new[] { node });
            VirtualDataSource opened = null;
            // the wizard is modal: its loop runs what the main window was handed, which reads and closes it
            window.Main.BeginInvoke(new MethodInvoker(() =>
            {
                var wizard = Application.OpenForms.OfType<ImportTablesDialog>().Single();
                opened = wizard.Source;
                wizard.Close();
            }));
            Assert.True(window.Click("ImportTables"));
            return opened;
        }

        Assert.Equal(M.Analyzer.ServerType.Odbc, Open(model).ImplicitDataSource.ServerType);
        Assert.Same(source, Open(source).ExplicitDataSource);
        Assert.Empty(Application.OpenForms.OfType<ImportTablesDialog>());
    }
}
