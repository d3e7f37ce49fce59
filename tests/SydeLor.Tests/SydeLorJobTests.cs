/*
 * Covers the DAX editor jobs against a small in-memory model: formatting with TextFormatter,
 * calltips from the token stream, scripting model objects back to DAX with DaxScripter, and KPI
 * references. SmallModel builds one Sales table with two data columns, a calculated column and a
 * measure. Format tokenizes the text, builds a formatter over those tokens and formats the parse
 * of the same text.
 */
using System.Linq;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Microsoft.AnalysisServices.Tabular;
using SydeLor;
using SydeLor.Configuration;
using SydeLor.Features.Calltips;
using SydeLor.Features.Formatting;
using Xunit;

namespace SydeLor.Tests
{
    public class SydeLorJobTests
    {
        private static Model SmallModel()
        {
            var model = new Model();
            var sales = new Table { Name = "Sales" };
            sales.Columns.Add(new DataColumn { Name = "Qty", DataType = DataType.Int64, SourceColumn = "Qty" });
            sales.Columns.Add(new DataColumn { Name = "Price", DataType = DataType.Decimal, SourceColumn = "Price" });
            sales.Columns.Add(new CalculatedColumn { Name = "Amount", DataType = DataType.Decimal, Expression = "Sales[Qty]*Sales[Price]" });
            sales.Measures.Add(new Measure { Name = "Total", Expression = "SUMX(Sales,Sales[Qty]*Sales[Price])" });
            model.Tables.Add(sales);
            return model;
        }

        private static string Format(string dax, Model model)
        {
            var all = AstHelper.Tokenize(dax, DaxLocale.English, true);
            var formatter = new TextFormatter(dax, all, Locale.US, DaxFormattingOptions.Default, DaxCodeAssistSettings.Default, 120, false);
            return formatter.GetFormattedText(AstHelper.Parse(model, dax));
        }

        [Fact]
        public void FormatDocument_breaks_a_long_call_and_keeps_comments()
        {
            // The input is long, mixes case and holds a line comment. The output must keep the
            // comment, write sumx as SUMX and break across lines.
            var dax = "sumx(Sales, // rows\nSales[Qty]*Sales[Price]) + CALCULATE(SUM(Sales[Qty]), FILTER(ALL(Sales), Sales[Price] > 100), KEEPFILTERS(Sales[Qty] > 1))";
            var text = Format(dax, SmallModel());
            Assert.Contains("// rows", text);
            Assert.StartsWith("SUMX", text);
            Assert.Contains("\n", text);
            // formatting again changes nothing
            Assert.Equal(text, Format(text, SmallModel()));
        }


        [Fact]
        public void Formatting_in_the_semicolon_locale_writes_semicolons_between_paired_arguments()
        {
            // Tokens, formatter and parse all use the European settings. The result must contain
            // no comma even though TOPN's expression and order arguments come in pairs.
            var dax = "TOPN(10; Sales; Sales[Qty] * Sales[Price] + Sales[Qty] * 1000; DESC; Sales[Price] * Sales[Qty] - Sales[Price] * 1000; ASC; Sales[Qty] + Sales[Price]; DESC)";
            var all = AstHelper.Tokenize(dax, DaxLocale.European, true);
            var formatter = new TextFormatter(dax, all, Locale.NonUS, DaxFormattingOptions.Default, DaxCodeAssistSettings.Default, 120, false);
            Assert.DoesNotContain(",", formatter.GetFormattedText(AstHelper.Parse(SmallModel(), dax, ExpressionType.Auto, locale: DaxLocale.European)));
        }

        [Fact]
        public void Calltip_names_the_parameter_under_the_caret()
        {
            var dax = "SUMX(Sales, ";
            var tokens = AstHelper.Tokenize(dax, DaxLocale.English, true);
            // The caret sits at the end of the text, after "Sales, ", which puts it in the second
            // argument; ParameterIndex counts from 0, giving 1.
            var calltip = CalltipDeterminer.GetCalltip(tokens, dax.Length, false, null);
            Assert.NotNull(calltip);
            Assert.Equal("SUMX", calltip.Function.Name);
            Assert.Equal(1, calltip.ParameterIndex);
            Assert.Equal("Expression", calltip.Function.Parameters[calltip.ParameterIndex].Name);
        }

        [Fact]
        public void DaxScripter_scripts_measure_column_calculation_group_and_function()
        {
            var model = SmallModel();
            var sales = model.Tables["Sales"];
            var options = DaxFormattingOptions.Default;

            var measure = DaxScripter.Script(sales.Measures["Total"], options);
            Assert.StartsWith("MEASURE Sales[Total] = ", measure);
            Assert.Contains("SUMX", measure);

            // Calculated columns and calculation groups are scripted through an instance built
            // with the options, while measures and functions use static Script methods.
            var column = new DaxScripter(options).Script((CalculatedColumn)sales.Columns["Amount"], null);
            Assert.StartsWith("COLUMN Sales[Amount] = ", column);

            // A calculation group is a table whose CalculationGroup is set. Its Name column gives
            // the header 'Time Intelligence'[Name], with the table name quoted because it holds a
            // space.
            var cg = new Table { Name = "Time Intelligence", CalculationGroup = new CalculationGroup() };
            cg.Columns.Add(new DataColumn { Name = "Name", DataType = DataType.String, SourceColumn = "Name" });
            cg.CalculationGroup.CalculationItems.Add(new CalculationItem { Name = "YTD", Expression = "TOTALYTD(SELECTEDMEASURE(), 'Date'[Date])" });
            model.Tables.Add(cg);
            var group = new DaxScripter(options).Script(cg.CalculationGroup, null);
            Assert.StartsWith("CALCULATIONGROUP 'Time Intelligence'[Name]", group);
            Assert.Contains("YTD", group);

            var fn = new Function { Name = "Double", Expression = "(x : SCALAR VAL) => x * 2" };
            model.Functions.Add(fn);
            // Trim strips surrounding whitespace, so the comparison covers only the header and the
            // unchanged expression.
            Assert.Equal("FUNCTION Double = (x : SCALAR VAL) => x * 2", DaxScripter.Script(fn, options).Trim());
        }
    
        [Fact]
        public void Formatting_keeps_a_kpi_reference_to_the_measure_part_it_names()
        {
            var model = SmallModel();
            model.Tables["Sales"].Measures["Total"].KPI = new KPI { StatusExpression = "1", TargetExpression = "2" };
            // With a KPI on Total, [_Total Status] and [_Total Goal] resolve to its status and
            // target parts, and formatting rewrites any casing to the declared names.
            Assert.Equal("[_Total Status] + [_Total Goal]", Format("[_total status]+[_TOTAL GOAL]", model));
            // a KPI part of a measure without a KPI is not a measure reference
            var plain = SmallModel();
            Assert.True(AstHelper.Parse(plain, "[_Total Status]").HasError);
        }

        [Fact]
        public void Formatting_text_with_a_syntax_error_is_refused()
        {
            // The missing closing bracket makes the parse fail, and formatting then throws rather
            // than returning text.
            Assert.Throws<CannotFormatException>(() => Format("SUM(Sales[Qty]", SmallModel()));
        }
    }
}
