using System;
using System.IO;
using System.Linq;
using WelriTia.Shared.Services.Messages;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class ModelMessagesTests
    {
        private const string Bim = @"{ ""name"": ""Msgs"", ""compatibilityLevel"": 1600, ""model"": { ""tables"": [ { ""name"": ""Sales"",
  ""columns"": [ { ""name"": ""Amount"", ""dataType"": ""double"", ""sourceColumn"": ""Amount"" } ],
  ""measures"": [ { ""name"": ""Broken"", ""expression"": ""SUM(Sales[Amount]"" },
                  { ""name"": ""Missing"", ""expression"": ""SUM(Sales[Nope])"" } ],
  ""partitions"": [ { ""name"": ""Sales"", ""source"": { ""type"": ""m"", ""expression"": ""#table({\""Amount\""}, {})"" } } ] } ] } }";

        [Fact]
        public void ErrorsAreGroupedByRootCauseAndFixingTheMeasureResolvesThem()
        {
            var path = Path.Combine(Path.GetTempPath(), "msgs-" + Guid.NewGuid().ToString("N") + ".bim");
            File.WriteAllText(path, Bim);
            var handler = new TabularModelHandlerFactory().FromPath(path);
            var measures = handler.Model.Tables["Sales"].Measures;

            var before = ModelDiagnostics.Take(handler, hideAutoDateTime: false);
            var groups = ModelDiagnostics.GroupByRootCause(before.Errors);

            Assert.Equal(2, before.RootCauseCount);
            Assert.Equal(new object[] { measures["Broken"], measures["Missing"] }, groups.Select(g => g.RootErrors.Single().ModelObject).ToArray());
            Assert.Equal("'Sales'[Missing]", groups[1].RootErrors.Single().ObjectName);
            Assert.Contains("Nope", groups[1].RootErrors.Single().Message.Message);

            measures["Broken"].Expression = "SUM(Sales[Amount])";
            var delta = ModelDiagnostics.Compare(before, ModelDiagnostics.Take(handler, hideAutoDateTime: false));

            Assert.Equal(measures["Broken"], Assert.Single(delta.Resolved).ModelObject);
            Assert.Empty(delta.Introduced);
            Assert.Equal(measures["Broken"], Assert.Single(delta.ResolvedByRootCause()).RootErrors.Single().ModelObject);
        }
    }
}
