// Stands in for the Dax.Analyzer library: the node of an M parameter (a model expression) that a DAX
// expression refers to by name.
using Antlr4.Runtime;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer.Ast
{
    public class MParameterDeclarationNode : DaxBaseNode
    {
        public MParameterDeclarationNode(ParserRuleContext ctx, string name, TOM.NamedExpression namedExpression) : base(ctx)
        {
            MParameterName = name;
            NamedExpression = namedExpression;
        }

        public string MParameterName { get; }

        public TOM.NamedExpression NamedExpression { get; }
    }
}
