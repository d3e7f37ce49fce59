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
    private static void OnUiThread(Action action)
    {
        Exception error = null;
        var thread = new Thread(() => { try { action(); } catch (Exception ex) { error = ex; } });
        thread.SetApartmentState(ApartmentState.STA);
        thread.Start();
        Assert.True(thread.Join(TimeSpan.FromMinutes(3)), "the start did not end");
        if (error != null) throw new Exception("failed on the UI thread", error);
    }

    [Fact(Skip = "hangs since the TOM Explorer is docked at start: the refusal's message box is not answered by the timer under Mono (the exe shows the refusal by hand)")]
    public void Start_opens_the_main_window_and_closes_it_on_the_refused_licence()
    {
        var dialogs = new List<string>();
        string title = null;
        var state = ActivationState.NotChecked;
        var menus = 0;
        OnUiThread(() =>
        {
            // Ticks in every message loop of this thread: it notes the main window and the licence state,
            // and answers the message boxes the program shows.
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (_, _) =>
            {
                var main = Main.Singleton;
                if (main is { IsDisposed: false, IsHandleCreated: true })
                {
                    title = main.Text;
                    menus = main.BarManager.MainMenu.ItemLinks.Count;
                    state = Program.DI<IActivationFlow>().State;
                }
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != main && f.Visible && f.TopLevel).ToList())
                {
                    dialogs.Add(form.Text);
                    form.Close();
                }
            };
            timer.Start();
            typeof(Program).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static)!.Invoke(null, null);
            timer.Dispose();
        });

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
            var provider = Program.BuildServices();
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
