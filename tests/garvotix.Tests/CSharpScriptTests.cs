/*
 * UI tests for C# scripts in the main window. ScriptProgram builds the real service collection,
 * registers the test's own dialog, file dialog, preferences, script output and macro loader over
 * it, sets the provider into Program's private static field and creates the main window;
 * OnUiThread runs each test body inside one such program on the UI thread and disposes it
 * afterwards. Commands are driven by clicking bar items and pumping the message queue, and
 * asynchronous effects are polled for with WaitFor. The completion test calls the completion
 * manager directly, without any window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Microsoft.CodeAnalysis.Completion;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.UI.Controls;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The C# script document in the program's main window: opened from File > New, run on the open model
/// (one undo step, output shown), saved as a macro that runs from its menu item, and C# completion.
/// </summary>
[Collection(ProgramServices.Name)]
public class CSharpScriptTests
{
    /// <summary>
    /// The program's services as its composition root joins them, with the user's answers, the script
    /// output and the macro file of the test, and the main window (behind the licence check), on an STA
    /// thread that pumps messages while it waits.
    /// </summary>
    private sealed class ScriptProgram : IDisposable
    {
        /// <summary>
        /// A new temp folder for each program holds the model and macro files, and Dispose deletes
        /// it again.
        /// </summary>
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvotix-script-" + Guid.NewGuid().ToString("N"));
        public readonly ModelDriver.Dialogs Dialog = new();
        public readonly List<string> Output = new();
        public readonly ServiceProvider Services;
        public readonly Main Main;

        public ScriptProgram()
        {
            Directory.CreateDirectory(Folder);
            // Telemetry collection is switched off in the preferences this object supplies.
            Dialog.Current.CollectTelemetry = false;
            var services = new ServiceCollection();
            WelriTiaModule.ConfigureServices(services);
            // These registrations follow the module's own, and GetRequiredService resolves the
            // last registration of a service type, so the test's objects win.
            services.AddSingleton<IMessageDialogService>(Dialog);
            services.AddSingleton<IFileDialogService>(Dialog);
            services.AddSingleton<IPreferencesProvider>(Dialog);
            services.AddSingleton<IScriptOutputForm>(new OutputForm(Output));
            // Macros are read from and written to MacroActions.json in the test folder, which the
            // macro tests read back.
            services.AddSingleton<IMacroJsonLoader>(new MacroJsonLoader(Path.Combine(Folder, "MacroActions.json")));
            Services = services.BuildServiceProvider();
            // Program.DI resolves through this private static field, so it must be set before
            // CreateMain; Dispose clears it again.
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Services);
            Main = Program.CreateMain();
            // Commands run through the window's message queue.
            _ = Main.Handle;
        }

        public T Get<T>() => Services.GetRequiredService<T>();
        /// <summary>
        /// Bar items are private fields of Main read by field name; the cast throws if the field
        /// holds another item type.
        /// </summary>
        public T Item<T>(string name) where T : BarItem => (T)typeof(Main).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Main);
        /// <summary>
        /// Null when no document is open or the current document isn't a C# script.
        /// </summary>
        public CsharpScriptView Script => Get<IViewService>().CurrentDocument as CsharpScriptView;

        public void OpenSales()
        {
            var bim = Path.Combine(Folder, "Sales.bim");
            // The sample Sales model is written to the folder first, because it is opened from a
            // file.
            File.WriteAllText(bim, ModelDriver.SalesBim);
            Get<IModelManagerService>().OpenFromFile(bim, true);
        }

        /// <summary>A click on the command, as the user makes it once the menus were refreshed.</summary>
        public void Click(string item)
        {
            // Invalidate refreshes the item states, so Enabled reflects the current document
            // before the check.
            Main.UILinker.Invalidate();
            var barItem = Item<BarItem>(item);
            Assert.True(barItem.Enabled, item + " is enabled");
            barItem.PerformClick();
            // The command runs once the window's queue serves what the click posted to it.
            for (var i = 0; i < 20; i++)
            {
                // Twenty rounds of DoEvents with 5 ms sleeps give the posted command about 100 ms
                // to run; slower work is awaited with WaitFor.
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void WaitFor(Func<bool> done)
        {
            // Polls for up to 60 seconds, pumping messages every 10 ms so that UI-thread work can
            // finish meanwhile.
            var until = DateTime.Now.AddSeconds(60);
            while (!done() && DateTime.Now < until)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            // On timeout the message lists the dialogs shown, the macro items on the bar, the
            // macro service's status and count, and the script engine's macro errors read by
            // reflection.
            Assert.True(done(), "done in time; shown: " + string.Join(" | ", Dialog.Shown) + " items: " + string.Join(",", Main.BarManager.Items.OfType<BarItem>().Where(i => i.Name?.StartsWith("Macro") == true).Select(i => i.Name + "=" + i.Caption)) + " status " + Get<IMacrosService>().Status + " n=" + Get<IMacrosService>().Macros.Count + " errors=" + string.Join(";", ((ScriptEngine)typeof(MacrosService).GetField("scriptEngine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Get<IMacrosService>())).MacroErrors ?? new List<string>()));
        }

        public void Dispose()
        {
            // The window is disposed before the provider it resolved services from, and the static
            // field is cleared so later tests in the collection don't get a disposed provider.
            Main.Dispose();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            Services.Dispose();
            // An IOException while deleting the folder is swallowed so that cleanup can't fail the
            // test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Records the text of each shown object in the program's Output list, which the tests poll.
    /// </summary>
    private sealed class OutputForm(List<string> shown) : IScriptOutputForm
    {
        public void Reset() { }
        public void ShowObject(object value, string caption) => shown.Add(value?.ToString());
    }

    /// <summary>
    /// Each call builds a new program inside the UI-thread job, so every test gets its own window,
    /// services and folder.
    /// </summary>
    private static void OnUiThread(Action<ScriptProgram> job) => UiThread.Run(() =>
    {
        using var program = new ScriptProgram();
        job(program);
    });

    [Fact]
    public void New_script_command_opens_a_script_document()
    {
        OnUiThread(p =>
        {
            p.Click("FileNewCSharpScript");
            Assert.NotNull(p.Script);
            Assert.Contains(p.Script, p.Get<IViewService>().Documents);
            // A new script document starts out unchanged.
            Assert.False(p.Script.IsDirty);
        });
    }

    [Fact]
    public void Script_run_from_its_document_renames_a_measure_as_one_undo_step_and_shows_its_output()
    {
        OnUiThread(p =>
        {
            p.OpenSales();
            p.Click("FileNewCSharpScript");
            p.Script.Text = "var m = Model.Tables[\"Sales\"].Measures[\"Total\"];\nm.Name = \"Revenue\";\nm.FormatString = \"0.00\";\nOutput(m.Name);";
            var model = p.Get<IModelManagerService>().ModelHandler.Model;

            p.Click("CSharpRunScript");
            // The run is over once either a dialog or some output appears; an empty dialog list
            // then shows it succeeded.
            p.WaitFor(() => p.Dialog.Shown.Count > 0 || p.Output.Count > 0);
            Assert.Empty(p.Dialog.Shown);
            Assert.Equal("Revenue", model.Tables["Sales"].Measures[0].Name);
            Assert.Contains(p.Output, o => o.Contains("Revenue"));

            // One Undo reverts both the rename and the format string, which shows the script ran
            // as a single undo step.
            p.Get<IModelManagerService>().ModelHandler.UndoManager.Undo();
            Assert.Equal("Total", model.Tables["Sales"].Measures[0].Name);
            Assert.Null(model.Tables["Sales"].Measures[0].FormatString);
        });
    }

    [Fact]
    public void Script_that_does_not_compile_is_reported_and_changes_nothing()
    {
        OnUiThread(p =>
        {
            p.OpenSales();
            p.Click("FileNewCSharpScript");
            // Assigning an int to the string Name makes the script fail to compile.
            p.Script.Text = "Model.Tables[\"Sales\"].Measures[\"Total\"].Name = 1;";

            p.Click("CSharpRunScript");
            p.WaitFor(() => p.Dialog.Shown.Count > 0);
            Assert.StartsWith(WelriTia.UI.Resources.Strings.CSharpScriptCompilationFailedTitle, Assert.Single(p.Dialog.Shown));
            // The error is listed for the Messages window at the assigned value.
            var error = Assert.Single(p.Script.Messages);
            Assert.Equal("Error", error.Type.ToString());
            Assert.Equal(0, error.Line);
            // The failed run left the measure's name as it was.
            Assert.Equal("Total", p.Get<IModelManagerService>().ModelHandler.Model.Tables["Sales"].Measures[0].Name);
        });
    }

    [Fact]
    public void Script_saved_as_macro_runs_from_its_menu_item()
    {
        OnUiThread(p =>
        {
            p.OpenSales();
            var macros = (MacrosService)p.Get<IMacrosService>();
            // The macro service is loaded, and the test waits for it before any macro is saved.
            var load = macros.LoadAsync(p.Get<WelriTia.UI.Services.Actions.IActionCreator>());
            p.WaitFor(() => load.IsCompleted);
            // EditProperties takes the place of the properties prompt: it names the macro and
            // returns true to accept.
            macros.EditProperties = m => { m.Name = "Rename total"; return true; };
            p.Click("FileNewCSharpScript");
            p.Script.Text = "Model.Tables[\"Sales\"].Measures[\"Total\"].Name = \"Revenue\";";

            p.Click("CSharpSaveAsMacro");
            Assert.Equal("Rename total", p.Script.Caption);
            // Saving renames the document after the macro and writes the macro into the test's
            // MacroActions.json.
            Assert.Contains("Rename total", File.ReadAllText(Path.Combine(p.Folder, "MacroActions.json")));

            BarItem item = null;
            // The menu item appears asynchronously, so the test polls for a bar item whose caption
            // is the macro name.
            p.WaitFor(() => (item = p.Main.BarManager.Items.OfType<BarItem>().FirstOrDefault(i => i.Caption == "Rename total")) != null);
            item.PerformClick();
            // The rename is polled for rather than asserted right after the click.
            p.WaitFor(() => p.Get<IModelManagerService>().ModelHandler.Model.Tables["Sales"].Measures[0].Name == "Revenue");
        });
    }

    [Fact]
    public void Save_as_macro_dialog_disables_OK_while_the_name_is_blank()
    {
        OnUiThread(p =>
        {
            p.OpenSales();
            var load = p.Get<IMacrosService>().LoadAsync(p.Get<WelriTia.UI.Services.Actions.IActionCreator>());
            p.WaitFor(() => load.IsCompleted);
            p.Click("FileNewCSharpScript");
            p.Script.Text = "Info(\"x\");";
            bool? okWhenBlank = null, okWhenNamed = null;
            // The handler runs when the save dialog opens during the CSharpSaveAsMacro click
            // below; it blanks the name and records OK's state, then enters a name and records it
            // again.
            PreferencesTests.WhenShown<SaveMacroDialog>((_, form) =>
            {
                var name = CommandsTests.Window.All(form).OfType<DevExpress.XtraEditors.TextEdit>().Single(t => t.Name == "txtName");
                var ok = CommandsTests.Window.All(form).OfType<DevExpress.XtraEditors.SimpleButton>().Single(b => b.Text == "OK");
                name.Text = "";
                okWhenBlank = ok.Enabled;
                name.Text = "Say x";
                okWhenNamed = ok.Enabled;
                // If OK stayed disabled, the form is closed so the modal dialog can't block the
                // test.
                if (ok.Enabled) ok.PerformClick(); else form.Close();
            });

            p.Click("CSharpSaveAsMacro");
            // okWhenBlank stays null if the dialog never opened, and Assert.False fails on null as
            // well.
            Assert.False(okWhenBlank);
            Assert.True(okWhenNamed);
            Assert.Equal("Say x", p.Script.Caption);
            Assert.Contains("\"Say x\"", File.ReadAllText(Path.Combine(p.Folder, "MacroActions.json")));
        });
    }

    [Fact]
    public async System.Threading.Tasks.Task Completion_offers_the_members_of_the_script_globals_and_the_model()
    {
        var text = "Model.";
        var result = await CSharpAutoCompleteManager.GetCompletionsAsync(text, text.Length, CompletionTrigger.CreateInsertionTrigger('.'));
        Assert.True(result.Trigger);
        Assert.Contains(result.Items, i => i.DisplayText == "Tables");

        var change = await CSharpAutoCompleteManager.GetChangeAsync(result, result.Items.First(i => i.DisplayText == "Tables"));
        Assert.Equal("Tables", change.NewText);
        // The change starts at offset 6, the end of "Model.", so "Tables" is inserted without
        // touching the prefix.
        Assert.Equal(text.Length, change.Span.Start);
    }
}
