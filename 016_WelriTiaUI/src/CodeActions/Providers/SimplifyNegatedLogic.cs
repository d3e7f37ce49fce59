/*
 * Removes a NOT in front of a comparison by replacing the comparison's operator with its opposite,
 * so the NOT disappears.
 */
using Dax.Analyzer.Ast;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    internal class SimplifyNegatedLogic : CodeActionProviderBase
    {
        public SimplifyNegatedLogic(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionSimplifyNegatedLogic;
        public override string Description => Strings.CodeActionSimplifyNegatedLogicDescription;
        public override string Id => "DR013";
        public override CodeActionCategory Category => CodeActionCategory.Readability;

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node)
        {
            // A NOT over any other operand, such as a comparison IsInvertibleComparison rejects,
            // is left alone.
            if (node is UnaryNode { Operator: UnaryOperator.NOT, Operand: BinaryNode bn } &&
                IsInvertibleComparison(bn.Operator))
            {
                return new(this, node, _ => C(" ", bn.Left, GetOppositeToken(bn.Operator), bn.Right));
            }
            return null;
        }
    }
}
