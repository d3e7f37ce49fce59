using System.Diagnostics;
using System.Globalization;
using DevExpress.XtraSplashScreen;
using Microsoft.Extensions.DependencyInjection;
using WelriTia.Licensing.Client;
using WelriTia.UI.Services;

namespace WelriTia;

/// <summary>
/// Entry point: shows the splash screen, builds the service provider from
/// <see cref="WelriTiaModule.ConfigureServices"/>, creates the main form, starts the licence check and
/// runs the message loop.
/// </summary>
internal static partial class Program
{
    /// <summary>
    /// Builds the provider from the module's registrations and keeps it for <see cref="DI{T}"/>.
    /// </summary>
    internal static ServiceProvider BuildServices()
    {
        var services = new ServiceCollection();
        WelriTiaModule.ConfigureServices(services);
        serviceProvider = services.BuildServiceProvider();
        return serviceProvider;
    }

    /// <summary>
    /// The main window as the start opens it: once it shows, the settings of WelriTia 2 are offered (once
    /// per installation).
    /// </summary>
    internal static WelriTia.Main CreateMain()
    {
        var main = new WelriTia.Main();
        main.Shown += (_, _) => main.OfferWelriTia2Settings();
        return main;
    }

    /// <summary>
    /// Shows the UI in the language stored in the UI preferences (empty: the system's), for the forms created
    /// from here on and the threads they start.
    /// </summary>
    internal static void ApplyUiLanguage()
    {
        var language = UiPreferences.Current.Language;
        if (string.IsNullOrEmpty(language)) return;
        var culture = CultureInfo.GetCultureInfo(language);
        Thread.CurrentThread.CurrentUICulture = culture;
        CultureInfo.DefaultThreadCurrentUICulture = culture;
    }

    [STAThread]
    private static void Main()
    {
        var stopwatch = Stopwatch.StartNew();
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);

        SplashScreenManager.ShowForm(typeof(WelriTiaSplashScreen));

        BuildServices();
        ApplyUiLanguage();
        FontProvider.Initialize(UiPreferences.Current);
        var main = CreateMain();

        // The licence check runs while the main window opens; its outcome reaches the form through
        // IActivationFlow.ActivationStateChanged.
        var activationTask = DI<IActivationFlow>().RunAsync();
        main.StartupTelemetry(activationTask, stopwatch.Elapsed);

        SplashScreenManager.CloseForm(false);
        Application.Run(main);
        serviceProvider.Dispose();
    }
}
