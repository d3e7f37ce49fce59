using System.Collections.Generic;
using System.Data.Odbc;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraBars;
using DevExpress.XtraTreeList;
using WelriTia;
using WelriTia.TOMWrapper;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;
using Xunit;
using DataType = Microsoft.AnalysisServices.Tabular.DataType;

namespace garvotix.Tests;

/// <summary>
/// Model > Update table schema in the main window, on two tables imported from PostgreSQL by the import
/// wizard into a model that is not in Power BI mode, after the database changed under them.
/// </summary>
[Collection(ProgramServices.Name)]
public class SchemaCompareActionTests
{
    private static void Execute(string sql)
    {
        using var connection = new OdbcConnection(OdbcImportJobTests.ConnectionString);
        connection.Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        command.ExecuteNonQuery();
    }

    [PostgresFact]
    public void Update_table_schema_lists_the_changes_of_the_source_and_applies_them_as_one_undo_step()
    {
        Execute("DROP TABLE IF EXISTS sct_customer; DROP TABLE IF EXISTS sct_order; " +
            "CREATE TABLE sct_customer (id integer PRIMARY KEY, name varchar(40)); CREATE TABLE sct_order (id integer PRIMARY KEY, amount integer)");
        // Awaits in the wizard and the compare continue on the UI context: the job runs on the UI thread.
        UiThread.Run(() =>
        {
            using var window = new CommandsTests.Window();
            ((ModelManagerService)window.Models).NewModel(1600, false);
            var model = window.Models.ModelHandler.Model;
            var explorer = Program.DI<TabularExplorerViewModel>();

            // Import tables, from the explorer's context menu on the model: the wizard is modal, so its steps run from its own loop.
            explorer.SetSelection(new[] { model });
            string status = null;
            window.Main.BeginInvoke(new MethodInvoker(async () =>
            {
                var wizard = Application.OpenForms.OfType<ImportTablesDialog>().Single();
                wizard.Connection = OdbcImportJobTests.ConnectionString;
                if (await wizard.ConnectAsync())
                {
                    foreach (var o in wizard.Objects.Where(o => o.ImportTableName is "sct_customer" or "sct_order")) o.Select = true;
                    await wizard.ImportAsync();
                }
                status = wizard.Status;
                wizard.Close();
            }));
            Assert.True(window.Click("ImportTables"));
            var (customer, order) = (model.Tables.FindByName("sct_customer"), model.Tables.FindByName("sct_order"));
            Assert.True(customer != null && order != null, status);
            Assert.IsType<StructuredDataSource>(Assert.Single(model.DataSources));

            Execute("ALTER TABLE sct_order ALTER COLUMN amount TYPE numeric(10,2); ALTER TABLE sct_customer ADD COLUMN city varchar(30)");

            // Model > Update table schema on both tables; the compare dialog is confirmed as it opens.
            explorer.SetSelection(new[] { customer, order });
            var menu = CommandsTests.Window.All(window.Main).OfType<MenuStrip>().Single().Items.OfType<ToolStripMenuItem>()
                .Single(t => (t.Tag as BarItemLink)?.Item.Name == "menuModel");
            menu.ShowDropDown();
            var update = menu.DropDownItems.OfType<ToolStripMenuItem>().Single(t => (t.Tag as BarItemLink)?.Item.Name == "UpdateTableSchema");
            Assert.True(update.Enabled);
            IList<CompareItem> listed = null;
            using var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                if (Application.OpenForms.OfType<SchemaCompareDialog>().FirstOrDefault() is not { } dialog) return;
                timer.Stop();
                listed = (IList<CompareItem>)CommandsTests.Window.All(dialog).OfType<TreeList>().Single().DataSource;
                dialog.AcceptButton.PerformClick();
            };
            timer.Start();
            update.PerformClick();
            for (var i = 0; i < 200 && !customer.Columns.Contains("city"); i++) CommandsTests.Window.Pump();
            window.CloseMenus();

            Assert.Empty(window.Dialog.Shown);
            Assert.NotNull(listed);
            Assert.Equal(["Import city", "Update amount"], listed.Where(c => c.ItemType == ItemType.Column).Select(c => c.Operation + " " + c.SourceColumn).OrderBy(c => c));
            Assert.Equal(DataType.Decimal, order.Columns["amount"].DataType);
            Assert.Equal(DataType.String, customer.Columns["city"].DataType);

            Assert.True(window.Click("menuEditModelUndo"));
            Assert.False(customer.Columns.Contains("city"));
            Assert.Equal(DataType.Int64, order.Columns["amount"].DataType);
        });
    }
}
