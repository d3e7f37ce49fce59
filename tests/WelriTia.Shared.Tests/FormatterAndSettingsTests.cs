/*
 * Tests three services. The web DAX formatter is run against a local formatting server hosted in a
 * separate AppDomain. Settings from a WelriTia Preferences.json are offered and imported once into
 * the GarvoTix preferences. A feature-switch base class reads its switch collection on every
 * access. For the formatter, the test picks a free port, points the formatter at it through an
 * environment variable, and starts the server on a background thread. It then runs the formatting
 * code inside the server's domain and passes the results back as domain data strings.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using WelriTia.Contracts;
using WelriTia.Shared.Services;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class FormatterAndSettingsTests
    {
        /// <summary>
        /// These preferences select the web formatter with the short layout as the default, and
        /// return null or default for everything else.
        /// </summary>
        private sealed class DaxPreferences : IDaxPreferences
        {
            public SydeLor.Configuration.IDaxCodeAssistSettings CodeAssistPreferences => null;
            public SydeLor.Configuration.IDaxFormattingOptions FormattingOptions => null;
            public SydeLor.Configuration.Locale DaxLocale => default;
            public bool UseHyphenComments => false;
            public bool UseSqlBiDaxFormatter => true;
            public DaxFormattingType DaxFormatterDefault => DaxFormattingType.Short;
        }

        // Runs in the formatting server's AppDomain, whose entry assembly (the server) names the
        // client as the program's entry assembly does.
        private static void FormatJob()
        {
            var service = new WebDaxFormatterService(new DaxPreferences());
            // One valid expression, one with an unclosed parenthesis, and one with misplaced
            // operators.
            var results = service.FormatDaxMulti(new[] { "sum(Sales[Amount])", "CALCULATE(SUM(Sales[Amount]", "SUM(Orders[Units] +) * * 2" }, false, null, false, null);
            // AppDomain data carries the results out as strings, because the test reads them from
            // the other domain.
            AppDomain.CurrentDomain.SetData("formatted", results[0].Formatted + "|" + results[0].Errors.Count);
            // A missing Formatted value is written as the text null, so both broken cases can be
            // compared as one string.
            AppDomain.CurrentDomain.SetData("broken", (results[1].Formatted ?? "null") + "|" + results[1].Errors.Count + "|" + (results[2].Formatted ?? "null") + "|" + results[2].Errors.Count);
            // The same expression with the fourth argument set to true, and the assertion below
            // shows it gives the compact layout.
            AppDomain.CurrentDomain.SetData("short", service.FormatDax("sum(Sales[Amount])", false, null, true, null).Formatted);
        }

        [Fact]
        public void WebFormatterFormatsThroughTheServiceAndReportsTheBrokenExpression()
        {
            // Binding to port 0 lets the operating system choose a free port, and the listener is
            // stopped at once so the server can bind to that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Environment.SetEnvironmentVariable("DAX_FORMATTER_URL", $"http://127.0.0.1:{port}/");
            // The server domain reuses the setup of the test's domain.
            var server = AppDomain.CreateDomain("DaxFormatter", null, AppDomain.CurrentDomain.SetupInformation);
            new Thread(() => server.ExecuteAssemblyByName("Dax.Formatter.Server", port.ToString())) { IsBackground = true }.Start();
            // A fixed wait gives the server time to start listening before the first request.
            Thread.Sleep(1000);

            // DoCallBack takes a static method with no captured state, which is why FormatJob is
            // static and reports through domain data.
            server.DoCallBack(FormatJob);

            Assert.Equal("SUM ( Sales[Amount] )|0", server.GetData("formatted"));
            // Each broken expression gives no formatted text and exactly one error.
            Assert.Equal("null|1|null|1", server.GetData("broken"));
            Assert.Equal("SUM( Sales[Amount] )", server.GetData("short"));
        }

        [Fact]
        public void SettingsFromWelriTia2AreOfferedOnceAndApplied()
        {
            var localAppData = Path.Combine(Path.GetTempPath(), "te2-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(localAppData, "WelriTia"));
            // Five settings are in the source file. UseTMDL shows up in the offer as
            // SaveToFolder_UseTmdl, while IgnoreTimestamps is not offered.
            File.WriteAllText(Path.Combine(localAppData, "WelriTia", "Preferences.json"),
                @"{ ""IgnoreLineageTags"": true, ""UseTMDL"": true, ""IgnoreTimestamps"": true, ""SaveToFolder_Levels"": [""Tables"", ""Tables/Measures""], ""TmdlOptions"": { ""SpacesIndentation"": 4 } }");
            // The preferences being imported into live under a separate folder in the same
            // temporary root, and that folder starts empty.
            var preferencesService = new PreferencesService(Path.Combine(localAppData, "GarvoTix"));
            var preferences = preferencesService.Load<Preferences>("Preferences.json", out _);
            WelriTia2SettingsOffer offered = null;

            var import = new WelriTia2SettingsImport(localAppData, preferencesService);
            // The callback records the offer and accepts it, and Run returns false here.
            Assert.False(import.Run(preferences, offer => { offered = offer; return true; }));

            Assert.Equal(new[] { "IgnoreLineageTags", "SaveToFolder_UseTmdl", "SaveToFolder_Levels", "TmdlOptions" }, offered.Settings.Select(s => s.Name));
            Assert.False(offered.BpaRules);
            var saved = preferencesService.Load<Preferences>("Preferences.json", out _);
            Assert.True(saved.IgnoreLineageTags && saved.SaveToFolder_UseTmdl);
            Assert.Equal(4, saved.TmdlOptions.SpacesIndentation);
            Assert.Equal(new[] { "Tables", "Tables/Measures" }, saved.SaveToFolder_Levels.OrderBy(l => l));
            // The import state is saved as Completed, and the second run below does not ask again.
            Assert.Equal(WelriTia2ImportState.Completed, saved.WelriTia2Import);
            // A second offer would throw, so reaching the end of this assertion shows the callback
            // was not called.
            Assert.False(import.Run(saved, _ => throw new InvalidOperationException("asked twice")));
        }

        /// <summary>
        /// The primary constructor keeps a reference to the collection, so later changes to it show
        /// through Features.
        /// </summary>
        private sealed class Switches(FeatureSwitches features) : FeatureSwitchServiceBase
        {
            public override FeatureSwitches Features => features;
        }

        [Fact]
        public void FeatureSwitchesAreReadOnEveryAccess()
        {
            var features = new FeatureSwitches(new[] { "TE3_McpServer" });
            var service = new Switches(features);
            Assert.True(service.McpServer);
            Assert.False(service.AiAuditLog);

            // Changing the entries after the service was built changes its answers, so the base
            // class does not cache them.
            features["TE3_McpServer"] = false;
            features["TE3_AiAuditLog"] = true;
            Assert.False(service.McpServer);
            Assert.True(service.AiAuditLog);
        }
    }
}
