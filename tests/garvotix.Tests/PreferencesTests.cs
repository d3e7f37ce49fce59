/*
 * Tests the preferences dialog, a saved shortcut, metric view import and the Snowflake connect
 * dialog by driving the real main window on its own STA thread. WithProgram builds the services
 * from the program's own registrations, with preferences stored in a fresh temporary folder, and
 * hands them to Program through its private static field before it creates Main. Modal dialogs are
 * answered by WhenShown, whose timer ticks inside the dialog's loop. A failure inside an answer is
 * kept in the thread-static answerError, and WithProgram rethrows it once the job returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The preferences dialog of Tools, a shortcut saved in the preferences, the metric view import of File
/// and the Snowflake connect dialog of the import wizard, in the program as its composition root builds it
/// (its preferences folder a temporary one) with its main window, behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class PreferencesTests
{
    /// <summary>
    /// One dimension and one measure; the import test expects them as column "Ship Date" and
    /// measure "Shipped Units" of table "Fact".
    /// </summary>
    private const string MetricViewYaml = """
        version: 0.1
        source: main.shop.shipments
        dimensions:
          - name: Ship Date
            expr: ship_date
        measures:
          - name: Shipped Units
            expr: SUM(units)
        """;

    /// <summary>
    /// Depth-first walk of every descendant: each child, then its own children; the parent itself
    /// is not yielded.
    /// </summary>
    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    /// <summary>Builds the program's services (preferences in a temporary folder) and main window on an STA thread and runs the job there.</summary>
    private static void WithProgram(Action<Main, string> job, Action<string> beforeStart = null)
    {
        // A new Guid per run means no preferences file from an earlier run can be read.
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-prefs-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        // Runs before the services and Main exist, so files written here are what the program
        // finds at its start, as the shortcut test needs.
        beforeStart?.Invoke(folder);
        // Program.DI resolves from this static field, so setting it by reflection makes the whole
        // program use the provider built below.
        var field = typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic);
        Exception error = null;
        var thread = new Thread(() =>
        {
            try
            {
                var services = new ServiceCollection();
                WelriTiaModule.ConfigureServices(services);
                // Replace swaps only the preferences registration for one rooted in the temporary
                // folder; every other service stays as the module registers it.
                services.Replace(ServiceDescriptor.Singleton<IPreferencesService>(new PreferencesService(folder)));
                using var provider = services.BuildServiceProvider();
                field.SetValue(null, provider);
                // Cleared so preferences left by an earlier test are not the current ones.
                UiPreferences.Current = null;
                using var main = new Main();
                main.Show();
                answerError = null;
                job(main, folder);
                // An answer that failed closed its window, so the job went on; its exception
                // surfaces here.
                if (answerError != null) throw answerError;
            }
            catch (Exception ex) { error = ex; }
            finally
            {
                // The using declarations have already disposed the provider and Main; clearing the
                // field even on failure stops the next test from resolving from a disposed
                // provider.
                field.SetValue(null, null);
                UiPreferences.Current = null;
            }
        });
        // WinForms controls need a single-threaded apartment.
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        // Fails the test after three minutes instead of hanging when a dialog is never answered.
        Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "the job did not end");
        // An IOException (a file still held) leaves the folder behind rather than failing the
        // test.
        try { Directory.Delete(folder, true); } catch (IOException) { }
        if (error != null) throw new Exception("failed on the UI thread", error);
    }

    /// <summary>
    /// Each thread has its own slot; WhenShown's timer ticks on the same UI thread as the job, so
    /// it writes the slot the job reads.
    /// </summary>
    [ThreadStatic] private static Exception answerError;

    /// <summary>Answers the next window that shows a <typeparamref name="T"/> (runs in the dialog's message loop); other windows are recorded and closed.</summary>
    internal static void WhenShown<T>(Action<T, Form> answer, List<string> others = null) where T : Control
    {
        // A WinForms timer ticks through the thread's message loop, so it keeps firing while a
        // modal dialog's own loop is running.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            // ToList copies the open forms first, since an answer may close one and change the
            // collection; Main is skipped because it also holds controls.
            foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f.Visible && f is not Main).ToList())
            {
                if (All(form).OfType<T>().FirstOrDefault() is { } content)
                {
                    // Disposed before answering so one call answers one window; an answer that
                    // arms another WhenShown starts a new timer.
                    timer.Dispose();
                    // a failed answer closes the window, so the job goes on and reports it
                    try { answer(content, form); }
                    catch (Exception ex) { answerError = ex; form.Close(); }
                    // Stops at the first matching form, even if others would match too.
                    return;
                }
            }
        };
        timer.Start();
    }

    /// <summary>
    /// Single throws unless exactly one SimpleButton with that name exists in the form.
    /// </summary>
    private static void Click(Form form, string button) => All(form).OfType<SimpleButton>().Single(b => b.Name == button).PerformClick();

    [Fact]
    public void Preferences_open_from_Tools_list_pages_find_a_setting_and_save_it_for_the_next_start()
    {
        WithProgram((main, folder) =>
        {
            List<string> pages = null, found = null;
            WhenShown<PreferencesDialog>((dialog, form) =>
            {
                // Entries with a page but no control are the pages themselves, so this lists the
                // page names in the dialog's order.
                pages = dialog.SearchItems.Where(i => i.Page != null && i.PreferenceControl == null).Select(i => i.PreferenceName).ToList();
                found = dialog.Search("proxy address").Select(i => i.PreferenceName).ToList();
                var item = dialog.Search(Strings.AutomaticDaxFormulaFixUp).First();
                // Navigating to a setting shows its page, which the next line checks.
                dialog.Navigate(item);
                Assert.Same(item.Page, dialog.CurrentPage);
                ((CheckEdit)item.PreferenceControl).Checked = false;
                // OK saves the changed setting to the preferences file.
                Click(form, "btnOk");
            });
            main.ToolsPreferences.PerformClick();
            // The assertions below need the dialog to have been answered and closed by this point.
            Application.DoEvents();

            Assert.Equal(new[] { Strings.UserInterfacePage, Strings.ModelingOperationsPage, Strings.ProxySettingsPage, Strings.UpdatesAndFeedbackPage }, pages);
            Assert.Equal(Strings.ProxyAddress, found.First());
            // read back as the next start reads it
            Assert.False(new PreferencesService(folder).Load<Preferences>(PreferencesService.PreferencesFileName, out var read).FormulaFixup);
            Assert.True(read);
        });
    }

    [Fact]
    public void Cancelled_preferences_dialog_changes_nothing_and_a_search_without_match_finds_nothing()
    {
        WithProgram((main, folder) =>
        {
            // -1 tells a dialog never answered apart from a search that found nothing.
            var found = -1;
            WhenShown<PreferencesDialog>((dialog, form) =>
            {
                found = dialog.Search("no such setting").Count;
                ((CheckEdit)dialog.Search(Strings.AutomaticDaxFormulaFixUp).First().PreferenceControl).Checked = false;
                Click(form, "btnCancel");
            });
            main.ToolsPreferences.PerformClick();
            Application.DoEvents();

            Assert.Equal(0, found);
            // The unchecked box is discarded by Cancel, so the current preferences keep
            // FormulaFixup true and no file is written.
            Assert.True(Program.DI<IPreferencesProvider>().Current.FormulaFixup);
            Assert.False(File.Exists(Path.Combine(folder, PreferencesService.PreferencesFileName)));
        });
    }

    [Fact]
    public void A_shortcut_saved_in_the_preferences_fires_its_command()
    {
        // Set only if Ctrl+Shift+F9 opened the preferences dialog.
        var opened = false;
        WithProgram((main, folder) =>
        {
            WhenShown<PreferencesDialog>((dialog, form) => { opened = true; Click(form, "btnCancel"); });
            // the keys reach the main window as a key press does
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(main, [new KeyEventArgs(Keys.Control | Keys.Shift | Keys.F9)]);
            Application.DoEvents();
            Assert.True(opened);
        }, beforeStart: folder =>
        {
            // the shortcut as the shortcut list saves it (command "Preferences" of the Tools menu)
            var prefs = new UiPreferences();
            // Key is the command's name; value is the shortcut in text form.
            prefs.KeyboardCustomizations[ShortcutService.CustomizationName] = new() { ["Tools.Preferences"] = "Ctrl+Shift+F9" };
            // Saved before Main is built, so the program loads this shortcut at start.
            new PreferencesService(folder).Save(UiPreferences.FileName, prefs);
        });
    }

    [Fact]
    public void Metric_view_yaml_is_imported_into_the_open_model_and_invalid_yaml_is_reported()
    {
        WithProgram((main, folder) =>
        {
            var bim = Path.Combine(folder, "Sales.bim");
            File.WriteAllText(bim, ModelDriver.SalesBim);
            // The concrete service is needed to reach OpenFromFile.
            var models = (ModelManagerService)Program.DI<IModelManagerService>();
            models.OpenFromFile(bim, true);
            var yaml = Path.Combine(folder, "shipments.yaml");
            var titles = new List<string>();

            // Writes the YAML, arms the dialog's answer, then opens the import from the File menu;
            // the answer fills in paths and presses OK.
            void Import(string text)
            {
                File.WriteAllText(yaml, text);
                WhenShown<MetricViewImportDialog>((dialog, form) =>
                {
                    dialog.YamlPath = yaml;
                    dialog.DatabricksHostName = "adb-1.azuredatabricks.net";
                    dialog.DatabricksHttpPath = "/sql/1.0/warehouses/1";
                    // the result's prompt is answered with its first button
                    WhenShown<Label>((_, prompt) => { titles.Add(prompt.Text); prompt.Close(); });
                    Click(form, "btnOk");
                });
                main.BarManager.Items["FileOpenImportMetricView"].PerformClick();
                Application.DoEvents();
            }

            // Malformed YAML must give only the failure title and add no "Fact" table.
            Import("version: 0.1\nsource: [unclosed\n  - : :");
            Assert.Equal(new[] { Strings.MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View }, titles);
            Assert.DoesNotContain(Program.DI<IModelHandlerProvider>().ModelHandler.Model.Tables, t => t.Name == "Fact");

            // Titles accumulate, so the second result is the last entry.
            Import(MetricViewYaml);
            Assert.Equal(Strings.MetricViewImportLogic_ImportResultTitleSucceeded_Successfully_imported_Metric_View, titles.Last());
            var fact = Program.DI<IModelHandlerProvider>().ModelHandler.Model.Tables["Fact"];
            Assert.Contains(fact.Columns, c => c.Name == "Ship Date");
            Assert.Contains(fact.Measures, m => m.Name == "Shipped Units");
        });
    }

    /// <summary>
    /// The wizard asks for Snowflake's warehouse and sign-in in the Snowflake dialog: OK needs the server,
    /// the warehouse and the user. Cancel leaves the settings and connects nowhere. (The connection itself,
    /// tried by hand, fails through the wizard's status: under Mono the Snowflake driver's type initializer
    /// fails, or with it loaded the driver waits out its network timeouts.)
    /// </summary>
    [Fact]
    public void Snowflake_connect_dialog_needs_its_fields_and_cancel_connects_nowhere()
    {
        WithProgram((main, folder) =>
        {
            var bim = Path.Combine(folder, "Sales.bim");
            File.WriteAllText(bim, ModelDriver.SalesBim);
            ((ModelManagerService)Program.DI<IModelManagerService>()).OpenFromFile(bim, true);
            using var wizard = new ImportTablesDialog(Program.DI<ITableImportWizardService>(), Program.DI<IModelHandlerProvider>().ModelHandler, null);
            wizard.Show();
            // Picks the server-type combo by whether its items contain Snowflake.
            All(wizard).OfType<ComboBoxEdit>().First(c => c.Properties.Items.Contains(DetailedServerType.Snowflake)).EditValue = DetailedServerType.Snowflake;
            // This host is what the Snowflake dialog shows in its server field, as checked below.
            wizard.Connection = "nosuchaccount.snowflakecomputing.com";

            bool? validWithoutWarehouse = null, validWithAll = null;
            string server = null;
            WhenShown<SnowflakeConnectDialog>((dialog, form) =>
            {
                var edits = All(dialog).OfType<TextEdit>().ToDictionary(e => e.Name);
                server = edits["txtServer"].Text;
                edits["txtUsername"].Text = "user";
                validWithoutWarehouse = dialog.IsValid;
                edits["txtWarehouse"].Text = "COMPUTE_WH";
                validWithAll = dialog.IsValid;
                Click(form, "btnCancel");
            });
            // Result blocks this thread; it only returns because, after Cancel, ConnectAsync
            // finishes without needing this thread's context.
            var connected = wizard.ConnectAsync().Result;

            Assert.Equal("nosuchaccount.snowflakecomputing.com", server);
            Assert.False(validWithoutWarehouse);
            Assert.True(validWithAll);
            Assert.False(connected);
            // The warehouse was typed into the dialog, but Cancel leaves the wizard's settings
            // without it.
            Assert.Null(wizard.Settings.Warehouse);
        });
    }
}
