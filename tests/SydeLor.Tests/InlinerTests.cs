/*
 * Tests the inliner that replaces a measure or a user-defined function call with the expression
 * text it stands for. The function tests parse DAX against a hand-built tabular model, take the
 * single call node from the semantic tree and check what InlineUdf returns for it. InlineMeasure
 * is tested on its own, and its flag decides whether the text is wrapped in CALCULATE.
 */
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;
using SydeLor.Configuration;
using SydeLor.Features.Refactoring;
using Xunit;

namespace SydeLor.Tests
{
    public class InlinerTests
    {
        /// <summary>
        /// Single throws unless the parsed text holds exactly one function-call node, so the DAX in
        /// each test must contain one call.
        /// </summary>
        private static UdfInvocationNode Call(SemanticAnalysis analysis) =>
            analysis.SemanticTree.Dfs().OfType<UdfInvocationNode>().Single();

        [Fact]
        public void Inline_measure_wraps_a_context_transition_sensitive_expression_in_calculate()
        {
            var model = new Model();
            var sales = new Table { Name = "Sales" };
            sales.Columns.Add(new DataColumn { Name = "Qty", DataType = DataType.Int64 });
            model.Tables.Add(sales);
            var tree = AstHelper.Parse(model, "SUM(Sales[Qty])").SemanticTree;
            // An aggregation over a column counts as sensitive to context transition, while a
            // constant expression does not.
            Assert.True(Inliner.IsContextTransitionSensitive(tree));
            Assert.False(Inliner.IsContextTransitionSensitive(AstHelper.Parse(model, "1 + 2").SemanticTree));
            Assert.Equal("CALCULATE(SUM(Sales[Qty]))", Inliner.InlineMeasure("SUM(Sales[Qty])", true));
            Assert.Equal("SUM(Sales[Qty])", Inliner.InlineMeasure("SUM(Sales[Qty])", false));
        }

        [Fact]
        public void Inline_udf_replaces_the_call_with_the_body_bound_to_the_arguments()
        {
            var dax = "DEFINE FUNCTION Twice = (x : SCALAR VAL) => x * 2\nEVALUATE { Twice(3) }";
            var call = Call(AstHelper.Parse(new Model(), dax));
            var inlined = Inliner.InlineUdf(call, new NodeIndentDetails(0, false), dax, DaxFormattingOptions.Default);
            Assert.Equal("3 * 2", inlined);
        }

        [Fact]
        public void Inline_udf_substitutes_every_argument_at_its_own_place()
        {
            var dax = "DEFINE FUNCTION Plus = (a : SCALAR VAL, b : SCALAR VAL) => a + b\nEVALUATE { Plus(10, 20) }";
            var call = Call(AstHelper.Parse(new Model(), dax));
            Assert.Equal("10 + 20", Inliner.InlineUdf(call, new NodeIndentDetails(0, false), dax, DaxFormattingOptions.Default));
        }

        [Fact]
        public void Inline_udf_brackets_an_argument_that_binds_looser_than_its_operator()
        {
            // & binds looser than *, so placing the argument bare in front of * 2 would change its
            // meaning; the inliner brackets it instead.
            var dax = "DEFINE FUNCTION Twice = (x : SCALAR VAL) => x * 2\nEVALUATE { Twice(\"1\" & \"2\") }";
            var call = Call(AstHelper.Parse(new Model(), dax));
            Assert.Equal("(\"1\" & \"2\") * 2", Inliner.InlineUdf(call, new NodeIndentDetails(0, false), dax, DaxFormattingOptions.Default));
        }

        [Fact]
        public void Inline_udf_keeps_an_argument_with_a_reference_as_a_variable_and_refuses_a_wrong_argument_count()
        {
            var model = new Model();
            var sales = new Table { Name = "Sales" };
            sales.Columns.Add(new DataColumn { Name = "Qty", DataType = DataType.Int64 });
            sales.Measures.Add(new Measure { Name = "Total", Expression = "SUM(Sales[Qty])" });
            model.Tables.Add(sales);
            model.Functions.Add(new Function { Name = "Twice", Expression = "(x : SCALAR VAL) => x + x" });

            // Here the function comes from the model rather than from a DEFINE block.
            var dax = "Twice([Total])";
            var inlined = Inliner.InlineUdf(Call(AstHelper.Parse(model, dax)), new NodeIndentDetails(0, true), dax, DaxFormattingOptions.Default);
            // The argument holds a measure reference, so it is bound once with VAR rather than
            // copied into each use of x.
            Assert.Equal("VAR x = [Total] RETURN x + x", inlined);

            var wrong = "Twice(1, 2)";
            // Two arguments against a function with one parameter give null instead of text.
            Assert.Null(Inliner.InlineUdf(Call(AstHelper.Parse(model, wrong)), new NodeIndentDetails(0, true), wrong, DaxFormattingOptions.Default));
        }
    }
}
