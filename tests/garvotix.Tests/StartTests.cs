using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Licensing.Client;
using WelriTia.UI.Resources;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The program's start as its users start it (Program.Main: splash, services, main window, licence check,
/// message loop) and the composition root it builds. One class, so the two never run at once: both set
/// the program's one provider and main form.
/// </summary>
[Collection(ProgramServices.Name)]
public class StartTests
{
    /// <summary>Runs the action on an STA thread, as WinForms needs, and rethrows what it threw.</summary>
    private static void OnUiThread(Action action, Func<string> progress = null)
    {
        Exception error = null;
        var thread = new Thread(() => { try { action(); } catch (Exception ex) { error = ex; } });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(2)), "the start did not end: " + progress?.Invoke());
        if (error != null) throw new Exception("failed on the UI thread", error);
    }

    [Fact]
    public void Start_opens_the_main_window_and_closes_it_on_the_refused_licence()
    {
        var dialogs = new List<string>();
        string title = null;
        var state = ActivationState.NotChecked;
        var menus = 0;
        OnUiThread(() =>
        {
            // Every 100 ms a pool thread asks the UI thread (through the main window's queue, which every
            // message loop of that thread serves, the modal ones too) to note the main window and the
            // licence state, and to answer the message boxes the program shows.
            using var poll = new System.Threading.Timer(_ =>
            {
                var main = Main.Singleton;
                if (main is not { IsDisposed: false, IsHandleCreated: true }) return;
                try
                {
                    main.BeginInvoke(new Action(() =>
                    {
                        title = main.Text;
                        menus = main.BarManager.MainMenu.ItemLinks.Count;
                        state = Program.DI<IActivationFlow>().State;
                        foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible && f.TopLevel && !f.InvokeRequired).ToList())
                        {
                            dialogs.Add(form.Text);
                            form.Close();
                        }
                    }));
                }
                catch (InvalidOperationException) { } // the window closed meanwhile
            }, null, 100, 100);
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
        }, () => $"state={state} title={title}, dialogs answered: {string.Join("|", dialogs)}, open forms: {string.Join("|", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + ":" + f.Text))}");

        // No licence key is stored: the check asks for one, the title says the program is not activated,
        // and the program tells the user and closes its main window (Application.Run returned).
        Assert.Equal(ActivationState.NeedsLicenseKey, state);
        Assert.EndsWith(" - " + Strings.NotActivated, title);
        Assert.Contains(Strings.ManualActivationRequiredTitle, dialogs);
        Assert.True(menus > 10, "the main menu holds the program's menus");
    }

    [Fact]
    public void Every_registered_service_resolves_from_the_program_provider()
    {
        var failures = new List<string>();
        OnUiThread(() =>
        {
            using var provider = Program.BuildServices();
            using var main = new Main();
            var registrations = new ServiceCollection();
            WelriTiaModule.ConfigureServices(registrations);
            foreach (var type in registrations.Select(d => d.ServiceType).Distinct())
            {
                try
                {
                    if (provider.GetService(type) == null) failures.Add(type.Name + ": null");
                }
                catch (Exception ex)
                {
                    failures.Add(type.Name + ": " + ex.GetBaseException().Message);
                }
            }
        });
        Assert.Empty(failures);
    }
}
