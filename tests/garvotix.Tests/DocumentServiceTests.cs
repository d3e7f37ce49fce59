/*
 * Runs the C# script service, find and replace, calendar validation, the DAX package manager and
 * the macro service against small models built in memory. Each test makes its own model through
 * NewModel, whose undo stack starts empty, so undo counts reflect only the test's own steps.
 * Script tests pass a Dialogs stub that records every prompt message and returns a preset answer,
 * so a test chooses keep or revert without any window opening. Package and macro tests work in
 * unique temporary paths, which are deleted in finally blocks. MacroTests builds a second service
 * on the same JSON file to show that a saved macro loads again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Forms;
using DaxLib.Packaging;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.Shared.Models;
using WelriTia.Shared.Scripting;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.Views.MultiCalendarManager.Models;
using WelriTia.UI.Views.MultiCalendarManager.Services;
using WelriTia.UI.Views.MultiCalendarManager.State;
using Xunit;
using Table = WelriTia.TOMWrapper.Table;
using Measure = WelriTia.TOMWrapper.Measure;
using Model = WelriTia.TOMWrapper.Model;

namespace garvotix.Tests;

/// <summary>
/// The services behind the C# script document, find and replace, the calendar manager and the DAX
/// package manager, wired as the composition root wires them.
/// </summary>
public class DocumentServiceTests
{
    /// <summary>
    /// Builds a model at compatibility level 1702 with a Sales table and a Total measure over
    /// Sales[Amount], which the search tests match against.
    /// </summary>
    private static (ITabularModelHandler handler, Table table) NewModel()
    {
        var handler = new TabularModelHandlerFactory().FromNewModel(1702, name: "Docs");
        var table = Table.CreateNew(handler.Model, "Sales");
        Measure.CreateNew(table, "Total", "SUM(Sales[Amount])");
        // Clearing the stack drops the setup steps, so UndoSize is 0 before a test acts; the
        // failed-compile test asserts exactly that.
        handler.UndoManager.Clear();
        return (handler, table);
    }

    /// <summary>
    /// Returns the Dialogs stub with the service so a test can set Answer and read Prompts.
    /// </summary>
    private static (CSharpScriptExecutionService service, Dialogs dialogs) NewScriptService()
    {
        var dialogs = new Dialogs();
        return (new CSharpScriptExecutionService(new ScriptEngine(), new Output(), dialogs), dialogs);
    }

    [Fact]
    public async Task Script_changes_the_model_as_one_undo_step()
    {
        var (handler, table) = NewModel();
        var (service, _) = NewScriptService();

        // The script makes two edits, a new measure and a description; UndoSize 1 afterwards shows
        // that they were grouped into one undo step.
        var ran = await service.RunAsync(handler, null, "var t = Model.Tables[\"Sales\"];\nMeasure.CreateNew(t, \"Twice\", \"[Total] * 2\");\nt.Measures[\"Total\"].Description = \"sum\";", true, "My script");

        Assert.True(ran);
        Assert.Equal("[Total] * 2", table.Measures["Twice"].Expression);
        Assert.Equal(1, handler.UndoManager.UndoSize);
        // A single Undo removes the new measure and also clears the description, so both edits
        // belonged to the same step.
        handler.UndoManager.Undo();
        Assert.False(table.Measures.Contains("Twice"));
        Assert.Null(table.Measures["Total"].Description);
    }

    [Fact]
    public async Task Script_that_does_not_compile_reports_its_errors_and_changes_nothing()
    {
        var (handler, table) = NewModel();
        var (service, _) = NewScriptService();
        ScriptCompilationFailedEventArgs failed = null;
        service.ScriptCompilationFailed += (s, e) => failed = e;

        // The first script line is valid C#, but compilation fails on the second, so nothing runs:
        // no measure X is created and no undo step is added.
        Assert.False(await service.RunAsync(handler, null, "Measure.CreateNew(Model.Tables[\"Sales\"], \"X\", \"1\");\nthis is not C#", true, "Broken"));

        Assert.NotNull(failed);
        Assert.Contains(failed.CompilerErrors, e => !e.IsWarning);
        Assert.False(table.Measures.Contains("X"));
        Assert.Equal(0, handler.UndoManager.UndoSize);
    }

    /// <summary>
    /// With undoErrors true, the measure created before the throw is rolled back; with undoErrors
    /// false, it stays in the model.
    /// </summary>
    [Theory]
    [InlineData(true, false)]
    [InlineData(false, true)]
    public async Task Failing_script_keeps_or_rolls_back_its_changes_as_chosen(bool undoErrors, bool measureKept)
    {
        var (handler, table) = NewModel();
        var (service, _) = NewScriptService();
        ScriptExecutionFailedEventArgs failed = null;
        service.ScriptExecutionFailed += (s, e) => failed = e;

        Assert.False(await service.RunAsync(handler, null, "Measure.CreateNew(Model.Tables[\"Sales\"], \"X\", \"1\");\nthrow new InvalidOperationException(\"stop\");", undoErrors, "Throws"));

        // The failure event carries the thrown exception's message and the exception object
        // itself.
        Assert.Equal("stop", failed.Message);
        Assert.IsType<InvalidOperationException>(failed.Exception);
        Assert.Equal(measureKept, table.Measures.Contains("X"));
    }

    [Fact]
    public async Task Script_preview_reverts_the_changes_when_the_user_chooses_revert()
    {
        var (handler, table) = NewModel();
        var (service, dialogs) = NewScriptService();
        // Abort is the answer this test uses to choose revert in the preview prompt; the call then
        // returns false and the measure is removed.
        dialogs.Answer = DialogResult.Abort;

        Assert.False(await service.RunWithPreviewAsync(handler, null, "Measure.CreateNew(Model.Tables[\"Sales\"], \"X\", \"1\");", "Preview", null, true));

        // Exactly one prompt is shown, and its text mentions the kind of object that was changed.
        Assert.Contains("Measure", dialogs.Prompts.Single());
        Assert.False(table.Measures.Contains("X"));
    }

    [Fact]
    public void Find_all_lists_names_and_expressions_that_hold_the_text()
    {
        var (handler, table) = NewModel();
        Measure.CreateNew(table, "Average", "AVERAGE(Sales[Amount])");
        // FindReplaceService reads the model through Provider, which always reports a loaded
        // model.
        var service = new FindReplaceService(new Provider(handler));

        service.FindAll("amount", new SearchOptions(properties: SearchProperty.Names | SearchProperty.Expressions));
        var hits = service.LastMatches.Select(m => (m.Object.Name, m.Property, m.Match.Column)).ToList();
        // Columns are 1-based: in "SUM(Sales[Amount])" the A of Amount sits at 0-based index 10,
        // giving column 11; in "AVERAGE(Sales[Amount])" it sits at index 14, giving 15. No measure
        // name contains "amount", so only the expressions match, and the default search ignores
        // case.
        Assert.Equal(new[] { ("Total", "Expression", 11), ("Average", "Expression", 15) }, hits);

        // Both expressions contain "Amount" with a capital A, so a case-sensitive search for
        // "amount" finds nothing.
        service.FindAll("amount", new SearchOptions(caseSensitive: true, properties: SearchProperty.Expressions));
        Assert.Empty(service.LastMatches);

        // The ^ anchors the pattern to the start, so only Total's expression, which begins with
        // SUM(, matches.
        service.FindAll(@"^SUM\(", new SearchOptions(searchMode: SearchMode.RegEx));
        Assert.Equal("Total", Assert.Single(service.LastMatches).Object.Name);

        // In Dynamic LINQ mode the search text is a predicate evaluated on each object, not text
        // to look for.
        service.FindAll("Name.StartsWith(\"Av\")", new SearchOptions(searchMode: SearchMode.DynamicLinq));
        Assert.Equal("Average", Assert.Single(service.LastMatches).Object.Name);

        // Empty search text gives no matches at all.
        service.FindAll("", new SearchOptions());
        Assert.Empty(service.LastMatches);
    }

    [Fact]
    public void Replace_all_in_an_editor_is_one_undo_step()
    {
        var editor = new ScintillaNET.Scintilla { Text = "SUM(Sales[Amount]) + SUM(Sales[Amounts])" };
        var replacer = new ScintillaFindReplace();

        // Whole-word matching skips "Amounts", so only one of the two occurrences is replaced and
        // the count is 1.
        Assert.Equal(1, replacer.ReplaceAll(editor, "Amount", "Qty", new StringSearchOptions(wholeWord: true)));
        Assert.Equal("SUM(Sales[Qty]) + SUM(Sales[Amounts])", editor.Text);
        // One Undo restores the original text.
        editor.Undo();
        Assert.Equal("SUM(Sales[Amount]) + SUM(Sales[Amounts])", editor.Text);
    }

    [Fact]
    public void Calendar_flags_a_partial_unit_without_its_parent_and_a_column_in_two_categories()
    {
        var validation = new CalendarValidationService(new TimeUnitMetadataService());
        var builder = new VGridBuilderService();
        var state = new VGridState();
        // BuildVGridRows fills state.LeafRowsByUnit; the row view models below take their captions
        // from these rows.
        builder.BuildVGridRows(state, new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit(), new DevExpress.XtraEditors.Repository.RepositoryItemComboBox(), new DevExpress.XtraEditors.Repository.RepositoryItemComboBox());
        var month = new TimeUnitRowViewModel { TimeUnit = TimeUnit.MonthOfQuarter, TimeUnitDisplay = state.LeafRowsByUnit[TimeUnit.MonthOfQuarter].Properties.Caption };
        month.SetCalendarColumn("Fiscal", "MonthNo");
        var year = new TimeUnitRowViewModel { TimeUnit = TimeUnit.Year, TimeUnitDisplay = state.LeafRowsByUnit[TimeUnit.Year].Properties.Caption };
        var units = new BindingList<TimeUnitRowViewModel> { month, year };
        var byUnit = new Dictionary<TimeUnit, TimeUnitRowViewModel> { [TimeUnit.MonthOfQuarter] = month, [TimeUnit.Year] = year };
        // Builds state.CalendarData with one row per calendar; "Fiscal" is the only one, so it is
        // row 0, the index passed to the checks below.
        builder.BuildVGridData(state, new List<string> { "Fiscal" }, units, byUnit);

        // Month of quarter needs the quarter (or year + quarter of year, ...).
        Assert.NotNull(validation.ValidateTimeUnitDependency("Fiscal", TimeUnit.MonthOfQuarter, state, 0));
        // Year needs no other unit, so its check returns null, meaning no problem was found.
        Assert.Null(validation.ValidateTimeUnitDependency("Fiscal", TimeUnit.Year, state, 0));
        // Writes a value into the Quarter cell of row 0, using the key GetFieldKey derives from
        // the Quarter caption; with a quarter present, month of quarter passes.
        state.CalendarData.Rows[0][builder.GetFieldKey(state.LeafRowsByUnit[TimeUnit.Quarter].Properties.Caption)] = "QuarterKey";
        Assert.Null(validation.ValidateTimeUnitDependency("Fiscal", TimeUnit.MonthOfQuarter, state, 0));

        // MonthNo is a month in "Fiscal": mapping it as a year in "Gregorian" is flagged.
        Assert.Null(validation.ValidateCrossCalendarCategoryConsistency("Gregorian", TimeUnit.MonthOfYear, "MonthNo", 1, state, units));
        year.SetCalendarColumn("Gregorian", "MonthNo");
        // MonthNo is now a month in Fiscal and also a year in Gregorian, so the check flags the
        // mismatch. Mapping it as MonthOfYear earlier stayed in the same month category and
        // passed.
        Assert.NotNull(validation.ValidateCrossCalendarCategoryConsistency("Gregorian", TimeUnit.Year, "MonthNo", 1, state, units));
    }

    [Fact]
    public async Task Package_functions_are_installed_updated_and_removed_as_undo_steps()
    {
        // A unique folder keeps parallel runs apart; the finally block deletes it.
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-pkg-" + Guid.NewGuid().ToString("N"));
        var (handler, _) = NewModel();
        var manager = new DaxPackageManagerService(new DaxPackageCacheService(folder));
        // Key builds the package key; its ToFilename(".zip") gives the name under which Cache
        // stores the package.
        Te3PackageKey Key(string version) => new(manager.Provider, PackageId.Parse("Lib.Math"), PackageVersion.Parse(version));
        // Builds a package zip that holds a single TMDL document and writes it into the folder
        // given to the cache service.
        void Cache(string version, string tmdl)
        {
            Directory.CreateDirectory(folder);
            using var stream = PackageBuilder.Create("Lib.Math", version).WithAuthors(["Ann"]).WithDescription("math")
                .AddDocument(LibraryDocument.Create("functions.tmdl", tmdl)).Build();
            using var file = File.Create(Path.Combine(folder, Key(version).ToFilename(".zip")));
            stream.CopyTo(file);
        }
        try
        {
            Cache("1.0.0", "createOrReplace\n\tfunction 'Lib.Math.Add' = (a, b) => a + b\n\tfunction 'Lib.Math.Neg' = (a) => -a\n");
            // Version 1.1.0 has no Neg and swaps the operands of Add, so an upgrade shows as one
            // function with body "b + a".
            Cache("1.1.0", "createOrReplace\n\tfunction 'Lib.Math.Add' = (a, b) => b + a\n");

            var installed = await manager.InstallAsync(handler, Key("1.0.0"));
            Assert.Equal(new[] { "Lib.Math.Add", "Lib.Math.Neg" }, installed.Select(f => f.Name));
            Assert.Equal("1.0.0", Assert.Single(manager.GetInstalledPackages(handler.Model)).Version.ToNormalizedString());

            // After installing 1.1.0 only Add remains; the Split takes the text after "=> " to
            // check its body.
            await manager.InstallAsync(handler, Key("1.1.0"));
            Assert.Equal("b + a", Assert.Single(handler.Model.Functions).Expression.Split(new[] { "=> " }, StringSplitOptions.None).Last());
            // One Undo brings back both 1.0.0 functions, so the whole upgrade was a single undo
            // step.
            handler.UndoManager.Undo();
            Assert.Equal(2, handler.Model.Functions.Count);

            // Remove returns the number of functions it deleted, here the two restored by the
            // Undo, and with them the installed-package record.
            Assert.Equal(2, manager.Remove(handler, PackageId.Parse("Lib.Math")));
            Assert.Empty(handler.Model.Functions);
            Assert.Empty(manager.GetInstalledPackages(handler.Model));
        }
        finally { Directory.Delete(folder, true); }
    }

    /// <summary>
    /// The model counts as always loaded; the events have empty accessors, so subscribing to them
    /// does nothing.
    /// </summary>
    private class Provider(ITabularModelHandler handler) : IModelHandlerProvider
    {
        public ITabularModelHandler ModelHandler => handler;
        public bool IsModelLoaded => true;
        public event EventHandler<ModelLoadedEventArgs> ModelLoaded { add { } remove { } }
        public event EventHandler<EventArgs> ModelUnloaded { add { } remove { } }
    }

    private class Output : IScriptOutputForm
    {
        public void ShowObject(object value, string caption) { }
        public void Reset() { }
    }

    private class Dialogs : IMessageDialogService
    {
        public DialogResult Answer { get; set; } = DialogResult.OK;
        public List<string> Prompts { get; } = new();
        public IScriptOutputForm OutputForm => null;
        public bool WaitFormVisible { get; set; }
        /// <summary>
        /// Both custom-prompt overloads record the message and return Answer, which is how a test
        /// picks keep or revert.
        /// </summary>
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, string[] captions, Icon icon) { Prompts.Add(message); return Answer; }
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, CustomButton[] buttons, Icon icon) { Prompts.Add(message); return Answer; }
        /// <summary>
        /// This overload returns Answer without recording the message.
        /// </summary>
        public DialogResult ShowPrompt(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon) => Answer;
        /// <summary>
        /// Wait actions and suspended wait forms run inline on the calling thread.
        /// </summary>
        public void WaitAction(Action action, string userAction, string caption) => action();
        public void ShowInformation(string title, string message, Action<string> customHyperlinkClickEventHandler = null) => Prompts.Add(message);
        public void ShowWarning(string title, string message) => Prompts.Add(message);
        public void ShowError(string errorTitle, string errorMsg, Exception exception = null, string userAction = null, bool sensitiveMessage = false) => Prompts.Add(errorMsg);
        public PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon) => default;
        public void SuspendWaitForm(Action action) => action();
        public T SuspendWaitForm<T>(Func<T> action) => action();
    }
}

/// <summary>A script saved as a macro is stored in MacroActions.json and comes back as a menu item that runs it.</summary>
public class MacroTests
{
    [Fact]
    public async Task Script_saved_as_macro_runs_from_its_item()
    {
        var path = Path.Combine(Path.GetTempPath(), "garvotix-macros-" + Guid.NewGuid().ToString("N") + ".json");
        try
        {
            // With Policies.None, macros are reported as enabled once loading finishes.
            var service = new MacrosService(new MacroJsonLoader(path), new ScriptEngine(), Policies.None);
            await service.LoadAsync(new Items());
            Assert.True(service.MacrosEnabled);
            // EditProperties takes the place of the macro properties dialog: it sets the name and
            // valid contexts, and returning true accepts them.
            service.EditProperties = m => { m.Name = "Tools\\Add total"; m.ValidContexts = WelriTia.Shared.Interaction.Context.Table; return true; };
            var id = service.SaveAsNewMacro("Measure.CreateNew(Model.Tables[\"Sales\"], \"Total\", \"1\");");
            service.EditProperties = _ => false;
            // When EditProperties returns false the save is cancelled and SaveAsNewMacro returns
            // -1.
            Assert.Equal(-1, service.SaveAsNewMacro("Info(\"cancelled\");"));
            // Overwrites the macro with this id with a new script body; the item loaded later runs
            // this version.
            Assert.True(service.SaveMacro("Measure.CreateNew(Model.Tables[\"Sales\"], \"Total\", \"2\");", ref id, true));

            // The next start loads the saved macro and creates its item.
            var items = new Items();
            // A fresh service reading the same file shows that the macro was written to disk and
            // creates its menu item during LoadAsync.
            await new MacrosService(new MacroJsonLoader(path), new ScriptEngine(), Policies.None).LoadAsync(items);
            var item = Assert.Single(items.Created);
            Assert.Equal((id, "Tools\\Add total", WelriTia.Shared.Interaction.Context.Table), (item.id, item.name, item.contexts));

            var handler = new TabularModelHandlerFactory().FromNewModel(1600, name: "Macro");
            var sales = Table.CreateNew(handler.Model, "Sales");
            // The stored enabled and execute delegates are called with a null selection; running
            // the macro creates Total with the saved expression "2".
            Assert.True(item.enabled(null, handler.Model));
            item.execute(null, handler.Model);
            Assert.Equal("2", sales.Measures["Total"].Expression);
        }
        finally { File.Delete(path); }
    }

    private class Items : IMacroActionCreator
    {
        /// <summary>
        /// Records the arguments of every CreateMacroItem call so the test can call the delegates
        /// it was given.
        /// </summary>
        public List<(int id, string name, Func<WelriTia.Shared.Interaction.Selection, Model, bool> enabled, Action<WelriTia.Shared.Interaction.Selection, Model> execute, WelriTia.Shared.Interaction.Context contexts)> Created { get; } = new();
        public void CreateMacroItem(int id, string name, Func<WelriTia.Shared.Interaction.Selection, Model, bool> enabled, Action<WelriTia.Shared.Interaction.Selection, Model> execute, WelriTia.Shared.Interaction.Context validContexts, string toolTip = null)
            => Created.Add((id, name, enabled, execute, validContexts));
        public void UpdateMacroItemName(int id, string newName) { }
        public void DeleteMacroItem(int id) { }
        public void RemoveUnassignedMacroItems() { }
    }
}
