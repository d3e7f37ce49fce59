using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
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
/// File > Recent models / Recent files in the program as its composition root builds it (preferences in a
/// temporary folder, file dialogs answered by the test), behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class MruTests
{
    private sealed class Window : IDisposable
    {
        public readonly ModelDriver.Dialogs Dialog = new();
        public readonly Main Main;
        private readonly ServiceProvider services;

        public Window(string folder)
        {
            var collection = new ServiceCollection();
            WelriTiaModule.ConfigureServices(collection);
            collection.Replace(ServiceDescriptor.Singleton<IPreferencesService>(new PreferencesService(folder)));
            collection.AddSingleton<IMessageDialogService>(Dialog);
            collection.AddSingleton<IFileDialogService>(Dialog);
            services = collection.BuildServiceProvider();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, services);
            Program.DI<IPreferencesProvider>().Current.CollectTelemetry = false;
            Main = Program.CreateMain();
            Main.Show();
            Pump();
        }

        public ModelManagerService Models => (ModelManagerService)Program.DI<IModelManagerService>();

        public void Click(string name)
        {
            Main.UILinker.Invalidate();
            Main.BarManager.Items.Cast<BarItem>().Single(i => i.Name == name).PerformClick();
            Pump();
        }

        /// <summary>Opens File and then the recent list in the main menu, as the user does; the list's entries.</summary>
        public List<ToolStripItem> OpenRecent(string name)
        {
            var file = Find(All(Main).OfType<MenuStrip>().Single().Items, "menuFile");
            file.ShowDropDown();
            var recent = Find(file.DropDownItems, name);
            recent.ShowDropDown();
            Pump();
            var entries = recent.DropDownItems.Cast<ToolStripItem>().ToList();
            file.HideDropDown();
            return entries;
        }

        private static ToolStripMenuItem Find(ToolStripItemCollection items, string name) =>
            items.OfType<ToolStripMenuItem>().Single(t => ((BarItemLink)t.Tag).Item.Name == name);

        public static void Pump()
        {
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            Main.Dispose();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            services.Dispose();
        }
    }

    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    private static void InFolder(Action<string> job)
    {
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-mru-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        try { job(folder); }
        finally { try { Directory.Delete(folder, true); } catch (IOException) { } }
    }

    private static string Write(string folder, string name, string content)
    {
        var path = Path.Combine(folder, name);
        File.WriteAllText(path, content);
        return path;
    }

    [Fact]
    public void Opened_models_and_query_are_listed_newest_first_up_to_the_count_and_a_listed_model_reopens_at_the_next_start()
    {
        InFolder(folder =>
        {
            var a = Write(folder, "A.bim", ModelDriver.SalesBim);
            var b = Write(folder, "B.bim", ModelDriver.SalesBim);
            var c = Write(folder, "C.bim", ModelDriver.SalesBim);
            var dax = Write(folder, "Query.dax", "EVALUATE Sales");
            using (var window = new Window(folder))
            {
                Program.DI<IPreferencesProvider>().Current.RecentModels = 2;
                foreach (var path in new[] { a, b, c })
                {
                    window.Dialog.Path = path;
                    window.Click("FileOpenModelFromFile");
                }
                window.Dialog.Path = dax;
                window.Click("FileOpenOtherFile");

                Assert.Equal([c, b], window.OpenRecent("menuFileRecentModels").Select(i => i.Text));
                Assert.Equal([dax], window.OpenRecent("menuFileRecent").Select(i => i.Text));
            }

            using var next = new Window(folder);
            Assert.False(next.Models.IsModelLoaded);
            next.OpenRecent("menuFileRecentModels")[1].PerformClick();
            Window.Pump();
            Assert.Equal(b, next.Models.ModelPath);
            Assert.Equal([b, c], next.OpenRecent("menuFileRecentModels").Select(i => i.Text));
        });
    }

    [Fact]
    public void Preferences_clear_recent_models_then_clear_all_empties_the_lists()
    {
        InFolder(folder =>
        {
            using var window = new Window(folder);
            window.Models.OpenFromFile(Write(folder, "Sales.bim", ModelDriver.SalesBim), true);
            Program.DI<IViewService>().Open(Write(folder, "Script.csx", "Info(\"a\");"));
            var mru = Program.DI<IMruManager>();

            List<string> models = null, files = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (_, _) =>
            {
                var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && All(f).OfType<PreferencesDialog>().Any());
                if (form == null) return;
                timer.Dispose();
                var dialog = All(form).OfType<PreferencesDialog>().Single();
                dialog.Navigate(dialog.Search(Strings.ClearAllRecentItemsText).First());
                SimpleButton Button(string caption) => All(form).OfType<SimpleButton>().Single(b => b.Name == caption);
                Button(Strings.ClearRecentModelsText).PerformClick();
                models = mru.RecentModels.ToList();
                files = mru.RecentFiles.ToList();
                Button(Strings.ClearAllRecentItemsText).PerformClick();
                form.Close();
            };
            timer.Start();
            window.Click("ToolsPreferences");

            Assert.Empty(models);
            Assert.Equal([Path.Combine(folder, "Script.csx")], files);
            Assert.Empty(mru.RecentFiles);
            Assert.Empty(window.OpenRecent("menuFileRecentModels"));
        });
    }
}
