/*
 * Tests the package manager, DAX Optimizer and What's new tool windows by building each view on a
 * provider that the views reach through Program. ViewDriver copies five services from a
 * ModelDriver and lets each test add its own. It then writes the built provider into Program's
 * private static field by reflection. Tests run inside UiThread.Run, and Pump keeps that thread's
 * messages flowing so the views' awaits can resume while a test waits. The package test serves two
 * versions of one package from a local registry on a free loopback port. The optimizer tests put
 * personal-access-token clients into the resolved service by reflection.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing;
using Dax.Optimizer.Client.Runtime;
using DaxLib.Packaging;
using Microsoft.Extensions.DependencyInjection;
using WelriTia;
using WelriTia.Licensing.Client;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.DaxOptimizer;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.ViewModels.DaxOptimizer;
using WelriTia.UI.Services;
using WelriTia.UI.Views;
using WelriTia.UI.Views.DaxOptimizer;
using Xunit;

namespace garvotix.Tests;

/// <summary>
/// The DAX Optimizer, DAX package manager and What's new tool windows on the program's services, against
/// the optimizer service and package registry stand-ins (stubs/DaxOptimizerService, stubs/DaxLibRegistry).
/// </summary>
public class OptimizerTests
{
    /// <summary>The model driver's services plus those the three views resolve, made the program's services.</summary>
    internal sealed class ViewDriver : IDisposable
    {
        /// <summary>
        /// Created first so the constructor can copy its services; Dispose releases it after the
        /// provider.
        /// </summary>
        public readonly ModelDriver Model = new();
        public readonly ServiceProvider Services;

        /// <summary>
        /// The callback runs after the shared services and telemetry are registered, so any
        /// registration it adds for one of those types is the one resolved, since the last
        /// registration wins.
        /// </summary>
        public ViewDriver(Action<IServiceCollection> add)
        {
            var services = new ServiceCollection();
            // Each of the five types is taken once from the model driver's provider and registered
            // as that same instance, so the views and the test share one model manager, dialog
            // service and preferences.
            foreach (var type in new[] { typeof(IMessageDialogService), typeof(ISimpleMessageDialogService), typeof(IPreferencesProvider), typeof(IModelManagerService), typeof(IModelHandlerProvider) })
                services.AddSingleton(type, Model.Services.GetRequiredService(type));
            services.AddSingleton<ITelemetry>(new Telemetry(Path.Combine(Model.Folder, "telemetry"), true));
            add(services);
            Services = services.BuildServiceProvider();
            // Reflection writes the provider into Program's private static field, so everything
            // the views resolve through Program comes from here; a renamed field makes GetField
            // return null and SetValue throw.
            typeof(Program).GetField("serviceProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, Services);
        }

        public void Dispose()
        {
            // The provider disposes only the singletons it built from factories, not instances
            // passed in ready-made; those belong to the model driver and go with it next.
            Services.Dispose();
            Model.Dispose();
        }
    }

    /// <summary>A loopback port free at the time of asking (the tests' servers listen there).</summary>
    internal static int FreePort()
    {
        // Port 0 lets the system pick an unused port; the probe stops at once, so the port is free
        // only until something else binds it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>Runs the UI thread's messages until <paramref name="done"/> holds, at most <paramref name="seconds"/>; else fails with <paramref name="state"/>.</summary>
    internal static void Pump(Func<bool> done, Func<string> state = null, int seconds = 20)
    {
        var until = DateTime.Now.AddSeconds(seconds);
        // Each pass handles pending messages and then sleeps 10 ms, so the default 20 seconds
        // allows about 2000 passes.
        while (!done() && DateTime.Now < until) { Application.DoEvents(); System.Threading.Thread.Sleep(10); }
        // The condition is checked once more after the loop, so one met at the deadline still
        // passes; the state text is built on every call, success included.
        Assert.True(done(), state?.Invoke());
    }

    /// <summary>Waits for the view's work, running the UI thread's messages (its awaits continue there).</summary>
    private static void Run(Task task)
    {
        Pump(() => task.IsCompleted);
        // GetResult on the completed task rethrows its exception unwrapped, so a failing view
        // operation fails the test with its own exception.
        task.GetAwaiter().GetResult();
    }

    private static void WritePackage(string folder, string version, string tmdl)
    {
        // One package id at the given version, holding a single TMDL document of function
        // definitions.
        using var stream = PackageBuilder.Create("Lib.Math", version).WithAuthors(["Ann"]).WithDescription("math")
            .AddDocument(LibraryDocument.Create("functions.tmdl", tmdl)).Build();
        // The file is named id.version.zip in the folder the registry server is given.
        using var file = File.Create(Path.Combine(folder, "Lib.Math." + version + ".zip"));
        stream.CopyTo(file);
    }

    [Fact]
    public void Package_manager_searches_lists_versions_installs_and_removes_a_package_once_the_model_can_hold_functions()
    {
        UiThread.Run(() =>
        {
            var port = FreePort();
            var packages = Path.Combine(Path.GetTempPath(), "garvotix-registry-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(packages);
            WritePackage(packages, "1.0.0", "createOrReplace\n\tfunction 'Lib.Math.Add' = (a, b) => a + b\n");
            // The newer version redefines Add and adds Neg, so installing it must yield both
            // names.
            WritePackage(packages, "1.1.0", "createOrReplace\n\tfunction 'Lib.Math.Add' = (a, b) => b + a\n\tfunction 'Lib.Math.Neg' = (a) => -a\n");
            using var registry = new global::DaxLibRegistry.RegistryServer(packages, port);
            registry.Start();
            // The registry's address is published through this variable before the package manager
            // service is built below, and the finally block clears it.
            Environment.SetEnvironmentVariable(DaxPackageManagerService.RegistryUrlVariable, registry.BaseAddress.ToString());
            try
            {
                // The cache sits inside the packages folder, so the final Directory.Delete removes
                // it too.
                using var driver = new ViewDriver(s => s.AddSingleton<IDaxPackageManagerService>(new DaxPackageManagerService(new DaxPackageCacheService(Path.Combine(packages, "cache")))));
                driver.Model.ModelManager.OpenFromFile(driver.Model.WriteBim(), true);
                var model = driver.Model.ModelManager.ModelHandler.Model;
                using var form = new Form();
                using var view = new DaxPackageManagerView { Dock = DockStyle.Fill };
                form.Controls.Add(view);
                view.RegisterView();
                form.Show();
                // Both versions share one id, so the list holds exactly one package.
                Pump(() => view.Loading.IsCompleted && view.Packages.Count == 1, () => view.Loading.Status + " " + view.Packages.Count + " " + view.ErrorText);
                Pump(() => view.DetailsLoading.IsCompleted && view.SelectedVersion != null, () => view.DetailsLoading.Status + " " + view.DetailsLoading.Exception + " " + view.ErrorText);
                // Of the two versions, the details select the higher one.
                Assert.Equal("1.1.0", view.SelectedVersion.ToNormalizedString());

                // The model is at compatibility level 1600: a package's functions need 1702, so nothing installs.
                Assert.False(view.Packages[0].UdfCompatible);
                // Run waits for the attempt to end; the empty function list shows it added
                // nothing.
                Run(view.InstallSelectedAsync());
                Assert.Empty(model.Functions);

                model.Database.CompatibilityLevel = 1702;
                // The level is raised on the open model in place; Reload rebuilds the list so
                // UdfCompatible is worked out again.
                view.Reload();
                Pump(() => view.Loading.IsCompleted && view.Packages.Count == 1 && view.Packages[0].UdfCompatible);
                Pump(() => view.DetailsLoading.IsCompleted && view.SelectedVersion != null);
                Run(view.InstallSelectedAsync());
                Assert.Equal(new[] { "Lib.Math.Add", "Lib.Math.Neg" }, model.Functions.Select(f => f.Name));

                // The list is read again after the install, so the test waits until the entry
                // reports itself installed.
                Pump(() => view.Loading.IsCompleted && view.Packages.Count == 1 && view.Packages[0].IsInstalled);
                Assert.Equal("1.1.0", view.Packages[0].InstalledVersion);
                // Removal is checked straight after the call, with no pumping between.
                view.RemoveSelected();
                Assert.Empty(model.Functions);
            }
            finally
            {
                // The registry server, declared before try, is disposed only at the end of the
                // lambda, after this cleanup.
                Environment.SetEnvironmentVariable(DaxPackageManagerService.RegistryUrlVariable, null);
                Directory.Delete(packages, true);
            }
        });
    }

    [Fact]
    public void Dax_optimizer_connects_refuses_an_upload_without_a_contract_then_uploads_and_shows_the_analysis()
    {
        UiThread.Run(() =>
        {
            using var stand = new global::DaxOptimizerService.ServiceStandIn(FreePort());
            stand.AddAccount("analyst@example.com", "client:1", "s3cret");
            stand.Start();
            // DaxOptimizerEnvironment.Default is process-wide and stays set to this address after
            // the test.
            DaxOptimizerEnvironment.Default.ServiceUri = stand.LicensingUri;
            using var driver = new ViewDriver(AddOptimizerService);
            driver.Model.Dialog.Current.DaxOptimizer.ObfuscationDictionaryDirectory = Path.Combine(driver.Model.Folder, "dict");
            var server = Path.Combine(driver.Model.Folder, "server");
            Directory.CreateDirectory(server);
            File.WriteAllText(Path.Combine(server, "Sales.bim"), ModelDriver.SalesBim);
            // Server names a folder holding Sales.bim and Database its name; OpenFromDB takes both
            // from the driver's dialog.
            driver.Model.Dialog.Server = server;
            driver.Model.Dialog.Database = "Sales";
            driver.Model.ModelManager.OpenFromDB();
            // This first resolution runs the factory in AddOptimizerService, so the service is
            // built on the ViewDriver's model handler, preferences and telemetry.
            var service = driver.Services.GetRequiredService<IDaxOptimizerService>();
            // The service signs in as a user (MSAL, no identity server here); the test's own call hands it
            // clients that sign in with the account's personal access token instead.
            foreach (var (field, client) in new (string, object)[] {
                ("licensingClient", new DaxOptimizerLicensingClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings("client:1", "s3cret"))),
                ("runtimeClient", new DaxOptimizerRuntimeClient(DaxOptimizerClientSettings.CreatePersonalAccessTokenSettings("client:1", "s3cret"))) })
                service.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(service, client);

            using var view = new DaxOptimizerView();
            view.RegisterView();
            Assert.False(view.ShowsModelPage);
            // The model page appears only once a connection has succeeded.
            Run(view.ConnectAsync(false));
            Assert.True(view.ShowsModelPage);
            Assert.Equal("My workspace", view.ViewModel.Workspace.Name);

            // Unpaid: no contract, so the upload is refused with the reason.
            Run(view.UploadAsync());
            Assert.Contains(nameof(WelriTia.UI.Resources.Strings.DaxOptimizerCannotUpload), driver.Model.Dialog.Shown);
            Assert.Null(view.ViewModel.Model);

            // The contract is granted on the server, and the view connects again so it reads the
            // new account state before the second upload.
            stand.GrantContract("analyst@example.com", null);
            Run(view.ConnectAsync(false));
            Run(view.UploadAsync());
            Assert.Equal("Sales", view.ViewModel.Model.Name);
            Assert.Equal(VersionStatus.Analyzed, view.ViewModel.VersionStatus);
            // Sorted, so the order in which the analysis lists its measures does not matter.
            Assert.Equal(new[] { "Products", "Total" }, view.ViewModel.Data.Measures.Select(m => m.MeasureName).OrderBy(n => n));

            using var code = new DaxOptimizerCodeView();
            // Single fails if no object analysis, or more than one, is named Total.
            code.SetObjectAnalysis(view.ViewModel.Data.Analysis.ObjectAnalyses.Single(a => a.ObjectName == "Total"));
            Assert.Equal("SUM(Sales[Amount])", code.Code);
        });
    }

    [Fact]
    public void Dax_optimizer_user_sign_in_without_an_identity_server_fails_and_tells_why()
    {
        UiThread.Run(() =>
        {
            using var driver = new ViewDriver(AddOptimizerService);
            using var view = new DaxOptimizerView();
            view.RegisterView();
            // Reached from a pool thread (as after an await that resumed off the UI thread), MSAL shows its
            // sign-in window through the UI thread's context: that thread serves it, and the failure is told.
            Run(Task.Run(() => view.ConnectAsync(false)));
            Assert.Equal(ServiceStatus.Failed, view.ViewModel.ServiceStatus);
            Assert.NotEmpty(view.ViewModel.ConnectionErrorMessage);
            Assert.False(view.ShowsModelPage);
        });
    }

    /// <summary>The optimizer service as the program joins it, signing in as a user.</summary>
    private static void AddOptimizerService(IServiceCollection s)
    {
        // The policy source answers null for every name.
        s.AddSingleton<IPolicies>(new Policies(new NoPolicies()));
        s.AddSingleton<IVertiPaqAnalyzerService>(p => new VertiPaqAnalyzerService(p.GetRequiredService<IModelManagerService>(), null,
            p.GetRequiredService<ISimpleMessageDialogService>(), p.GetRequiredService<IPreferencesProvider>(), new Product()));
        // Every factory here runs at first resolution, so dependencies come from the ViewDriver's
        // copied services and its telemetry.
        s.AddSingleton<IDaxOptimizerService>(p => new WelriTia.Shared.Services.DaxOptimizer.DaxOptimizerService(p.GetRequiredService<IModelHandlerProvider>(),
            p.GetRequiredService<IVertiPaqAnalyzerService>(), p.GetRequiredService<IPreferencesProvider>(), p.GetRequiredService<IPolicies>(),
            p.GetRequiredService<ITelemetry>(), null, p.GetRequiredService<ISimpleMessageDialogService>()));
    }

    [Fact]
    public void Whats_new_hosts_its_page_in_the_browser_and_loads_nothing_without_an_activation()
    {
        UiThread.Run(() =>
        {
            // NoRegistry starts with every value null or zero, so the activation flow finds no
            // stored activation.
            using var driver = new ViewDriver(s => s.AddSingleton<IActivationFlow>(new ActivationFlow(new Version(3, 0), null, new NoRegistry())));
            using var form = new Form();
            using var view = new WhatsNewView { Dock = DockStyle.Fill };
            form.Controls.Add(view);
            view.RegisterView();
            form.Show();
            // Assert.Single returns the one WebView2 and fails if there are none or several.
            var webView = Assert.Single(view.Controls.OfType<Microsoft.Web.WebView2.WinForms.WebView2>());
            // CoreWebView2 becomes non-null once the browser has initialised; the extra DoEvents
            // handles messages queued after that before Source is checked.
            Pump(() => webView.CoreWebView2 != null);
            Application.DoEvents();
            Assert.Null(webView.Source);
        });
    }

    private sealed class NoPolicies : IPolicySource
    {
        public PolicyRawValue? TryGet(string name) => null;
    }

    private sealed class Product : IProductInfoProvider
    {
        public string ProductName => "GarvoTix";
        public string ProductVersion => "3.0.0";
    }

    /// <summary>
    /// Plain auto-properties: values start as null or zero and are kept only in memory.
    /// </summary>
    private sealed class NoRegistry : ILicenseRegistryService
    {
        public string Activation { get; set; }
        public string LicenseKey { get; set; }
        public string User { get; set; }
        public long InstallationDate { get; set; }
    }
}
