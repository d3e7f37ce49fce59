/*
 * Walks through five wizard pages built in code and keeps what they gather in its own state. The
 * connection prompt fills the import settings on the server page, the database combo holds the
 * server's databases and the target name, and DeploymentPreferences holds the deploy choices. The
 * kinds list ties each preference property name to its check box and summary line, and properties
 * are read and written by name through reflection. Page changes drive the flow: entering Options
 * shows the boxes, leaving it writes them back for an existing database, and entering Summary
 * builds the text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using WelriTia.Shared.Models;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using DesignerStrings = WelriTia.DesignerStrings;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Dialogs
{
    /// <summary>
    /// The deployment wizard: the destination server (asked for through the program's connection prompt),
    /// the target database (one of the server's or a new name), what to deploy, and a summary. Finish
    /// closes it with OK; it deploys nothing itself.
    /// </summary>
    internal class DeploymentWizard : XtraForm
    {
        private readonly IConnectionPromptService connectionPrompt;
        private readonly IMessageDialogService messages;
        private readonly WizardControl wizard = new() { Name = "wizardControl" };
        private readonly WelcomeWizardPage pg00Welcome = new() { Name = "pg00Welcome", Text = DesignerStrings.DeploymentWizard_pg00Welcome_Text, DescriptionText = Strings.DeploymentWizard_Welcome_IntroductionText };
        private readonly WizardPage pg01Connect = new() { Name = "pg01Connect", Text = DesignerStrings.DeploymentWizard_pg01Connect_Text, DescriptionText = Strings.DeploymentWizard_Connect_DescriptionText };
        private readonly WizardPage pg02Database = new() { Name = "pg02Database", Text = DesignerStrings.DeploymentWizard_pg02Database_Text, DescriptionText = Strings.DeploymentWizard_Database_DescriptionText };
        private readonly WizardPage pg03Options = new() { Name = "pg03Options", Text = DesignerStrings.DeploymentWizard_pg03Options_Text, DescriptionText = Strings.DeploymentWizard_Options_DescriptionText };
        private readonly CompletionWizardPage pg04Summary = new() { Name = "pg04Summary", Text = DesignerStrings.DeploymentWizard_pg04Summary_Text, DescriptionText = Strings.DeploymentWizard_Summary_ProceedText };
        private readonly LabelControl lblServer = new() { Name = "lblServer", Dock = DockStyle.Top };
        private readonly ComboBoxEdit cmbDatabase = new() { Name = "cmbDatabase", Dock = DockStyle.Top };
        private readonly MemoEdit txtSummary = new() { Name = "txtSummary", Dock = DockStyle.Fill };
        /// <summary>
        /// Filled by the connection prompt; its Server, UserId, Password and Database are what the
        /// wizard reads back for the connection string and the target.
        /// </summary>
        private readonly TableImportSettings settings = new();
        /// <summary>
        /// Kind is the name of a DeploymentPreferences property, used by Get and Set through
        /// reflection, so every entry must name a bool property there.
        /// </summary>
        private readonly List<(string Kind, CheckEdit Check, string Summary)> kinds;

        public DeploymentWizard(IConnectionPromptService connectionPrompt, IMessageDialogService messages, string modelName)
        {
            this.connectionPrompt = connectionPrompt;
            this.messages = messages;
            Text = DesignerStrings.DeploymentWizard_this_Text;
            Size = new Size(640, 480);
            StartPosition = FormStartPosition.CenterParent;
            cmbDatabase.Text = modelName;
            txtSummary.Properties.ReadOnly = true;
            // This order is the order of the summary lines and, from top to bottom, of the boxes
            // on the Options page; the model entry reuses its caption as its summary line.
            kinds =
            [
                Kind(nameof(Options.DeployModel), DesignerStrings.DeploymentWizard_chkDeployModel_Properties_Caption, DesignerStrings.DeploymentWizard_chkDeployModel_Properties_Caption),
                Kind(nameof(Options.DeployDataSources), DesignerStrings.DeploymentWizard_chkDeployDataSources_Properties_Caption, Strings.DeployDataSources),
                Kind(nameof(Options.DeploySharedExpressions), DesignerStrings.DeploymentWizard_chkDeploySharedExpressions_Properties_Caption, Strings.DeploySharedExpressions),
                Kind(nameof(Options.DeployPartitions), DesignerStrings.DeploymentWizard_chkDeployPartitions_Properties_Caption, Strings.DeployPartitions),
                Kind(nameof(Options.DeployRefreshPolicyPartitions), DesignerStrings.DeploymentWizard_chkDeployRefreshPolicyPartitions_Properties_Caption, Strings.DeployRefreshPolicyPartitions),
                Kind(nameof(Options.DeployRoles), DesignerStrings.DeploymentWizard_chkDeployRoles_Properties_Caption, Strings.DeployModelRoles),
                Kind(nameof(Options.DeployRoleMembers), DesignerStrings.DeploymentWizard_chkDeployRoleMembers_Properties_Caption, Strings.DeployModelRoleMembers),
                Kind(nameof(Options.DeployLinguisticMetadata), DesignerStrings.DeploymentWizard_chkDeployLinguisticMetadata_Properties_Caption, Strings.DeployLinguisticMetadata),
            ];

            // Controls docked to the top stack with the last added at the top, so the caption
            // added next appears above the server name.
            pg01Connect.Controls.Add(lblServer);
            pg01Connect.Controls.Add(new LabelControl { Text = DesignerStrings.ConnectAsDialog_layoutServer_Text, Dock = DockStyle.Top });
            pg02Database.Controls.Add(cmbDatabase);
            pg02Database.Controls.Add(new LabelControl { Text = DesignerStrings.SelectDatabaseDialog_layoutDatabaseName_Text, Dock = DockStyle.Top });
            // Added in reverse so that, with the last added at the top, the boxes read in the
            // order of the kinds list.
            foreach (var kind in Enumerable.Reverse(kinds)) pg03Options.Controls.Add(kind.Check);
            pg04Summary.Controls.Add(txtSummary);
            pg04Summary.Controls.Add(new LabelControl { Text = Strings.DeploymentWizard_Summary_FinishText, Dock = DockStyle.Bottom });

            // Next on the server page asks for the server; a cancelled prompt or a server out of reach stays there.
            pg01Connect.PageValidating += (s, e) => e.Valid = Connect();
            // A blank or empty name keeps the wizard on the database page.
            pg02Database.PageValidating += (s, e) => e.Valid = !string.IsNullOrWhiteSpace(DatabaseName);
            wizard.SelectedPageChanged += (s, e) =>
            {
                // Choices are saved only for an existing database, whether the user leaves Options
                // forward or back; for a new one every box is forced on, and writing them back
                // would set every preference to true.
                if (e.PrevPage == pg03Options && !IsNewDatabase) foreach (var kind in kinds) Set(kind.Kind, kind.Check.Checked);
                if (e.Page == pg03Options) ShowOptions();
                // Rebuilt on each visit, so the summary follows changes made on earlier pages.
                if (e.Page == pg04Summary) txtSummary.Text = Summary();
            };
            // Cancel sets the dialog result, which closes the form when it is shown as a dialog.
            wizard.CancelClick += (s, e) => DialogResult = DialogResult.Cancel;
            wizard.Pages.AddRange([pg00Welcome, pg01Connect, pg02Database, pg03Options, pg04Summary]);
            FontProvider.ScaleWizardTitles(wizard);
            Controls.Add(wizard);
        }

        /// <summary>What to deploy over an existing database (a new one gets the whole model).</summary>
        public DeploymentPreferences Options { get; } = new();

        /// <summary>The destination server's connection string, with the sign-in given in the prompt.</summary>
        public string ConnectionString => settings.UserId == null ? settings.Server : $"Data Source={settings.Server};User ID={settings.UserId};Password={settings.Password}";

        /// <summary>
        /// Trimmed, so "  Sales " and "Sales" name the same database; a null text gives a null
        /// name, which the database page refuses.
        /// </summary>
        public string DatabaseName => cmbDatabase.Text?.Trim();

        /// <summary>The target database is not on the server yet.</summary>
        public bool IsNewDatabase => !cmbDatabase.Properties.Items.Cast<string>().Any(d => string.Equals(d, DatabaseName, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// The check box is named "chk" plus the property name, for example chkDeployRoles.
        /// </summary>
        private static (string, CheckEdit, string) Kind(string kind, string caption, string summary) =>
            (kind, new CheckEdit { Name = "chk" + kind, Text = caption, Dock = DockStyle.Top }, summary);

        /// <summary>
        /// The kind must name a bool property of DeploymentPreferences: its value is read from
        /// Options and unboxed.
        /// </summary>
        private bool Get(string kind) => (bool)typeof(DeploymentPreferences).GetProperty(kind).GetValue(Options);

        private void Set(string kind, bool value) => typeof(DeploymentPreferences).GetProperty(kind).SetValue(Options, value);

        /// <summary>Asks for the server and lists its databases; the database named in the prompt becomes the target.</summary>
        private bool Connect()
        {
            // A cancelled prompt returns at once, leaving the label and the database list as they
            // were.
            if (!connectionPrompt.ShowConnectionPrompt(settings, new ConnectionPromptConfiguration { CustomTitle = DesignerStrings.DeploymentWizard_pg01Connect_Text }))
                return false;
            List<string> databases;
            try
            {
                using var server = new TOM.Server();
                server.Connect(ConnectionString);
                // The names are copied into a list before the server is disposed, so no lazy query
                // runs after the connection is gone.
                databases = server.Databases.Select(d => d.Name).ToList();
            }
            catch (Exception ex)
            {
                // A failed connection shows the error and keeps the wizard on the server page; any
                // earlier list stays as it was.
                messages.ShowError(DesignerStrings.DeploymentWizard_pg01Connect_Text, ex.Message);
                return false;
            }
            lblServer.Text = settings.Server;
            cmbDatabase.Properties.Items.Clear();
            cmbDatabase.Properties.Items.AddRange(databases);
            // A database named in the prompt replaces the target; otherwise the model name, or an
            // earlier choice, stays.
            if (!string.IsNullOrWhiteSpace(settings.Database)) cmbDatabase.Text = settings.Database;
            return true;
        }

        /// <summary>
        /// The model structure always deploys. A new database takes every kind from the model, so its boxes
        /// are ticked and fixed; over an existing one the boxes show the choices.
        /// </summary>
        private void ShowOptions()
        {
            foreach (var (kind, check, _) in kinds)
            {
                // For a new database every box is ticked; for an existing one each box shows its
                // stored preference.
                check.Checked = IsNewDatabase || Get(kind);
                // The model box is never editable, and for a new database none of the boxes is.
                check.Enabled = !IsNewDatabase && kind != nameof(Options.DeployModel);
            }
        }

        /// <summary>
        /// For example, a new database with the model and roles ticked gives the server line, the
        /// database line marked as new, the options heading and two indented lines, one per ticked
        /// box in list order.
        /// </summary>
        private string Summary() => string.Join(Environment.NewLine,
            new[]
            {
                DesignerStrings.ConnectAsDialog_layoutServer_Text + " " + settings.Server,
                DesignerStrings.SqlConnectDialog_layoutControlItem7_Text + " " + DatabaseName + (IsNewDatabase ? " (" + Strings.ModeDeployNewDatabase + ")" : ""),
                Strings.DeploymentOptions + ":",
            }.Concat(kinds.Where(k => k.Check.Checked).Select(k => "  " + k.Summary)));
    }
}
