/*
 * Tests refresh scripting and queued refresh jobs. Two tests pass a TMSL refresh and a
 * RefreshConfig to RefreshScriptHelper.EnhanceRefreshTmsl and read the JSON back. The others build
 * a model from a .bim in a temp folder, connect a ModelProcessingService to it, queue one refresh
 * and wait for the job to complete or fail through the service's events.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WelriTia.Shared.AdvancedRefresh;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using Xunit;
using Partition = WelriTia.TOMWrapper.Partition;
using Table = WelriTia.TOMWrapper.Table;

namespace WelriTia.Shared.Tests
{
    public class RefreshTests
    {
        /// <summary>
        /// Covers each override kind: a provider data source with a connection string, a structured
        /// one with connection details and a credential, partitions, a column and an expression.
        /// </summary>
        private const string OverridesJson = @"{
  ""scope"": { ""database"": ""Sales"", ""table"": ""Sales"" },
  ""dataSources"": [
    { ""originalObject"": { ""dataSource"": ""SQL"" }, ""connectionString"": ""Data Source=other"", ""impersonationMode"": ""ImpersonateServiceAccount"", ""timeout"": 30 },
    { ""originalObject"": { ""dataSource"": ""Lake"" }, ""connectionDetails"": { ""protocol"": ""tds"", ""address"": { ""server"": ""other"" } }, ""credential"": { ""AuthenticationKind"": ""UsernamePassword"", ""Username"": ""u"" } }
  ],
  ""partitions"": [ { ""originalObject"": { ""database"": ""Sales"", ""table"": ""Sales"", ""partition"": ""P1"" }, ""source"": { ""expression"": ""let S = 1 in S"" } },
    { ""originalObject"": { ""table"": ""Sales"", ""partition"": ""P2"" }, ""source"": { ""dataSource"": { ""dataSource"": ""SQL"" }, ""query"": ""SELECT 1"" } } ],
  ""columns"": [ { ""originalObject"": { ""table"": ""Sales"", ""column"": ""Amount"" }, ""sourceColumn"": ""Amt"" } ],
  ""expressions"": [ { ""originalObject"": { ""expression"": ""Server"" }, ""expression"": ""\""other\"""" } ]
}";

        [Fact]
        public void RefreshOverridesReadFromJsonGoIntoTheRefreshCommandUnchanged()
        {
            // The converter chooses the data source subtype from each entry's fields, as the next
            // two asserts show.
            var overrides = JsonConvert.DeserializeObject<OverrideCollection>(OverridesJson, new OverrideCollectionConverter());
            Assert.IsType<ProviderDataSourceOverride>(overrides.DataSources[0]);
            Assert.IsType<StructuredDataSourceOverride>(overrides.DataSources[1]);
            // The JSON gives no password, so the provider override must not report one as changed.
            Assert.False(((ProviderDataSourceOverride)overrides.DataSources[0]).PasswordChanged);

            var config = new RefreshConfig(RefreshType.Full, Overrides: new List<OverrideCollection> { overrides }, MaxParallelism: 2);
            var tmsl = RefreshScriptHelper.EnhanceRefreshTmsl(@"{ ""refresh"": { ""type"": ""full"", ""objects"": [ { ""database"": ""Sales"" } ] } }", config);

            // Setting MaxParallelism wraps the refresh in a sequence that carries the limit, so
            // the refresh now sits under operations[0].
            var sequence = JObject.Parse(tmsl)["sequence"];
            Assert.Equal(2, (int)sequence["maxParallelism"]);
            var written = sequence["operations"][0]["refresh"]["overrides"][0];
            // The overrides must come out structurally equal to the input JSON; the written JSON
            // is the failure message.
            Assert.True(JToken.DeepEquals(JObject.Parse(OverridesJson), written), written.ToString());
        }

        [Fact]
        public void EffectiveDateIsWrittenInTheGregorianCalendarWhateverTheUsersCulture()
        {
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // Thai culture uses the Buddhist calendar by default, where 2024 is 2567, so a
                // culture-formatted date would start with 2567.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("th-TH");
                var config = new RefreshConfig(RefreshType.Full, EffectiveDate: new DateTime(2024, 3, 5, 14, 30, 0));
                var tmsl = RefreshScriptHelper.EnhanceRefreshTmsl(@"{ ""refresh"": { ""type"": ""full"", ""objects"": [ { ""database"": ""Sales"" } ] } }", config);
                Assert.Equal("2024-03-05 14:30:00", (string)JObject.Parse(tmsl)["refresh"]["effectiveDate"]);
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        private const string Bim = @"{ ""name"": ""Sales"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [ { ""name"": ""Sales"",
  ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""double"", ""sourceColumn"": ""Amount"" } ],
  ""partitions"": [ { ""name"": ""P1"", ""source"": { ""type"": ""m"", ""expression"": ""let S = 1 in S"" } } ] } ] } }";

        private sealed class HandlerProvider(ITabularModelHandler handler) : IModelHandlerProvider
        {
            public ITabularModelHandler ModelHandler => handler;
            public bool IsModelLoaded => true;
            public event EventHandler<ModelLoadedEventArgs> ModelLoaded { add { } remove { } }
            public event EventHandler<EventArgs> ModelUnloaded { add { } remove { } }
        }

        /// <summary>
        /// Each call gets its own temp folder and database, so tests never share server state.
        /// </summary>
        private static (ModelProcessingService, ITabularModelHandler) ConnectedService()
        {
            var dir = Path.Combine(Path.GetTempPath(), "refresh-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "Sales.bim"), Bim);
            var handler = new TabularModelHandlerFactory().FromServer("Data Source=" + dir, "Sales");
            return (new ModelProcessingService(new HandlerProvider(handler)), handler);
        }

        /// <summary>
        /// One completion source serves both events, and the handlers are attached before queueing
        /// so a fast job cannot finish unseen.
        /// </summary>
        private static async Task<ProcessingJob> RunOne(ModelProcessingService service, Action queue)
        {
            var done = new TaskCompletionSource<ProcessingJob>();
            service.JobCompleted += (s, e) => done.TrySetResult(e.Job);
            service.JobFailed += (s, e) => done.TrySetResult(e.Job);
            queue();
            // WhenAny returns the delay after 10 seconds if no job ended, which fails the Same
            // check instead of hanging.
            Assert.Same(done.Task, await Task.WhenAny(done.Task, Task.Delay(10000)));
            // Result is read only after the task is known to be complete, so it does not block.
            return done.Task.Result;
        }

        [Fact]
        public async Task QueuedTableRefreshRunsOnTheServer()
        {
            var (service, handler) = ConnectedService();
            Assert.True(service.CanProcess);

            var job = await RunOne(service, () => service.QueueProcessing(handler.Model.Tables["Sales"], RefreshType.DataOnly));

            Assert.Equal(JobStatus.Succeeded, job.Status);
            Assert.Equal(RefreshType.DataOnly, job.RefreshType);
            // A finished job has a real stop time, not the DateTime default.
            Assert.NotEqual(DateTime.MinValue, job.Stopped);
            Assert.False(service.IsProcessing);
        }

        [Fact]
        public async Task RefreshOfADatabaseGoneFromTheServerFailsTheJob()
        {
            var (service, handler) = ConnectedService();
            var server = (Server)handler.Database.Server;
            // Deletes the database on the server while the handler still holds it, so the queued
            // refresh targets a missing database.
            server.Execute(JsonScripter.ScriptDelete(handler.Database));

            var job = await RunOne(service, () => service.QueueProcessing(new RefreshConfig(RefreshType.Full)));

            Assert.Equal(JobStatus.Failed, job.Status);
            // The server's error text reaches the job item's error message.
            Assert.Contains("'Sales' does not exist", job.JobItem.ErrorMessage);
        }
    }
}
