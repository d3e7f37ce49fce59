/*
 * Runs the program's real start against a temporary preferences folder. The Window helper builds
 * the service container from the program's module, swaps in folder-based preferences, a WelriTia 2
 * settings import pointed at the folder, and a scripted dialog service, then installs that
 * container as the program's static service provider before it creates and shows the main window.
 * Tests click bar commands by name, pump the message loop so the handlers run, and then check
 * documents, files and the dialogs that were shown. Dispose resets the static state so the next
 * window in the collection starts from nothing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The main window's File and Edit commands on documents and the model's undo, and the WelriTia 2 settings
/// offered at start, in the program as its composition root builds it (preferences in a temporary folder,
/// the user's answers given by the test), behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class CommandsTests
{
    /// <summary>The program's start: its services (preferences in a folder) and main window, shown; the user answers prompts as the test sets.</summary>
    internal sealed class Window : IDisposable
    {
        /// <summary>
        /// Serves as both the message dialog and the file dialog service. Tests set Answer and Path
        /// on it beforehand and read Shown afterwards to see what was displayed.
        /// </summary>
        public readonly ModelDriver.Dialogs Dialog = new();
        public readonly string Folder;
        public readonly Main Main;
        private readonly ServiceProvider services;
        /// <summary>
        /// True only when the constructor created Folder itself. Only then does Dispose delete it,
        /// so a folder passed in by InFolder survives for a second start on the same preferences.
        /// </summary>
        private readonly bool ownFolder;

        /// <summary>Preferences in <paramref name="folder"/> (a new temporary folder, deleted at the end, when none is given); the user answers prompts with <paramref name="answer"/>.</summary>
        public Window(string folder = null, DialogResult answer = DialogResult.Cancel)
        {
            ownFolder = folder == null;
            Folder = folder ?? Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "garvotix-window-" + Guid.NewGuid().ToString("N"))).FullName;
            Dialog.Answer = answer;
            var collection = new ServiceCollection();
            WelriTiaModule.ConfigureServices(collection);
            // Replace removes the module's registration for the service type and puts this
            // instance in its place, so preferences load from and save to Folder.
            collection.Replace(ServiceDescriptor.Singleton<IPreferencesService>(new PreferencesService(Folder)));
            // WelriTia 2 as installed in the test's folder (its settings in WelriTia\Preferences.json)
            collection.Replace(ServiceDescriptor.Transient(p => new WelriTia2SettingsImport(Folder, p.GetRequiredService<IPreferencesService>())));
            // These are added after the module's own registrations, and the container resolves a
            // single service from its last registration, so the scripted dialogs are the ones
            // handed out.
            collection.AddSingleton<IMessageDialogService>(Dialog);
            collection.AddSingleton<IFileDialogService>(Dialog);
            services = collection.BuildServiceProvider();
            // The program resolves everything through this private static field, so it is set by
            // reflection before CreateMain. Program.DI and the main window then read from this
            // container.
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, services);
            // Clears the static UI preferences so nothing held by an earlier window carries into
            // this one.
            UiPreferences.Current = null;
            Program.DI<IPreferencesProvider>().Current.CollectTelemetry = false;
            Main = Program.CreateMain();
            Main.Show();
            // Handles the messages queued while the window was shown. A start-up prompt, such as
            // the WelriTia 2 import, therefore already appears in Dialog.Shown when the
            // constructor returns.
            Pump();
        }

        public IViewService Views => Program.DI<IViewService>();
        public IModelManagerService Models => Program.DI<IModelManagerService>();

        /// <summary>
        /// Single throws when no bar item, or more than one, has that name.
        /// </summary>
        public BarItem Item(string name) => Main.BarManager.Items.Cast<BarItem>().Single(i => i.Name == name);

        /// <summary>A click on the command as the user makes it once the menus were refreshed; false when it is disabled.</summary>
        public bool Click(string name)
        {
            // Invalidating the linker first makes each item's Enabled reflect the current model
            // and document, so the check below does not read a stale state.
            Main.UILinker.Invalidate();
            var item = Item(name);
            if (!item.Enabled) return false;
            item.PerformClick();
            Pump();
            return true;
        }

        /// <summary>Opens the main menu <paramref name="menu"/> and its sub-menu <paramref name="item"/> as the user does; the entries shown.</summary>
        public List<ToolStripMenuItem> OpenMenu(string menu, string item)
        {
            // Menu entries are matched by the Name of the bar item behind the link in their Tag,
            // not by their display text.
            static ToolStripMenuItem Find(ToolStripItemCollection items, string name) =>
                items.OfType<ToolStripMenuItem>().Single(t => (t.Tag as BarItemLink)?.Item.Name == name);
            var top = Find(All(Main).OfType<MenuStrip>().Single().Items, menu);
            top.ShowDropDown();
            var sub = Find(top.DropDownItems, item);
            Assert.True(sub.Enabled, item + " is enabled");
            sub.ShowDropDown();
            Pump();
            return sub.DropDownItems.OfType<ToolStripMenuItem>().ToList();
        }

        /// <summary>
        /// Yields every descendant control depth-first, each parent before its children.
        /// </summary>
        public static IEnumerable<Control> All(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        public static void Pump()
        {
            // Twenty rounds of DoEvents with a 5 ms sleep, about 100 ms in all, let posted
            // messages and the messages they post in turn be handled.
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        /// <summary>Closes the open menus (a menu left open would keep the menu mode of the strips for the next window).</summary>
        public void CloseMenus()
        {
            foreach (var menu in All(Main).OfType<MenuStrip>().SelectMany(m => m.Items.OfType<ToolStripMenuItem>())) menu.HideDropDown();
            Pump();
        }

        public void Dispose()
        {
            // Menus are closed while the window still exists. The service provider field is
            // cleared only after Main is disposed and before the container itself is disposed.
            CloseMenus();
            Main.Dispose();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            UiPreferences.Current = null;
            services.Dispose();
            // A folder that cannot be removed because of an IOException is left behind without
            // failing the test.
            if (ownFolder) try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    /// <summary>
    /// Gives the job a new empty folder under the temp path and deletes it afterwards, even when
    /// the job throws.
    /// </summary>
    internal static void InFolder(Action<string> job)
    {
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-commands-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try { job(folder); }
        finally { try { Directory.Delete(folder, true); } catch (IOException) { } }
    }

    [Fact]
    public void First_start_offers_the_WelriTia2_settings_and_a_second_start_does_not()
    {
        InFolder(folder =>
        {
            Directory.CreateDirectory(Path.Combine(folder, "WelriTia"));
            // The import reads this file from WelriTia under the folder. One setting is switched
            // on so the test can see it carried over.
            File.WriteAllText(Path.Combine(folder, "WelriTia", "Preferences.json"), """{"IgnoreLineageTags": true}""");
            using (var first = new Window(folder, DialogResult.Yes))
            {
                Assert.Equal([Strings.WelriTia2ImportTitle], first.Dialog.Shown);
                Assert.True(Program.DI<IPreferencesProvider>().Current.IgnoreLineageTags);
            }
            // Reads the preferences file straight from the folder, which shows that the imported
            // setting was written to disk and not only held in memory.
            var saved = new PreferencesService(folder).Load<Preferences>(PreferencesService.PreferencesFileName, out _);
            Assert.True(saved.IgnoreLineageTags);

            // A second start on the same folder shows no dialog at all, even though the answer
            // would again be Yes.
            using var second = new Window(folder, DialogResult.Yes);
            Assert.Empty(second.Dialog.Shown);
        });
    }

    [Fact]
    public void Edit_undoes_and_redoes_a_model_edit_and_save_all_writes_the_model_and_the_opened_query()
    {
        InFolder(folder =>
        {
            using var window = new Window(folder);
            var bim = Path.Combine(folder, "Sales.bim");
            File.WriteAllText(bim, ModelDriver.SalesBim);
            window.Models.OpenFromFile(bim, true);
            var measure = window.Models.ModelHandler.Model.Tables["Sales"].Measures["Total"];
            // This change goes through the model, so the Edit menu's model undo can take it back.
            measure.Expression = "SUM(Sales[Amount]) * 2";

            Assert.True(window.Click("menuEditModelUndo"));
            Assert.Equal("SUM(Sales[Amount])", measure.Expression);
            Assert.True(window.Click("menuEditModelRedo"));
            Assert.Equal("SUM(Sales[Amount]) * 2", measure.Expression);
            // After the redo there is nothing left to redo, so the command is disabled and Click
            // returns false.
            Assert.False(window.Click("menuEditModelRedo"));

            var dax = Path.Combine(folder, "Query.dax");
            File.WriteAllText(dax, "EVALUATE Sales");
            // The scripted file dialog returns this path for the open command.
            window.Dialog.Path = dax;
            Assert.True(window.Click("FileOpenOtherFile"));
            var query = Assert.IsType<DaxQueryView>(window.Views.CurrentDocument);
            Assert.Equal("EVALUATE Sales", query.Content);
            query.Content = "EVALUATE Product";

            Assert.True(window.Click("FileSaveAll"));
            Assert.Equal("EVALUATE Product", File.ReadAllText(dax));
            Assert.Contains("SUM(Sales[Amount]) * 2", File.ReadAllText(bim));
            // After Save All the model is no longer dirty, and the next Save All is disabled
            // because nothing is left to write.
            Assert.False(window.Models.IsDirty);
            Assert.False(window.Click("FileSaveAll"));
        });
    }

    [Fact]
    public void Opened_script_is_saved_by_File_Save_and_closing_it_unsaved_asks_first()
    {
        InFolder(folder =>
        {
            using var window = new Window(folder);
            var csx = Path.Combine(folder, "Script.csx");
            File.WriteAllText(csx, "Info(\"a\");");
            window.Dialog.Path = csx;
            Assert.True(window.Click("FileOpenOtherFile"));
            var script = Assert.IsType<CsharpScriptView>(window.Views.CurrentDocument);
            var document = (WelriTia.Shared.Services.Documents.IWorkDocumentView)script;
            document.Content = "Info(\"b\");";
            Assert.True(window.Click("FileSave"));
            Assert.Equal("Info(\"b\");", File.ReadAllText(csx));

            document.Content = "Info(\"c\");";
            // Closing with unsaved text asks first. Under the default Cancel answer, the document
            // stays open.
            Assert.True(window.Click("FileCloseDocument"));
            Assert.Equal([Strings.UnsavedChangesTitle], window.Dialog.Shown);
            Assert.Same(script, window.Views.CurrentDocument);
            // No closes the document without saving, so the file keeps the text from the last File
            // Save.
            window.Dialog.Answer = DialogResult.No;
            Assert.True(window.Click("FileCloseDocument"));
            Assert.Empty(window.Views.Documents);
            Assert.Equal("Info(\"b\");", File.ReadAllText(csx));
            Assert.False(window.Click("FileSave"));
        });
    }

    [Fact]
    public void A_query_file_opened_without_a_model_is_refused_with_a_warning()
    {
        InFolder(folder =>
        {
            using var window = new Window(folder);
            // No model is open, so the query file is refused with the OpenFile dialog and no
            // document is created.
            window.Dialog.Path = Path.Combine(folder, "Query.dax");
            File.WriteAllText(window.Dialog.Path, "EVALUATE Sales");
            Assert.True(window.Click("FileOpenOtherFile"));
            Assert.Equal([Strings.OpenFile], window.Dialog.Shown);
            Assert.Empty(window.Views.Documents);
        });
    }

    [Fact]
    public void A_notification_of_the_services_shows_as_the_main_window_toast()
    {
        InFolder(folder =>
        {
            using var window = new Window(folder);
            Program.DI<INotificationService>().ShowSimpleNotification("Model saved");
            Window.Pump();
            // The toast manager is a private field of Main and is read by reflection. The first
            // notification's body must be the text that was sent.
            var toasts = (DevExpress.XtraBars.ToastNotifications.ToastNotificationsManager)typeof(Main)
                .GetField("toastNotificationsManager", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(window.Main);
            Assert.Equal("Model saved", toasts.Notifications[0].Body);
        });
    }
}
