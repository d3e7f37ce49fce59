// Stand-in for the DAX Optimizer service (part of ServiceStandIn): the syntax tokens and syntax tree
// of each object's DAX in the report, built with the Dax.Analyzer stand-in's lexer and parser over a
// model holding the uploaded VPAX's tables, columns and measures (their obfuscated names).
using System.Collections.Generic;
using System.Linq;
using Antlr4.Runtime;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Newtonsoft.Json.Linq;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace DaxOptimizerService
{
    internal static class SyntaxReport
    {
        /// <summary>The model the DAX of the VPAX names: each table with its columns and measures.</summary>
        public static TOM.Model ModelOf(JObject daxModel, System.Func<JToken?, string, string?> nameOf)
        {
            var model = new TOM.Model();
            foreach (var t in daxModel["Tables"] as JArray ?? new JArray())
            {
                var table = new TOM.Table { Name = nameOf(t["TableName"], "Name") };
                foreach (var c in t["Columns"] as JArray ?? new JArray())
                    table.Columns.Add(new TOM.DataColumn { Name = nameOf(c["ColumnName"], "Name"), DataType = TOM.DataType.Variant });
                foreach (var m in t["Measures"] as JArray ?? new JArray())
                    table.Measures.Add(new TOM.Measure { Name = nameOf(m["MeasureName"], "Name"), Expression = nameOf(m["MeasureExpression"], "Expression") });
                model.Tables.Add(table);
            }
            return model;
        }

        /// <summary>Every token of the text, whitespace and comments included, with its kind as the report numbers it.</summary>
        public static (JArray Json, List<IToken> Tokens) Tokens(string dax)
        {
            var tokens = dax.Tokenize(hidden: true);
            var json = new JArray(tokens.Select(t => new JObject { ["type"] = TokenType(t.Type), ["fromChar"] = t.StartIndex, ["toChar"] = t.StopIndex }));
            return (json, tokens);
        }

        private static int TokenType(int type) => type switch
        {
            DaxLexer.WS => 0,
            DaxLexer.LINE_COMMENT => 1,
            DaxLexer.BLOCK_COMMENT => 2,
            DaxLexer.STRING_LITERAL => 3,
            DaxLexer.TABLE_QUOTED => 4,
            DaxLexer.ID => 5,
            DaxLexer.COLUMN_REF => 6,
            DaxLexer.UNTERMINATED_QUOTED => 7,
            DaxLexer.UNTERMINATED_BRACKET => 8,
            _ => 9, // a kind the report does not name (keywords, operators, numbers...)
        };

        /// <summary>The parsed expression as report nodes: type, token range, names and children.</summary>
        public static JObject Tree(TOM.Model model, string dax, List<IToken> tokens)
        {
            var root = AstHelper.Parse(model, dax).SemanticTree;
            return root == null ? new JObject { ["type"] = 0 } : Node(root, tokens);
        }

        private static JObject Node(DaxBaseNode node, List<IToken> tokens)
        {
            var (type, name, table) = node switch
            {
                BinaryNode => (1, null, null),
                UnaryNode => (2, null, null),
                LiteralNode => (3, null, null),
                KeywordNode k => (4, k.Keyword, null),
                TableConstructorNode => (5, null, null),
                InNode => (6, null, null),
                DataTableNode => (7, null, null),
                VariableDeclarationBlockNode => (8, null, null),
                VariableDeclarationNode v => (9, v.Name, null),
                VariableRefNode v => (10, v.Name, null),
                IFunctionNode f => (11, f.FunctionName, null),
                MeasureRefNode m => (12, m.MeasureName, m.TableName),
                ColumnRefNode c => (13, c.ColumnName, c.TableName),
                TableRefNode t => (14, t.TableName, null),
                _ => (0, (string?)null, (string?)null),
            };
            var json = new JObject { ["type"] = type };
            if (node.FromChar >= 0 && node.ToChar >= node.FromChar)
            {
                json["fromToken"] = tokens.FindIndex(t => t.StopIndex >= node.FromChar);
                json["toToken"] = tokens.FindLastIndex(t => t.StartIndex <= node.ToChar);
            }
            if (name != null) json["name"] = name;
            if (table != null) json["table"] = table;
            json["children"] = new JArray(node.Children.Select(c => Node(c, tokens)));
            return json;
        }
    }
}
