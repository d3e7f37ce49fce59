/*
 * Builds each debug session on a private copy of the test model, served from a temp folder through
 * TOM.Server, with any extra measures added to the Sales table before the model handler is made.
 * Start subscribes to the session's query event before calling Reset, so the queries that Reset
 * itself sends are recorded too, and LastQuery re-analyzes the newest recorded query against the
 * model. Connect must run before Model, StartAtCell or Start is used, because all of them read the
 * handler that Connect sets. xUnit makes a new instance for each test, so each test gets its own
 * folder, query list and handler, and Dispose removes the folder.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using WelriTia.TOMWrapper;
using Xunit;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger.Tests
{
    /// <summary>
    /// Debug sessions on the small model, served by the folder-backed server stand-in. No query
    /// engine can be had here, so the values themselves are not computed: the queries the session
    /// sends for them are caught, and the tests check that each one is DAX that analyzes cleanly
    /// against the model and carries the context being debugged.
    /// </summary>
    public class DebugSessionTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" format is 32 hex digits with no dashes, so each instance's folder name
        /// is unique and safe to use as a path segment.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "dbg-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Recorded in the order the session sends them; tests that care about one step clear this
        /// list first so LastQuery sees only what that step sent.
        /// </summary>
        private readonly List<string> queries = new List<string>();
        /// <summary>
        /// Null until Connect runs.
        /// </summary>
        private ITabularModelHandler handler;

        public DebugSessionTests()
        {
            Directory.CreateDirectory(folder);
            // The folder was just created and is empty, so this copy cannot collide with an
            // existing file; the server reads the model from this folder.
            File.Copy(Path.Combine(AppContext.BaseDirectory, "Data", "Model.bim"), Path.Combine(folder, "Model.bim"));
        }

        /// <summary>
        /// A recursive delete; an IOException is swallowed so that a cleanup failure does not fail
        /// a test that has already passed.
        /// </summary>
        public void Dispose() { try { Directory.Delete(folder, true); } catch (IOException) { } }

        private TOM.Model Model => handler.Database.Model;

        /// <summary>
        /// Measures are added to the Sales table before the handler is built, so the call tree and
        /// script can resolve them; with no arguments the model is used as the file holds it.
        /// </summary>
        private void Connect(params (string Name, string Expression)[] measures)
        {
            var server = new TOM.Server();
            server.Connect("Data Source=" + folder);
            // Single throws unless the folder serves exactly one database.
            var db = server.Databases.Cast<TOM.Database>().Single();
            foreach (var (name, expression) in measures)
                db.Model.Tables["Sales"].Measures.Add(new TOM.Measure { Name = name, Expression = expression });
            handler = new TabularModelHandlerFactory().FromDatabase(db);
        }

        private DebugSession Start(DebugEntryPoint entry)
        {
            // Only the session's handler and entry point, given to Reset below, are used by these
            // tests.
            var session = new DebugSession(null, null);
            // Handled: the query is not run (there is no engine), only recorded.
            session.DebugQuery += (s, e) => { queries.Add(e.Query); e.Handled = true; };
            // Reset builds the call tree and the script and already sends a query for the current
            // expression, which the first test reads without stepping.
            session.Reset(new DebugSessionInitInfo { Handler = handler, EntryPoint = entry });
            return session;
        }

        /// <summary>Debugging a measure at a pivot grid cell filtered on Product[Category].</summary>
        private DebugSession StartAtCell(string measure)
        {
            var cell = new PivotGridFilterContext { ValueType = PivotGridValueType.Cell };
            // An Equal filter with the single value Bikes; the first test expects it in the query
            // as TREATAS({"Bikes"}, 'Product'[Category]).
            var filter = new ColumnValueFilter(Model.Tables["Product"].Columns["Category"], false, true) { FilterType = ColumnFilterType.Equal };
            filter.FilterValues.Add("Bikes");
            cell.Add(filter);
            return Start(DebugEntryPoint.FromFilterContext(Model.GetEngineFeatures(), Model.Tables["Sales"].Measures[measure], cell));
        }

        /// <summary>
        /// Last throws when nothing has been recorded, so a step that sends no query fails the test
        /// here.
        /// </summary>
        private string LastQuery()
        {
            var query = queries.Last();
            var analysis = AstHelper.BuildQuery(Model, query);
            // The error texts, not just their count, are compared with empty so a failure shows
            // what the analyzer rejected; warnings are allowed.
            Assert.Empty(analysis.Messages.Where(m => m.Type == MessageType.Error).Select(m => m.Message));
            return query;
        }

        /// <summary>
        /// Gives DebugStepper a fixed session; the change event's add and remove do nothing, so
        /// subscriptions are ignored and it is never raised.
        /// </summary>
        private sealed class Provider : IDebugSessionProvider
        {
            public Provider(IDebugSession session) { DebugSession = session; }
            public IDebugSession DebugSession { get; }
            public event EventHandler DebugSessionChanged { add { } remove { } }
        }

        [Fact]
        public void DebuggingAMeasureAtACellBuildsTheCallTreeAndQueriesInTheCellsFilters()
        {
            Connect(("Avg Price", "AVERAGEX(Sales, Sales[Amount] / [Total])"));
            var session = StartAtCell("Avg Price");

            var root = session.CallTree.Root;
            var call = root.Children.Single();
            Assert.Equal((CallTreeNodeType.Function, "AVERAGEX"), (call.Type, ((FunctionNode)call.DaxNode).FunctionName));
            // AVERAGEX's child 0 is its table, Sales, and child 1 the expression evaluated per
            // row, Sales[Amount] / [Total].
            var division = call.Children[1];
            Assert.Equal(CallTreeNodeType.Arithmetic, division.Type);
            // The referenced measure is expanded into its own expression, resolved against the model.
            var total = division.Children.Single(c => c.Type == CallTreeNodeType.Measure);
            Assert.Equal("[Total]", total.Name);
            // Through the measure node and then the SUM inside [Total]'s expression down to its
            // column reference, which must be the model's own Sales[Amount] column object.
            Assert.Same(Model.Tables["Sales"].Columns["Amount"], ((ColumnRefNode)total.Children.Single().Children.Single().DaxNode).TomColumn);

            // [Total] is scripted before the measure that uses it; nodes point into the script.
            var script = session.DaxScript.Split('\n');
            Assert.True(Array.FindIndex(script, l => l.StartsWith("MEASURE Sales[Total]")) < Array.FindIndex(script, l => l.StartsWith("MEASURE Sales[Avg Price]")));
            // Line counts from one, hence the minus one, while Column is a zero-based offset into
            // that line.
            Assert.StartsWith("AVERAGEX(", script[call.Line - 1].Substring(call.Column));

            // The current expression is evaluated in the cell's filter context.
            Assert.Contains("TREATAS({\"Bikes\"}, 'Product'[Category])", LastQuery());
        }

        [Fact]
        public void AUnaryMinusKeepsItsOperandsStepsInTheCallTree()
        {
            Connect(("Negative", "-[Total]"));
            var session = StartAtCell("Negative");

            var minus = session.CallTree.Root.Children.Single();
            Assert.IsType<UnaryNode>(minus.DaxNode);
            // The depth-first walk reaches Sales[Amount] through [Total]'s expansion under the
            // minus node.
            Assert.Contains(minus.Dfs(), n => n.DaxNode is ColumnRefNode c && c.TomColumn == Model.Tables["Sales"].Columns["Amount"]);
        }

        [Fact]
        public void ASwitchsDefaultResultIsNotQueriedAsABranchCondition()
        {
            Connect(("Size", "SWITCH(TRUE(), [Total] > 100, \"Big\", \"Small\")"));
            var session = StartAtCell("Size");
            // Its children are, in order, TRUE(), the condition [Total] > 100, the result "Big"
            // and the default "Small".
            var @switch = session.CallTree.Root.Children.Single();

            // Making the SWITCH current sends a new query for it.
            session.CallTree.Current = @switch;

            var query = LastQuery();
            // Branch conditions are named from the SWITCH's id and the child's id: child 1, the
            // condition, is queried, and child 3, the default result, is not.
            Assert.Contains($"_B{@switch.Id}_{@switch.Children[1].Id}", query);
            Assert.DoesNotContain($"_B{@switch.Id}_{@switch.Children[3].Id}", query);
        }

        [Fact]
        public void AMeasureThatIsOnlyAReferenceIsDebuggedThroughTheMeasureItNames()
        {
            Connect(("Same", "[Double Total]"));
            var session = StartAtCell("Same");

            var named = session.CallTree.Root.Children.Single();
            Assert.Equal((CallTreeNodeType.Measure, "[Double Total]"), (named.Type, named.Name));
            // ... and on through [Double Total] into [Total].
            Assert.Equal("[Total]", named.Children.Single().Children.First().Name);
        }

        [Fact]
        public void SteppingIntoAnIteratorAddsItsRowContextAndIntoAMeasureAContextTransition()
        {
            Connect(("Avg Price", "AVERAGEX(Sales, Sales[Amount] / [Total])"));
            var session = StartAtCell("Avg Price");
            var stepper = new DebugStepper(new Provider(session));

            stepper.StepIn();   // AVERAGEX
            stepper.StepIn();   // its table, Sales
            stepper.StepOver(); // the expression it evaluates for each row
            Assert.Equal(BinaryOperator.Divide, ((BinaryNode)session.CallTree.Current.DaxNode).Operator);
            // Index 0 is the innermost context: after stepping into [Total] below, a context
            // transition takes index 0 and this row context moves to index 1.
            var row = session.EvaluationContextStack[0];
            Assert.True(row.IsRowContext);
            // The row context exposes the columns of the iterated Sales table.
            Assert.Equal(new[] { "Amount", "ProductKey", "Date" }, ((RowContext)row.Context).Iterator.Columns.Select(c => c.Name));
            // The locals are read at the current row of the iteration; the rows themselves are
            // sampled from the iterated table (no engine here, so no data comes back).
            Assert.Contains("TOPNSKIP(1, 0, Sales)", LastQuery());
            // Null because the recorded query is marked handled and never run, yet the call still
            // sends the 1000-row sample query checked next.
            Assert.Null(session.GetRowContextData(row));
            Assert.Contains("TOPNSKIP(1000, 0, Sales)", LastQuery());

            stepper.StepIn();   // Sales[Amount]
            stepper.StepOver(); // [Total]
            Assert.IsType<ContextTransition>(session.EvaluationContextStack[0].Context);
            // The same row context object stays below the transition rather than being rebuilt.
            Assert.Same(row.Context, session.EvaluationContextStack[1].Context);
            // Back to the previous step, Sales[Amount].
            stepper.StepBack();
            Assert.IsType<ColumnRefNode>(session.CallTree.Current.DaxNode);
        }

        [Fact]
        public void ACalculateFilterOverridesTheCellsFilterOnItsColumnAndADisabledCellFilterLeavesTheQueries()
        {
            Connect(("Cars", "CALCULATE([Total], Product[Category] = \"Cars\", ALL(Sales[Date]))"));
            var session = StartAtCell("Cars");
            var stepper = new DebugStepper(new Provider(session));
            stepper.StepIn();   // CALCULATE
            stepper.StepIn();   // its filters come first: Product[Category] = "Cars"
            stepper.StepOver(); // ALL(Sales[Date])
            stepper.StepOver(); // [Total], evaluated in CALCULATE's filters

            var calculate = session.EvaluationContextStack[0];
            Assert.IsType<FilterContext>(calculate.Context);
            Assert.Equal(new[] { "Product[Category] = \"Cars\"", "ALL(Sales[Date])" }, calculate.Filters.Select(f => f.Expression));
            Assert.All(calculate.Filters, f => Assert.Equal(FilterStatus.Active, f.Status));
            var cell = session.EvaluationContextStack.Single(i => i.Context is PivotGridFilterContext);
            // CALCULATE's filter on Product[Category] replaces the cell's filter on that same
            // column, so the cell filter is shown as overridden while ALL(Sales[Date]) touches no
            // cell filter.
            Assert.Equal(FilterStatus.Overridden, cell.Filters.Single().Status);

            queries.Clear();
            // Disabling the filter sends a fresh query; the list was cleared just before so
            // LastQuery reads that query only.
            cell.Filters.Single().Enabled = false;
            Assert.DoesNotContain("Bikes", LastQuery());
        }

        [Fact]
        public void DebuggingAQueryMeasureStepsIntoTheFunctionItCallsWithItsParameterAsALocal()
        {
            Connect();
            var dax = "DEFINE\n  FUNCTION Twice = (x : SCALAR VAL) => x * 2\n  MEASURE Sales[M] = VAR t = [Total] RETURN Twice(t)\nEVALUATE SUMMARIZECOLUMNS(Product[Category], \"M\", [M])";
            var query = (QueryNode)AstHelper.BuildQuery(Model, dax).SemanticTree;
            var filters = new SummarizeColumnsFilterContext();
            var filter = new ColumnValueFilter(Model.Tables["Product"].Columns["Category"], true, true) { FilterType = ColumnFilterType.Equal };
            filter.FilterValues.Add("Bikes");
            filters.Add(filter);
            var session = Start(new DebugEntryPoint(dax, 0, query.EvaluateStatements[0].Expression, filters, null, DaxProperty.Expression,
                ImmutableDictionary<string, object>.Empty.Add("Product[Category]", "Bikes"), query.MeasureDeclarations[0]));

            // Twice(t) is the last child of the root's only child; under it the
            // UserDefinedFunction node holds the body x * 2.
            var invocation = session.CallTree.Root.Children.Single().Children.Last();
            Assert.IsType<UdfInvocationNode>(invocation.DaxNode);
            var body = invocation.Children.Single(c => c.Type == CallTreeNodeType.UserDefinedFunction).Children.Single();
            session.CallTree.Current = body;

            // The parameter is a local bound to the call's argument, and the body is evaluated
            // with it (and the variable the argument names) declared.
            var x = session.Locals.Single(l => l.IsParameter);
            Assert.Equal("x", x.Name);
            // Detail holds the text of the argument bound to the parameter, here the variable t.
            Assert.Equal("t", x.Detail);
            var sent = LastQuery();
            Assert.Contains("VAR x = t", sent);
            Assert.Contains("VAR t = [Total]", sent);
            // The query carries the parameter binding, the variable it names and the function
            // definition so that the body can be evaluated on its own.
            Assert.Contains("FUNCTION Twice", sent);
        }

        [Fact]
        public void WatchesAreQueriedInTheCurrentContextAndBrokenOnesShowTheirError()
        {
            Connect(("Avg Price", "AVERAGEX(Sales, Sales[Amount] / [Total])"));
            var session = StartAtCell("Avg Price");
            queries.Clear();

            var good = session.AddWatch("[Total] * 2");
            var broken = session.AddWatch("SUM(");
            var unknown = session.AddWatch("[Nope] + 1");
            // Only the watch that parses and analyzes is queried, hence a single query; the other
            // two get their error as their value without one.
            session.RefreshWatchExpressions();

            Assert.Single(queries);
            // The result column is named by the watch's id.
            Assert.Contains($"ROW(\"{good.Id}\", [Total] * 2)", LastQuery());
            Assert.Equal("Syntax error at end of input (line 1, column 5).", broken.Value.FormattedValue);
            Assert.Contains("[Nope]", unknown.Value.FormattedValue);
        }

        [Fact]
        public void SyntaxBuiltFromAnAnalyzedExpressionEmitsDaxThatParsesBackToTheSameTree()
        {
            Connect();
            var text = "VAR t = CALCULATE([Total], Product[Category] IN {\"Bikes\", \"Cars\"}) RETURN IF(NOT t > 1, -t ^ 2, (t - 1) * 3 & \"x\")";
            var tree = AstHelper.BuildMeasure(Model, Model.Tables["Sales"], text).SemanticTree;

            // The lambda gives null for every node.
            var emitted = DebugSyntax.Emit(DebugSyntax.Of(tree, _ => null));
            var again = AstHelper.BuildMeasure(Model, Model.Tables["Sales"], emitted).SemanticTree;

            // Compares only node types and nesting, so the text may differ in spacing or
            // parentheses but must parse to the same tree; the input covers VAR, IN with a set,
            // NOT, unary minus, power, parentheses and the & operator.
            string Shape(DaxBaseNode n) => n.GetType().Name + "(" + string.Join(",", n.Children.Select(Shape)) + ")";
            Assert.Equal(Shape(tree), Shape(again));
            // Parsing the emitted text and emitting it again must give the same string.
            Assert.Equal(emitted, DebugSyntax.Emit(DebugSyntax.Parse(emitted)));
        }
    }
}
