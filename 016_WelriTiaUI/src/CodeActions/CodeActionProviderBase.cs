using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using SydeLor.Configuration;

namespace WelriTia.UI.CodeActions
{
    /// <summary>
    /// A code action provider looks at one node of the DAX tree and offers a CodeAction when its fix
    /// applies there. The helpers build the replacement text from the nodes' own source: T (a node
    /// or token as text), F (a function call), C (parts joined) and TransformFunction (a call with its
    /// arguments chosen and rewritten).
    /// </summary>
    public abstract class CodeActionProviderBase
    {
        protected CodeActionProviderBase(CodeActionsController controller)
        {
            Controller = controller;
        }

        public CodeActionsController Controller { get; }

        public abstract string Name { get; }
        public abstract string Description { get; }
        public abstract string Id { get; }
        public abstract CodeActionCategory Category { get; }

        /// <summary>The action this provider offers for the node, or null.</summary>
        public virtual CodeAction? GetCodeActionIfApplicable(DaxBaseNode node) => null;

        protected IDaxFormattingOptions FormattingOptions => Controller.FormattingOptions;

        /// <summary>The node's source, with the parentheses written around it.</summary>
        protected static string T(DaxBaseNode node)
        {
            if (node == null) return null;
            return new string('(', node.Parentheses) + node.GetText() + new string(')', node.Parentheses);
        }

        /// <summary>The text of a lexer token type (DaxParser.NOT gives "NOT").</summary>
        protected static string T(int tokenType)
        {
            var name = DaxLexer.DefaultVocabulary.GetLiteralName(tokenType) ?? DaxLexer.DefaultVocabulary.GetSymbolicName(tokenType);
            return name.Trim('\'');
        }

        /// <summary>A function call; null arguments are left out.</summary>
        protected static string F(DaxFunction function, params string[] args) => F(function.GetName(), args);

        protected static string F(string function, params string[] args) => function + "(" + string.Join(", ", args.Where(a => a != null)) + ")";

        /// <summary>Nodes, token types and strings joined by the separator.</summary>
        protected static string C(string separator, params object[] parts) => string.Join(separator, parts.Select(p => p switch
        {
            DaxBaseNode n => T(n),
            int token => T(token),
            _ => p?.ToString()
        }).Where(s => s != null));

        /// <summary>
        /// The call rewritten as a call of newFunction: each argument goes through the selector with its
        /// index, and those it gives null for are dropped.
        /// </summary>
        protected static string TransformFunction(FunctionNode function, DaxFunction newFunction, Func<DaxBaseNode, int, string> selector) =>
            F(newFunction, function.Arguments.Select((arg, i) => selector(arg, i)).ToArray());

        protected static bool IsInvertibleComparison(BinaryOperator op) => op is BinaryOperator.Equal or BinaryOperator.NotEqual
            or BinaryOperator.LessThan or BinaryOperator.GreaterThan or BinaryOperator.LessThanOrEqual or BinaryOperator.GreaterThanOrEqual;

        /// <summary>The token of the comparison that is true exactly when op is false.</summary>
        protected static int GetOppositeToken(BinaryOperator op) => op switch
        {
            BinaryOperator.Equal => DaxLexer.NEQ,
            BinaryOperator.NotEqual => DaxLexer.EQ,
            BinaryOperator.LessThan => DaxLexer.GTE,
            BinaryOperator.GreaterThanOrEqual => DaxLexer.LT,
            BinaryOperator.GreaterThan => DaxLexer.LTE,
            BinaryOperator.LessThanOrEqual => DaxLexer.GT,
            _ => throw new ArgumentException("Not an invertible comparison: " + op, nameof(op))
        };

        /// <summary>An argument that is no filter table.</summary>
        protected static bool IsNotFilter(DaxBaseNode node) => node.Result?.IsFilter() != true;

        /// <summary>The columns the predicate refers to, each once.</summary>
        protected static IEnumerable<DaxColumn> GetAllColumnsInPredicate(DaxBaseNode node)
        {
            var columns = new List<DaxColumn>();
            void Visit(DaxBaseNode n)
            {
                if (n is ColumnRefNode { Column: not null } c && !columns.Any(x => x.TableName == c.Column.TableName && x.Name == c.Column.Name))
                    columns.Add(c.Column);
                foreach (var child in n.Children) Visit(child);
            }
            Visit(node);
            return columns;
        }
    }
}
