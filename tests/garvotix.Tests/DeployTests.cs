/*
 * Drives Tools > Deploy against a folder that a TOM Server connects to as its server. A Windows
 * Forms timer watches the open forms and plays the wizard's steps in order while the Deploy click
 * is being handled. After each deployment, the test reconnects to the folder with TOM and reads
 * the database back. A third test calls the deployer directly to see which parts of the model
 * replace the server's and which parts the server keeps.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using WelriTia;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using Xunit;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace garvotix.Tests;

/// <summary>Tools > Deploy in the main window: the deployment wizard, the program's connection prompt and a folder server.</summary>
[Collection(ProgramServices.Name)]
public class DeployTests
{
    [Fact]
    public void Deploy_writes_a_new_database_and_a_redeploy_with_partitions_unticked_keeps_the_servers_partitions()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new CommandsTests.Window(folder);
            var server = Directory.CreateDirectory(Path.Combine(folder, "server")).FullName;
            // With no model open, Deploy is disabled.
            Assert.False(window.Click("ToolsDeploy"));
            File.WriteAllText(Path.Combine(folder, "Sales.bim"), ModelDriver.SalesBim);
            window.Models.OpenFromFile(Path.Combine(folder, "Sales.bim"), true);

            Deploy(window, server, "SalesDeployed");
            Assert.Equal([Strings.ModelDeployment], window.Dialog.Shown);
            using (var tom = Connect(server))
            {
                var db = tom.Databases.GetByName("SalesDeployed");
                Assert.Equal("SUM(Sales[Amount])", db.Model.Tables["Sales"].Measures["Total"].Expression);
                // This partition is added on the server only, so the redeploy can show whether the
                // server's partitions survive.
                db.Model.Tables["Sales"].Partitions.Add(new TOM.Partition { Name = "Archive", Source = new TOM.MPartitionSource { Expression = "Archive" } });
                db.Update();
            }

            window.Models.ModelHandler.Model.Tables["Sales"].Measures["Total"].Expression = "SUM(Sales[Amount]) * 2";
            var partitionsTicked = true;
            // The options hook reads the partitions checkbox on the options page before Next is
            // pressed. Unticked is the default here, and afterwards the server's partition list
            // holds exactly Archive.
            Deploy(window, server, "SalesDeployed", options: wizard => partitionsTicked = CommandsTests.Window.All(wizard).OfType<CheckEdit>().Single(c => c.Name == "chkDeployPartitions").Checked);
            Assert.False(partitionsTicked);
            using (var tom = Connect(server))
            {
                var sales = tom.Databases.GetByName("SalesDeployed").Model.Tables["Sales"];
                Assert.Equal("SUM(Sales[Amount]) * 2", sales.Measures["Total"].Expression);
                Assert.Equal(["Archive"], sales.Partitions.Select(p => p.Name));
            }
        });
    }

    [Fact]
    public void Cancelled_wizard_deploys_nothing_and_a_failed_deployment_shows_its_message()
    {
        CommandsTests.InFolder(folder =>
        {
            using var window = new CommandsTests.Window(folder);
            var server = Directory.CreateDirectory(Path.Combine(folder, "server")).FullName;
            File.WriteAllText(Path.Combine(folder, "Sales.bim"), ModelDriver.SalesBim);
            window.Models.OpenFromFile(Path.Combine(folder, "Sales.bim"), true);

            // Cancelling on the last page must leave the server folder without files and show no
            // dialog.
            Deploy(window, server, "Sales", cancel: true);
            Assert.Empty(Directory.GetFiles(server));
            Assert.Empty(window.Dialog.Shown);

            // the server goes away before Finish
            Deploy(window, server, "Sales", summary: () => Directory.Delete(server));
            // The only dialog is the failure, with the deployment error title and message first
            // and the server path somewhere in the text.
            var error = Assert.Single(window.Dialog.Shown);
            Assert.StartsWith(Strings.DeploymentErrorTitle + ": " + Strings.DeploymentFailedMessage, error);
            Assert.Contains(server, error);
        });
    }

    [Fact]
    public void Redeploy_with_the_default_options_takes_the_models_roles_and_keeps_the_servers_data_sources_and_role_members()
    {
        // The $ placeholder and the ROLE marker let one template serve both sides. The server file
        // gets "server" strings and only the Readers role, while the model gets "model" strings
        // plus a Writers role with one member.
        const string Bim = """
            {"name":"Sales","model":{"dataSources":[{"name":"Sql","connectionString":"$"}],
             "tables":[{"name":"Sales","columns":[{"name":"Amount","dataType":"decimal","sourceColumn":"Amount"}]}],
             "roles":[{"name":"Readers","description":"$","members":[{"memberName":"$"}]}, ROLE]}}
            """;
        CommandsTests.InFolder(server =>
        {
            File.WriteAllText(Path.Combine(server, "Sales.bim"), Bim.Replace("$", "server").Replace(", ROLE", ""));
            var model = TOM.JsonSerializer.DeserializeDatabase(Bim.Replace("$", "model").Replace("ROLE", """{"name":"Writers","members":[{"memberName":"carl"}]}"""));

            // Default deployment preferences: the asserts below show the model's role description
            // and its Writers role arrive, but the server's connection string and Readers members
            // are kept and Writers has no members.
            new WelriTia.UI.Services.TabularDeployer().Deploy(model, server, "Sales", new WelriTia.Shared.Models.DeploymentPreferences());

            using var tom = Connect(server);
            var deployed = tom.Databases.GetByName("Sales").Model;
            Assert.Equal("server", ((TOM.ProviderDataSource)deployed.DataSources["Sql"]).ConnectionString);
            Assert.Equal("model", deployed.Roles["Readers"].Description);
            Assert.Equal(["server"], deployed.Roles["Readers"].Members.Select(m => m.MemberName));
            Assert.Empty(deployed.Roles["Writers"].Members);
        });
    }

    /// <summary>
    /// A TOM Server connected to the folder path, so the test can read back the databases written
    /// there.
    /// </summary>
    private static TOM.Server Connect(string folder)
    {
        var server = new TOM.Server();
        server.Connect(folder);
        return server;
    }

    /// <summary>
    /// Tools > Deploy as the user goes through it: Next on the welcome page, the server and database in
    /// the connection prompt, Next up to the summary, then Finish (or Cancel).
    /// </summary>
    private static void Deploy(CommandsTests.Window window, string server, string database, Action<Form> options = null, Action summary = null, bool cancel = false)
    {
        // True when the form is the deployment wizard showing the page with that name.
        static bool On(Form form, string page) => form is DeploymentWizard && Wizard(form).SelectedPage.Name == page;
        // Step 1 presses Next twice on the welcome page, which opens the connection prompt. Step 2
        // fills in server and database and accepts. Step 3, on the database page, presses Next,
        // runs the options hook, presses Next, runs the summary hook, then presses Finish or
        // Cancel.
        var steps = new Queue<(Func<Form, bool> Ready, Action<Form> Act)>(
        [
            (f => On(f, "pg00Welcome"), f => { Press(f); Press(f); }),
            (f => f is ConnectAsDialog, f => { ((ConnectAsDialog)f).ServerName = server; ((ConnectAsDialog)f).DatabaseName = database; f.AcceptButton.PerformClick(); }),
            (f => On(f, "pg02Database"), f => { Press(f); options?.Invoke(f); Press(f); summary?.Invoke(); Press(f, cancel); }),
        ]);
        Exception failure = null;
        var waited = 0;
        // A Windows Forms timer ticks on the UI thread, so it keeps firing inside the wizard's
        // modal loop.
        using var timer = new Timer { Interval = 50 };
        timer.Tick += (_, _) =>
        {
            var forms = Application.OpenForms.Cast<Form>().Where(f => f.Visible && f is not Main).ToList();
            // Only the step at the head of the queue is matched, against the visible forms other
            // than Main, so the steps run strictly in order.
            var form = steps.Count == 0 ? null : forms.FirstOrDefault(steps.Peek().Ready);
            if (form == null)
            {
                // a step never reached closes what is open, so the job ends and the test fails
                if (steps.Count > 0 && ++waited > 200) { failure = new TimeoutException("No form for step " + (3 - steps.Count)); forms.ForEach(f => f.Close()); }
                return;
            }
            // A form was found, so the wait counter starts again. With 200 ticks at 50 ms, each
            // step gets about 10 seconds.
            waited = 0;
            var act = steps.Dequeue().Act;
            // posted, so that a step that opens a dialog leaves the timer running
            form.BeginInvoke(new Action(() => { try { act(form); } catch (Exception ex) { failure = ex; form.Close(); } }));
        };
        timer.Start();
        // The steps run while the click is handled. Afterwards, no recorded failure and an empty
        // queue show that every step was reached.
        Assert.True(window.Click("ToolsDeploy"));
        Assert.Null(failure);
        Assert.Empty(steps);
    }

    /// <summary>
    /// Single throws unless the form holds exactly one wizard control.
    /// </summary>
    private static WizardControl Wizard(Form form) => CommandsTests.Window.All(form).OfType<WizardControl>().Single();

    /// <summary>Clicks Next (Finish on the last page), or Cancel.</summary>
    private static void Press(Form form, bool cancel = false) =>
        CommandsTests.Window.All(Wizard(form)).OfType<Button>().Single(b => cancel ? b.Text == "Cancel" : b.Text is "Next >" or "Finish").PerformClick();
}
