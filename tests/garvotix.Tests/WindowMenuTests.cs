using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The Window menu's Theme, Palette and Language menus of the main window, the UI language the start
/// applies and the restart notice of the preferences dialog, in the program as its composition root builds
/// it (preferences in a temporary folder, the user's answers given by the test), behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class WindowMenuTests
{
    private sealed class Window : IDisposable
    {
        public readonly ModelDriver.Dialogs Dialog = new();
        public readonly string Folder = Path.Combine(Path.GetTempPath(), "garvotix-window-" + Guid.NewGuid().ToString("N"));
        public readonly Main Main;
        private readonly ServiceProvider services;

        public Window()
        {
            Directory.CreateDirectory(Folder);
            var collection = new ServiceCollection();
            WelriTiaModule.ConfigureServices(collection);
            collection.Replace(ServiceDescriptor.Singleton<IPreferencesService>(new PreferencesService(Folder)));
            collection.AddSingleton<IMessageDialogService>(Dialog);
            collection.AddSingleton<IFileDialogService>(Dialog);
            services = collection.BuildServiceProvider();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, services);
            UiPreferences.Current = null;
            Program.DI<IPreferencesProvider>().Current.CollectTelemetry = false;
            Main = Program.CreateMain();
            Main.Show();
            Pump();
        }

        /// <summary>Opens the menus of the path (the Window menu, then its bar item <paramref name="item"/>) as the user does; returns the entries shown.</summary>
        public List<ToolStripMenuItem> OpenWindowMenu(string item)
        {
            var strip = All(Main).OfType<MenuStrip>().Single();
            var window = strip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "Window");
            window.ShowDropDown();
            var sub = window.DropDownItems.OfType<ToolStripMenuItem>().Single(i => (i.Tag as BarItemLink)?.Item.Name == item);
            Assert.True(sub.Enabled, item + " is enabled");
            sub.ShowDropDown();
            Pump();
            return sub.DropDownItems.OfType<ToolStripMenuItem>().ToList();
        }

        public void Choose(string item, string entry)
        {
            OpenWindowMenu(item).Single(i => i.Text == entry).PerformClick();
            Pump();
        }

        public static void Pump()
        {
            for (var i = 0; i < 20; i++)
            {
                Application.DoEvents();
                Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            // a menu left open would keep the menu mode of the strips for the next window
            foreach (var menu in All(Main).OfType<MenuStrip>().SelectMany(m => m.Items.OfType<ToolStripMenuItem>())) menu.HideDropDown();
            Pump();
            Main.Dispose();
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            UiPreferences.Current = null;
            services.Dispose();
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }

    private static IEnumerable<Control> All(Control parent) =>
        parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

    [Fact]
    public void Theme_menu_lists_the_skins_and_the_clicked_skin_and_palette_apply_to_the_open_views()
    {
        try
        {
            using var window = new Window();
            var bim = Path.Combine(window.Folder, "Sales.bim");
            File.WriteAllText(bim, ModelDriver.SalesBim);
            Program.DI<IModelManagerService>().OpenFromFile(bim, true);
            window.Dialog.Path = Path.Combine(window.Folder, "Query.dax");
            File.WriteAllText(window.Dialog.Path, "EVALUATE Sales");
            window.Main.UILinker.Invalidate();
            window.Main.BarManager.Items["FileOpenOtherFile"].PerformClick();
            Window.Pump();
            var editor = Assert.IsType<DaxQueryView>(Program.DI<IViewService>().CurrentDocument).DaxEditor.daxscilla;
            var light = editor.Styles[ScintillaNET.Style.LineNumber].BackColor;

            var skins = window.OpenWindowMenu("menuWindowTheme");
            Assert.Equal(SkinManager.Default.Skins.Select(s => s.SkinName), skins.Select(i => i.Text));
            Assert.Equal(["Basic"], skins.Where(i => i.Checked).Select(i => i.Text));
            window.Choose("menuWindowTheme", "The Bezier");
            Assert.Equal("The Bezier", UserLookAndFeel.Default.ActiveSkinName);

            var palettes = window.OpenWindowMenu("menuWindowPalette");
            Assert.Contains("VS Dark", palettes.Select(i => i.Text));
            Assert.Equal(["Default"], palettes.Where(i => i.Checked).Select(i => i.Text));
            window.Choose("menuWindowPalette", "VS Dark");
            Assert.Equal("VS Dark", UserLookAndFeel.Default.ActiveSvgPaletteName);
            // the open query's editor follows the dark palette (BaseUIView.OnSkinChanged), and the light skin again
            Assert.NotEqual(light, editor.Styles[ScintillaNET.Style.LineNumber].BackColor);
            window.Choose("menuWindowTheme", "Basic");
            Assert.Equal(light, editor.Styles[ScintillaNET.Style.LineNumber].BackColor);
        }
        finally
        {
            UserLookAndFeel.Default.SetSkinStyle("Basic", "DefaultSkinPalette");
        }
    }

    [Fact]
    public void Language_menu_stores_the_clicked_language_and_tells_that_it_applies_after_a_restart()
    {
        var culture = Thread.CurrentThread.CurrentUICulture;
        using var window = new Window();
        var languages = window.OpenWindowMenu("menuWindowLanguage");
        Assert.Equal(LanguageHelper.GetDisplayNames(), languages.Select(i => i.Text));
        Assert.Equal([Strings.Default], languages.Where(i => i.Checked).Select(i => i.Text));

        window.Choose("menuWindowLanguage", CultureInfo.GetCultureInfo("de-DE").NativeName);

        Assert.Equal([Strings.LanguageChangeRestartCaption], window.Dialog.Shown);
        Assert.Equal("de-DE", new PreferencesService(window.Folder).Load<UiPreferences>(UiPreferences.FileName, out _).Language);
        Assert.Same(culture, Thread.CurrentThread.CurrentUICulture);
        Assert.Equal([CultureInfo.GetCultureInfo("de-DE").NativeName], window.OpenWindowMenu("menuWindowLanguage").Where(i => i.Checked).Select(i => i.Text));
    }

    [Fact]
    public void Start_shows_the_UI_in_the_stored_language()
    {
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-window-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        new PreferencesService(folder).Save(UiPreferences.FileName, new UiPreferences { Language = "de-DE" });
        var field = typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic);
        string applied = null, started = null;
        var previous = CultureInfo.DefaultThreadCurrentUICulture;
        var thread = new Thread(() =>
        {
            var services = new ServiceCollection();
            services.AddSingleton<IPreferencesService>(new PreferencesService(folder));
            using var provider = services.BuildServiceProvider();
            field.SetValue(null, provider);
            try
            {
                UiPreferences.Current = null;
                Program.ApplyUiLanguage();
                applied = Thread.CurrentThread.CurrentUICulture.Name;
                var worker = new Thread(() => started = Thread.CurrentThread.CurrentUICulture.Name);
                worker.Start();
                worker.Join();
            }
            finally
            {
                field.SetValue(null, null);
                UiPreferences.Current = null;
                CultureInfo.DefaultThreadCurrentUICulture = previous;
            }
        });
        thread.Start();
        thread.Join();
        try { Directory.Delete(folder, true); } catch (IOException) { }

        Assert.Equal("de-DE", applied);
        Assert.Equal("de-DE", started);
    }

    [Fact]
    public void Preferences_dialog_tells_that_a_changed_language_applies_after_a_restart()
    {
        using var window = new Window();
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && All(f).OfType<PreferencesDialog>().Any());
            if (form == null) return;
            timer.Dispose();
            var dialog = All(form).OfType<PreferencesDialog>().Single();
            var combo = (ComboBoxEdit)dialog.Search(Strings.LanguageSelectionLabel).First(i => i.PreferenceControl != null).PreferenceControl;
            combo.SelectedIndex = Array.IndexOf(LanguageHelper.GetCultureCodes(), "fr-FR");
            All(form).OfType<SimpleButton>().Single(b => b.Name == "btnOk").PerformClick();
        };
        timer.Start();
        Main.Singleton.BarManager.Items["ToolsPreferences"].PerformClick();
        Window.Pump();

        Assert.Equal([Strings.RestartRequiredCaption], window.Dialog.Shown);
        Assert.Equal("fr-FR", UiPreferences.Current.Language);
    }
}
