/*
 * Drives the M analyzer through its static entry points. ParseExpression returns errors, the
 * inferred result and the implicit data sources; Tokenize returns the visible tokens;
 * ReplaceIdentifier rewrites one name throughout a text. Each test passes an M expression as a
 * string and checks the part of the answer that its own job produces.
 */
using System.Linq;
using M.Analyzer;
using Xunit;

namespace M.Analyzer.Tests
{
    /// <summary>One test per job of the M analyzer, through MAnalyzer as 006 calls it.</summary>
    public class MAnalyzerJobTests
    {
        [Fact]
        public void SqlDatabaseNavigationGivesTheTableAndItsImplicitSource()
        {
            // The record selector with Schema and Item, followed by [Data], picks one table out of
            // the database, so the result is a data table carrying all four names.
            var analysis = MAnalyzer.ParseExpression("Sql.Database(\"srv\",\"db\"){[Schema=\"dbo\",Item=\"T\"]}[Data]");

            Assert.Empty(analysis.Errors);
            var table = Assert.IsType<MDataTableResult>(analysis.Result);
            Assert.Equal(("srv", "db", "dbo", "T"), (table.Server, table.Database, table.Schema, table.Name));
            var source = Assert.Single(analysis.ImplicitSources);
            Assert.Equal(ServerType.Sql, source.ServerType);
            // The identifier is the type prefix followed by server and database separated by ';':
            // "SQL/" + "srv" + ";" + "db".
            Assert.Equal("SQL/srv;db", source.GetIdentifier());
        }

        /// <summary>
        /// In the Databricks row, host and HTTP path appear back to back because the path brings
        /// its own leading '/'.
        /// </summary>
        [Theory]
        [InlineData("Odbc.DataSource(\"dsn=MyDsn\", [HierarchicalNavigation=true]){[Name=\"db\",Kind=\"Database\"]}[Data]", ServerType.Odbc, "ODBC/dsn=MyDsn;db")]
        [InlineData("Databricks.Catalogs(\"adb-1.net\", \"/sql/1.0/warehouses/abc\", [Catalog=null, Database=null])", ServerType.Databricks, "Databricks/adb-1.net/sql/1.0/warehouses/abc")]
        [InlineData("OleDb.DataSource(\"Provider=SQLOLEDB;Data Source=srv\", [Query=\"select 1 as x\"])", ServerType.OleDb, "OleDb/Provider=SQLOLEDB;Data Source=srv")]
        // an option of unknown value keeps the source
        [InlineData("Sql.Database(\"srv\", \"db\", [MaxDegreeOfParallelism=Number.Random()])", ServerType.Sql, "SQL/srv;db")]
        public void OtherSourcesGiveTheirImplicitSource(string m, ServerType serverType, string identifier)
        {
            var analysis = MAnalyzer.ParseExpression(m);

            Assert.Empty(analysis.Errors);
            var source = Assert.Single(analysis.ImplicitSources);
            Assert.Equal(serverType, source.ServerType);
            Assert.Equal(identifier, source.GetIdentifier());
        }

        [Fact]
        public void LetExpressionWithEachFunctionRecordListAndTypeSyntaxParses()
        {
            // One parse covers a #table literal, a table type, a comment, a function with optional
            // and nullable parameters, quoted names, a list range and an each expression. The
            // columns come out as A and B from the literal, plus C from AddColumn.
            const string m = "let\n" +
                "  Source = #table({\"A\", \"B\"}, {{1, \"x\"}}),\n" +
                "  t = type table [A = number, B = nullable text],\n" +
                "  // a comment\n" +
                "  f = (x as number, optional y as nullable text) => x * 2.5,\n" +
                "  r = [a = 1, #\"b c\" = \"t\"],\n" +
                "  l = {1..3, f(2)},\n" +
                "  Typed = Table.TransformColumnTypes(Source, {{\"A\", Int64.Type}, {\"B\", type text}}),\n" +
                "  #\"Added C\" = Table.AddColumn(Typed, \"C\", each [A] + r[a], type number)\n" +
                "in\n" +
                "  #\"Added C\"";

            var analysis = MAnalyzer.ParseExpression(m);

            Assert.Empty(analysis.Errors);
            var table = Assert.IsType<MTableResult>(analysis.Result);
            Assert.Equal(new[] { "A", "B", "C" }, table.Columns.Select(c => c.Name));
        }

        [Fact]
        public void BrokenExpressionReportsItsErrorWithPosition()
        {
            // The missing comma between "srv" and "db" makes "db" the offending symbol.
            var analysis = MAnalyzer.ParseExpression("let\n  Source = Sql.Database(\"srv\" \"db\")\nin Source");

            Assert.Same(MResult.Error, analysis.Result);
            var error = analysis.Errors.First();
            Assert.Equal("db", error.OffendingSymbol);
            // Error lines count from 1 and columns from 0: on the second line, the opening quote
            // of "db" sits at column 30, after two spaces and the 28 characters before it.
            Assert.Equal((2, 30), (error.Line, error.CharPositionInLine));
        }

        [Fact]
        public void TokenizeSkipsHiddenTokensAndNumbersLinesFromZero()
        {
            var tokens = MAnalyzer.Tokenize("let\n  #\"My Src\" = 1 /* c */\nin #\"My Src\"", false, out var hasError);

            Assert.False(hasError);
            Assert.Equal(new[] { "let", "#\"My Src\"", "=", "1", "in", "#\"My Src\"" }, tokens.Select(t => t.Text));
            // TokenIndex counts only the returned tokens, 0 to 5, so whitespace and the block
            // comment take no index.
            Assert.Equal(Enumerable.Range(0, 6), tokens.Select(t => t.TokenIndex));
            // Token lines count from 0, unlike the parser errors above, which report the second
            // line as 2.
            Assert.Equal(new[] { 0, 1, 1, 1, 2, 2 }, tokens.Select(t => t.Line));
        }

        [Fact]
        public void ReplaceIdentifierRenamesPlainAndQuotedReferences()
        {
            // SourceX shares a prefix with Source but stays as it is, and #"Source" counts as the
            // same name. The new name holds a space, so every occurrence is written in #"..."
            // form.
            var result = MAnalyzer.ReplaceIdentifier("let Source = 1, SourceX = #\"Source\" + 1 in Source", "Source", "New Src");

            Assert.Equal("let #\"New Src\" = 1, SourceX = #\"New Src\" + 1 in #\"New Src\"", result);
        }
    }
}
