/*
 * Exercises the Window menu's Theme, Palette and Language submenus and the preferences dialog
 * through the running main window, plus the start-up step that applies the stored UI language.
 * Choose opens a submenu, clicks the entry with the given text and calls Window.Pump before the
 * caller asserts. The skin test resets the skin to Basic with its default palette in finally,
 * because UserLookAndFeel.Default is static and outlives the test. The start-up test swaps
 * Program's private serviceProvider on a thread of its own. Afterwards it puts back that field,
 * the current preferences and the default UI culture for new threads.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.XtraEditors;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Shared.Services;
using WelriTia.UI.Dialogs;
using WelriTia.UI.Resources;
using WelriTia.UI.Services;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;
using Xunit;

namespace garvotix.Tests;

using Window = CommandsTests.Window;

/// <summary>
/// The Window menu's Theme, Palette and Language menus of the main window, the UI language the start
/// applies and the restart notice of the preferences dialog, in the program as its composition root builds
/// it (preferences in a temporary folder, the user's answers given by the test), behind the licence check.
/// </summary>
[Collection(ProgramServices.Name)]
public class WindowMenuTests
{
    private static void Choose(Window window, string item, string entry)
    {
        // Single fails when no entry, or more than one, has that text.
        window.OpenMenu("menuWindow", item).Single(i => i.Text == entry).PerformClick();
        Window.Pump();
    }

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
            // The dialog's Path answers the open-file prompt, so this click opens Query.dax as a
            // DAX query document.
            window.Main.BarManager.Items["FileOpenOtherFile"].PerformClick();
            Window.Pump();
            var editor = Assert.IsType<DaxQueryView>(Program.DI<IViewService>().CurrentDocument).DaxEditor.daxscilla;
            // This is the line-number margin colour under the light skin, the reference for the
            // palette and skin switches below.
            var light = editor.Styles[ScintillaNET.Style.LineNumber].BackColor;

            var skins = window.OpenMenu("menuWindow", "menuWindowTheme");
            Assert.Equal(SkinManager.Default.Skins.Select(s => s.SkinName), skins.Select(i => i.Text));
            // Basic starts checked, which relies on earlier tests leaving the skin as the finally
            // below leaves it.
            Assert.Equal(["Basic"], skins.Where(i => i.Checked).Select(i => i.Text));
            Choose(window, "menuWindowTheme", "The Bezier");
            Assert.Equal("The Bezier", UserLookAndFeel.Default.ActiveSkinName);

            var palettes = window.OpenMenu("menuWindow", "menuWindowPalette");
            Assert.Contains("VS Dark", palettes.Select(i => i.Text));
            Assert.Equal(["Default"], palettes.Where(i => i.Checked).Select(i => i.Text));
            Choose(window, "menuWindowPalette", "VS Dark");
            Assert.Equal("VS Dark", UserLookAndFeel.Default.ActiveSvgPaletteName);
            // the open query's editor follows the dark palette (BaseUIView.OnSkinChanged), and the light skin again
            Assert.NotEqual(light, editor.Styles[ScintillaNET.Style.LineNumber].BackColor);
            Choose(window, "menuWindowTheme", "Basic");
            Assert.Equal(light, editor.Styles[ScintillaNET.Style.LineNumber].BackColor);
        }
        finally
        {
            // This runs even when an assertion fails, so later tests start on Basic with the
            // default palette.
            UserLookAndFeel.Default.SetSkinStyle("Basic", "DefaultSkinPalette");
        }
    }

    [Fact]
    public void Language_menu_stores_the_clicked_language_and_tells_that_it_applies_after_a_restart()
    {
        // The culture is kept to show that choosing a language leaves the running thread's UI
        // culture unchanged.
        var culture = Thread.CurrentThread.CurrentUICulture;
        using var window = new Window();
        var languages = window.OpenMenu("menuWindow", "menuWindowLanguage");
        Assert.Equal(LanguageHelper.GetDisplayNames(), languages.Select(i => i.Text));
        Assert.Equal([Strings.Default], languages.Where(i => i.Checked).Select(i => i.Text));

        // Entries show native names, so German is picked by the NativeName of de-DE.
        Choose(window, "menuWindowLanguage", CultureInfo.GetCultureInfo("de-DE").NativeName);

        Assert.Equal([Strings.LanguageChangeRestartCaption], window.Dialog.Shown);
        // A new PreferencesService over the window's folder reads the file that the click wrote,
        // which shows the choice was stored on disk.
        Assert.Equal("de-DE", new PreferencesService(window.Folder).Load<UiPreferences>(UiPreferences.FileName, out _).Language);
        Assert.Same(culture, Thread.CurrentThread.CurrentUICulture);
        Assert.Equal([CultureInfo.GetCultureInfo("de-DE").NativeName], window.OpenMenu("menuWindow", "menuWindowLanguage").Where(i => i.Checked).Select(i => i.Text));
    }

    [Fact]
    public void Start_shows_the_UI_in_the_stored_language()
    {
        var folder = Path.Combine(Path.GetTempPath(), "garvotix-window-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        new PreferencesService(folder).Save(UiPreferences.FileName, new UiPreferences { Language = "de-DE" });
        // Program keeps its service provider in a private static field, and reflection sets it to
        // a provider that holds only the preferences service over the temporary folder.
        var field = typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic);
        string applied = null, started = null;
        var previous = CultureInfo.DefaultThreadCurrentUICulture;
        // A separate thread keeps the culture that ApplyUiLanguage sets off the test's own thread.
        var thread = new Thread(() =>
        {
            var services = new ServiceCollection();
            services.AddSingleton<IPreferencesService>(new PreferencesService(folder));
            using var provider = services.BuildServiceProvider();
            field.SetValue(null, provider);
            try
            {
                // Nulling Current drops any preferences left by earlier tests in this process
                // before the language is applied.
                UiPreferences.Current = null;
                Program.ApplyUiLanguage();
                applied = Thread.CurrentThread.CurrentUICulture.Name;
                // A thread started later must also begin in de-DE, which holds only if the default
                // UI culture for new threads was set as well as the current one.
                var worker = new Thread(() => started = Thread.CurrentThread.CurrentUICulture.Name);
                worker.Start();
                worker.Join();
            }
            finally
            {
                // The field, the preferences and the default culture are restored even on failure,
                // since all three are shared by the whole test process.
                field.SetValue(null, null);
                UiPreferences.Current = null;
                CultureInfo.DefaultThreadCurrentUICulture = previous;
            }
        });
        thread.Start();
        thread.Join();
        // Failure to delete the folder is ignored, because the assertions below do not depend on
        // it.
        try { Directory.Delete(folder, true); } catch (IOException) { }

        Assert.Equal("de-DE", applied);
        Assert.Equal("de-DE", started);
    }

    [Fact]
    public void Preferences_dialog_tells_that_a_changed_language_applies_after_a_restart()
    {
        using var window = new Window();
        // Ticks run inside the modal loop that the Preferences click starts; each one looks for
        // the visible form that contains a PreferencesDialog, selects fr-FR and presses OK.
        var timer = new System.Windows.Forms.Timer { Interval = 100 };
        timer.Tick += (_, _) =>
        {
            var form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && Window.All(f).OfType<PreferencesDialog>().Any());
            if (form == null) return;
            // The timer is disposed at the first hit so the dialog is answered only once.
            timer.Dispose();
            var dialog = Window.All(form).OfType<PreferencesDialog>().Single();
            var combo = (ComboBoxEdit)dialog.Search(Strings.LanguageSelectionLabel).First(i => i.PreferenceControl != null).PreferenceControl;
            // The combo's index is taken as the position of fr-FR among LanguageHelper's culture
            // codes.
            combo.SelectedIndex = Array.IndexOf(LanguageHelper.GetCultureCodes(), "fr-FR");
            Window.All(form).OfType<SimpleButton>().Single(b => b.Name == "btnOk").PerformClick();
        };
        timer.Start();
        Main.Singleton.BarManager.Items["ToolsPreferences"].PerformClick();
        Window.Pump();

        // Only the restart notice is shown, yet the new language is already in
        // UiPreferences.Current.
        Assert.Equal([Strings.RestartRequiredCaption], window.Dialog.Shown);
        Assert.Equal("fr-FR", UiPreferences.Current.Language);
    }
}
