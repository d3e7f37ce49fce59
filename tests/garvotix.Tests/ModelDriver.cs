/*
 * Builds a real service graph in which one in-memory object answers all user interaction. It then
 * installs that graph by reflection as the program's static provider, so code resolving services
 * through Program sees it. Each driver owns a fresh temporary folder for model files, BPA rules
 * and preferences. Dispose clears the static provider, disposes the services and deletes the
 * folder. Dialogs stands in for the message, file, connection, status and preferences services: it
 * returns preset answers and records the titles of what was shown, which tests then assert on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Services;
using WelriTia.Shared.BPA;
using WelriTia.Shared.Services;
using WelriTia.UI.Services;

// The program's services are one static provider (Program.DI): tests that set it must not run side by side.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace garvotix.Tests;

/// <summary>
/// Builds the program's model services as its composition root joins them (model manager on 014's
/// handler factory, user options, BPA), with the user's answers to dialogs given by the test, and
/// makes them the program's services (Program.DI).
/// </summary>
internal sealed class ModelDriver : IDisposable
{
    /// <summary>
    /// A two-table model in BIM JSON: Sales with a Total measure, Product with a Products measure,
    /// and one relationship on ProductKey. Tests write it to disk or place it in a folder used as a
    /// server.
    /// </summary>
    public const string SalesBim = """
        {"name":"Sales","compatibilityLevel":1600,"model":{
          "tables":[
            {"name":"Sales","columns":[{"name":"Amount","dataType":"decimal","sourceColumn":"Amount"},{"name":"ProductKey","dataType":"int64","sourceColumn":"ProductKey"}],
             "measures":[{"name":"Total","expression":"SUM(Sales[Amount])"}]},
            {"name":"Product","columns":[{"name":"ProductKey","dataType":"int64","sourceColumn":"ProductKey"},{"name":"Name","dataType":"string","sourceColumn":"Name"}],
             "measures":[{"name":"Products","expression":"COUNTROWS(Product)"}]}],
          "relationships":[{"name":"SalesProduct","fromTable":"Sales","fromColumn":"ProductKey","toTable":"Product","toColumn":"ProductKey"}]}}
        """;

    /// <summary>
    /// A new GUID per driver keeps the folders of successive tests apart.
    /// </summary>
    public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvotix-model-" + Guid.NewGuid().ToString("N"));
    /// <summary>
    /// This one instance is registered under every dialog interface below, so a test sets Answer,
    /// Path or Server once and reads Shown afterwards.
    /// </summary>
    public readonly Dialogs Dialog = new();
    public readonly ServiceProvider Services;

    public ModelDriver()
    {
        Directory.CreateDirectory(Folder);
        var services = new ServiceCollection();
        // The same Dialog object is the singleton for six interfaces, so all services see the same
        // answers and write to the same record.
        services.AddSingleton<IMessageDialogService>(Dialog);
        services.AddSingleton<ISimpleMessageDialogService>(Dialog);
        services.AddSingleton<IFileDialogService>(Dialog);
        services.AddSingleton<IConnectionPromptService>(Dialog);
        services.AddSingleton<IStatusService>(Dialog);
        services.AddSingleton<IPreferencesProvider>(Dialog);
        // Transient services are created anew on each resolution, while the model manager is a
        // singleton, so every consumer works on the same open model.
        services.AddTransient<IUserOptionsService, UserOptionsService>();
        services.AddTransient<WelriTia.TOMWrapper.ITabularModelHandlerFactory, WelriTia.TOMWrapper.TabularModelHandlerFactory>();
        services.AddSingleton<WelriTia.TOMWrapper.IPpuWorkspaceCache, PpuWorkspaceCache>();
        services.AddSingleton<IModelManagerService, ModelManagerService>();
        // IModelHandlerProvider resolves to the same singleton instance as IModelManagerService,
        // not a second manager.
        services.AddSingleton<IModelHandlerProvider>(p => p.GetRequiredService<IModelManagerService>());
        // The user and machine rule folders point inside the driver's folder, so they are removed
        // with it.
        services.AddSingleton<IBpaRuleProvider>(new BpaRuleProvider(Path.Combine(Folder, "user"), Path.Combine(Folder, "machine")));
        services.AddSingleton<IBpaService, BpaService>();
        services.AddSingleton<IActionManager, WelriTia.UI.Services.Actions.ActionManager>();
        services.AddSingleton<WelriTia.UI.ViewModels.TabularExplorerViewModel>();
        services.AddSingleton<IPreferencesService>(new PreferencesService(Path.Combine(Folder, "preferences")));
        services.AddSingleton<WelriTia.UI.ViewModels.IPerspectiveEditorViewModel, WelriTia.UI.ViewModels.PerspectiveEditorViewModel>();
        PropertyGridTests.AddServices(services);
        Services = services.BuildServiceProvider();
        // Writes the private static field behind Program.DI. Dispose sets it back to null;
        // otherwise later code would resolve from a disposed provider.
        typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Services);
    }

    /// <summary>
    /// Casts to the concrete class so tests can reach its members, such as ModelPath.
    /// </summary>
    public ModelManagerService ModelManager => (ModelManagerService)Services.GetRequiredService<IModelManagerService>();

    /// <summary>
    /// Writes the JSON into the driver's folder under the given name, overwriting any file already
    /// there, and returns the full path.
    /// </summary>
    public string WriteBim(string name = "Sales.bim", string json = SalesBim)
    {
        var path = Path.Combine(Folder, name);
        File.WriteAllText(path, json);
        return path;
    }

    public void Dispose()
    {
        // The field is cleared before disposal, so nothing picks up a provider that is being torn
        // down.
        typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        Services.Dispose();
        // An IOException, for example from a file still held open, is ignored and leaves the
        // folder in temp.
        try { Directory.Delete(Folder, true); } catch (IOException) { }
    }

    /// <summary>The user: answers prompts with <see cref="Answer"/>, picks <see cref="Path"/> in file dialogs, and records what was shown.</summary>
    internal sealed class Dialogs : IMessageDialogService, IFileDialogService, IConnectionPromptService, IStatusService, IPreferencesProvider
    {
        /// <summary>
        /// Cancel by default, so an unplanned prompt backs out of the action that raised it.
        /// </summary>
        public DialogResult Answer = DialogResult.Cancel;
        /// <summary>
        /// While Path is null, every file dialog is cancelled; set it to choose a path.
        /// </summary>
        public string Path;
        public string Server, Database;
        public readonly List<string> Shown = new();
        /// <summary>
        /// Every consumer of IPreferencesProvider reads this one Preferences object, which has
        /// BackgroundBpa set to false.
        /// </summary>
        public Preferences Current { get; } = new Preferences { BackgroundBpa = false };

        public DialogResult ShowPrompt(string title, string message, MessageBoxButtons buttons, MessageBoxIcon icon) { Shown.Add(title); return Answer; }
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, string[] captions, System.Drawing.Icon icon) { Shown.Add(title); return Answer; }
        public DialogResult ShowCustomPrompt(string title, string message, DialogResult[] results, CustomButton[] buttons, System.Drawing.Icon icon) { Shown.Add(title); return Answer; }
        /// <summary>
        /// Runs the action at once on the calling thread with no wait form, so the work is done
        /// when the call returns.
        /// </summary>
        public void WaitAction(Action action, string userAction, string caption) => action();
        public IScriptOutputForm OutputForm => null;
        public bool WaitFormVisible { get; set; }
        public void ShowInformation(string title, string message, Action<string> customHyperlinkClickEventHandler = null) => Shown.Add(title);
        public void ShowWarning(string title, string message) => Shown.Add(title);
        /// <summary>
        /// Errors are recorded as title and message joined by ": ", the form the MCP test compares
        /// against.
        /// </summary>
        public void ShowError(string errorTitle, string errorMsg, Exception exception = null, string userAction = null, bool sensitiveMessage = false) => Shown.Add(errorTitle + ": " + errorMsg);
        /// <summary>
        /// This overload returns Cancel whatever Answer holds.
        /// </summary>
        public PromptResult ShowPrompt(string title, string message, PromptOptions buttons, PromptIcon icon) { Shown.Add(title); return PromptResult.Cancel; }
        public void SuspendWaitForm(Action action) => action();
        public T SuspendWaitForm<T>(Func<T> action) => action();

        /// <summary>
        /// Cancel is true exactly when Path is null, and every Open and Save variant below returns
        /// this same result.
        /// </summary>
        private FileDialogResult Pick() => new() { Cancel = Path == null, Path = Path };
        public FileDialogResult OpenModelFile() => Pick();
        public FileDialogResult OpenModelFolder() => Pick();
        public FileDialogResult Open(string caption, string defaultExt, string filter) => Pick();
        public FileDialogResult SaveAsFolder(bool showReuseSettingsCheckbox) => Pick();
        public FileDialogResult SaveAsFolder(string caption) => Pick();
        public FileDialogResult SaveAs(bool allowPbit, bool showReuseSettingsCheckbox) => Pick();
        public FileDialogResult SaveAs(string caption, string initialFileName, string defaultExt, string filter) => Pick();

        public bool ShowConnectionPrompt(TableImportSettings settings, ConnectionPromptConfiguration config = null)
        {
            // A null Server cancels the prompt. Otherwise the settings take Server and Database,
            // for example a folder path and "Sales" in the server-folder test.
            if (Server == null) return false;
            settings.Server = Server;
            settings.Database = Database;
            return true;
        }

        public string Status { get; set; }
        /// <summary>
        /// A write-only property: status text from BPA lands in the Bpa field, which tests read.
        /// </summary>
        public string StatusBpa { set => Bpa = value; }
        public string Bpa;
        public string StatusConnection { get; set; }
        public string StatusEditor { get; set; }
        public string StatusSelection { get; set; }
    }
}
