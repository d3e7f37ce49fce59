/*
 * Checks MAnalyzer.ParseExpression on single M expressions: computed text values, exact semantic
 * error messages and positions, lexer failures, grouping of implicit data sources, and data source
 * options. It also covers the two callbacks, one that supplies a navigated table's columns and one
 * that resolves other queries by name. Results are read back as MTextResult, MTableResult or
 * MDataTableResult, or compared by reference with the shared MResult.Error and MTypes values.
 */
using System.Collections.Generic;
using System.Linq;
using M.Analyzer;
using Xunit;

namespace M.Analyzer.Tests
{
    /// <summary>The grammar and visitor rules the analyzer's jobs rest on, and their error paths.</summary>
    public class MAnalyzerRuleTests
    {
        /// <summary>
        /// Fails unless there is exactly one error and that error is an MSemanticError.
        /// </summary>
        private static MSemanticError SingleSemanticError(string m) =>
            Assert.IsType<MSemanticError>(Assert.Single(MAnalyzer.ParseExpression(m).Errors));

        /// <summary>
        /// Trace: the doubled quote in "a""b" unescapes to a"b, and &amp; appends c to give a"bc.
        /// 1.5 * 2 stays a real number, 3, which Text.From writes as "3".
        /// </summary>
        [Theory]
        // literals: text unescaped, real numbers kept
        [InlineData("\"a\"\"b\" & \"c\"", "a\"bc")]
        [InlineData("Text.From(1.5 * 2)", "3")]
        // quoted identifiers as variable and field names
        [InlineData("let #\"My Var\" = [#\"Sales (EUR)\" = \"x\"] in #\"My Var\"[#\"Sales (EUR)\"]", "x")]
        [InlineData("let r = [Column Name = \"y\"] in r[Column Name]", "y")]
        public void ValuesAreComputedThroughTheGrammar(string m, string? expectedText)
        {
            var analysis = MAnalyzer.ParseExpression(m);

            Assert.Empty(analysis.Errors);
            Assert.Equal(expectedText, Assert.IsType<MTextResult>(analysis.Result).Value);
        }

        [Fact]
        public void DateTypeNameIsTheDateType()
        {
            Assert.Same(MTypes.Date, MAnalyzer.ParseExpression("Date.Type").Result);
        }

        /// <summary>
        /// The first three cases show that parts of a multi-word field name may be joined only by
        /// spaces. A comment, a tab or a quoted identifier between the parts gives the single error
        /// "SyntaxError".
        /// </summary>
        [Theory]
        [InlineData("[a = 1][a /* c */ b]", "SyntaxError")]
        [InlineData("[a = 1][a\tb]", "SyntaxError")]
        [InlineData("[a = 1][#\"a\" b]", "SyntaxError")]
        [InlineData("[a = 1][b]", "Unknown field [b]. Did you use the [field] shorthand for a _[field] outside of an 'each' expression?")]
        [InlineData("Table.TransformColumns(Table.TransformColumnTypes(#table({\"A\"}, {}), {{\"A\", type record}}), {{\"A\", each [x]}})", "Unknown field [x].")]
        [InlineData("[a = 1, A = 2]", "A field named 'A' already exists in the record.")]
        [InlineData("let t = Table.AddColumn(#table({\"A\"}, {}), \"C\", each [a = 1, a = 2]) in a", "Unknown identifier 'a'.")]
        [InlineData("let f = (x as number) => x in f()", "Function expects at least 1 parameter(s).")]
        [InlineData("let f = (x as number) => x in f(\"t\")", "Function expected an expression of type 'Number' as parameter number 1.")]
        [InlineData("let f = (x as time) => x in f(\"t\")", "Function expected an expression of type 'Time' as parameter number 1.")]
        [InlineData("Table.RenameColumns(#table({\"A\"}, {}), {\"A\"})", "Unexpected parameter.")]
        [InlineData("missing", "Unknown identifier 'missing'.")]
        public void SemanticErrorsAreReported(string m, string message)
        {
            Assert.Equal(message, SingleSemanticError(m).Message);
        }

        [Fact]
        public void RenamingAMissingColumnIsReportedAtTheArgumentAndKeepsTheTable()
        {
            var analysis = MAnalyzer.ParseExpression("Table.RenameColumns(#table({\"A\", \"B\"}, {}), {{\"B\", \"C\"}, {\"Z\", \"Y\"}})");

            Assert.Equal(new[] { "A", "C" }, Assert.IsType<MTableResult>(analysis.Result).Columns.Select(c => c.Name));
            var error = Assert.IsType<MSemanticError>(Assert.Single(analysis.Errors));
            // The rename of B to C is applied and A is kept, while the missing Z is reported.
            // Position 44 is the zero-based index where the outer list argument {{ begins, not the
            // Z pair inside it.
            Assert.Equal(("The column 'Z' of the table wasn't found.", 44), (error.Message, error.CharPositionInLine));
        }

        [Fact]
        public void UnimplementedLibraryFunctionFlagsTheAnalysisUnsupported()
        {
            // The unimplemented Excel.Workbook call is marked on the analysis through the
            // Unsupported flag.
            Assert.True(MAnalyzer.ParseExpression("Excel.Workbook(File.Contents(\"x\"))").Unsupported);
        }

        [Fact]
        public void LexerErrorsStopTheAnalysis()
        {
            // The character after "1 " is not valid in M: the lexer reports it at zero-based
            // column 2 and the result is MResult.Error.
            var analysis = MAnalyzer.ParseExpression("1 \u00a7 2");

            Assert.Same(MResult.Error, analysis.Result);
            Assert.Contains(analysis.Errors, e => e.Message!.StartsWith("token recognition error") && e.CharPositionInLine == 2);
            MAnalyzer.Tokenize("1 \u00a7 2", false, out var hasError);
            Assert.True(hasError);
            // ReplaceIdentifier returns its input unchanged when that input does not lex.
            Assert.Equal("a \u00a7", MAnalyzer.ReplaceIdentifier("a \u00a7", "a", "b"));
        }

        [Fact]
        public void ASourceWithADatabaseReplacesTheServerOnlySourceOfItsGroup()
        {
            // Both sources name server srv, and the one with database db replaces the server-only
            // Sql.Databases source, leaving one implicit source.
            var analysis = MAnalyzer.ParseExpression("let a = Sql.Databases(\"srv\"), b = Sql.Database(\"srv\", \"db\") in {a, b}");

            Assert.Equal("db", Assert.Single(analysis.ImplicitSources).Database);
        }

        [Fact]
        public void OneLakeOptionsAreBuiltFromAnOptionsDictionary()
        {
            var options = MDataSourceOptions.From(ServerType.OneLake, new Dictionary<string, object> { ["BlockSize"] = 4 });

            Assert.Equal(4, Assert.IsType<MDataLakeOptions>(options).BlockSize);
        }

        [Fact]
        public void SchemaHandlerSuppliesColumnsOrFailsTheTable()
        {
            const string m = "Sql.Database(\"srv\", \"db\"){[Schema=\"dbo\", Item=\"T\"]}[Data]";

            // The handler runs for the navigated table. Adding columns and setting Handled
            // supplies the schema. Setting Handled with an ErrorMessage turns the result into
            // MResult.Error, with that message as the only error.
            var withColumns = MAnalyzer.ParseExpression(m, e => { e.AddColumn("Id", MTypes.Number); e.Handled = true; });
            Assert.Equal("Id", Assert.Single(Assert.IsType<MDataTableResult>(withColumns.Result).Columns).Name);

            var failed = MAnalyzer.ParseExpression(m, e => { e.Handled = true; e.ErrorMessage = "no access"; });
            Assert.Same(MResult.Error, failed.Result);
            Assert.Equal("no access", Assert.Single(failed.Errors).Message);
        }

        [Fact]
        public void ExternalQueryResolvesOtherQueriesByName()
        {
            // The callback returns the parsed "hi" for the name Other and null for any other name,
            // so Other & "!" gives hi!.
            var analysis = MAnalyzer.ParseExpression("Other & \"!\"", externalQuery: name => name == "Other" ? MAnalyzer.ParseExpression("\"hi\"").Result : null);

            Assert.Equal("hi!", Assert.IsType<MTextResult>(analysis.Result).Value);
        }
    }
}
