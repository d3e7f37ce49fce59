/*
 * Compiles a four-line C# script with safety analysis on and runs it against a new model with the
 * Orders table selected. It then checks that the script's edits took effect and that its Info call
 * was captured once by AgentContext, with the expected text and line number.
 */
using System.Linq;
using System.Threading.Tasks;
using WelriTia.Shared.Agents;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.TOMWrapper;
using Xunit;

namespace WelriTia.Shared.Tests
{
    public class ScriptEngineTests
    {
        [Fact]
        public async Task ScriptAddsAMeasureAndReportsItsLine()
        {
            var handler = new TabularModelHandlerFactory().FromNewModel(1600, name: "Script");
            var table = Table.CreateNew(handler.Model, "Orders");

            var info = new ScriptEngine().CompileScript(
                "var t = Model.Tables[\"Orders\"];\n" +
                "Measure.CreateNew(t, \"Total\", \"1\");\n" +
                "Info(\"added \" + t.Measures.Count);\n" +
                "var c = DataColumn.CreateNew(t, \"Qty\"); c.DataType = DataType.Decimal; c.SummarizeBy = AggregateFunction.None;", analyzeSafety: true);
            // Compiler messages are joined into the failure text, so a compile error shows
            // directly in the test output.
            Assert.False(info.HasErrors, string.Join("\n", info.Messages));

            // The using statement closes the agent scope at the end of the test. Until then,
            // messages raised during execution are kept on AgentContext.Current.
            using var agent = AgentContext.Enter();
            await info.ExecuteAsync(handler.Model, new Selection(new ITabularNamedObject[] { table }));

            Assert.Equal("1", table.Measures["Total"].Expression);
            Assert.Equal(Microsoft.AnalysisServices.Tabular.AggregateFunction.None, table.Columns["Qty"].SummarizeBy);
            var message = Assert.Single(AgentContext.Current.TakeMessages());
            // Total is the only measure when Info runs, which gives "added 1". Info is called on
            // the script's third line, and the expected LineNumber is 2.
            Assert.Equal(("Info", "added 1", 2), (message.Severity, message.Message, message.LineNumber));
        }
    }
}
