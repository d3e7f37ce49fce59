/*
 * Collapses a compound predicate, which IsCompoundPredicate splits into one operand and a list of
 * values, into a single "operand IN { v1, v2 }" test.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using System.Linq;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    class SimplifyUsingIn : CodeActionProviderBase
    {
        public SimplifyUsingIn(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionSimplifyUsingIn;
        public override string Description => Strings.CodeActionsSimplifyUsingInDescription;
        public override string Id => "DR014";
        public override CodeActionCategory Category => CodeActionCategory.Readability;

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node)
        {
            if ((node is BinaryNode || node.IsFunction(DaxFunction.OR)) && node.IsCompoundPredicate(out var operand, out var predicateValues))
            {
                // Needs at least two values, and the operand may not be a literal, a signed
                // literal such as -1, or BLANK.
                if (predicateValues.Count > 1 &&
                    operand is not LiteralNode and not UnaryNode { Operator: UnaryOperator.Plus or UnaryOperator.Minus, Operand: LiteralNode } &&
                    !operand.IsBLANK())
                {
                    // Values 1 and 2 with operand 'T'[C] give 'T'[C] IN { 1, 2 }, keeping the
                    // order of predicateValues.
                    return new(this, node, _ => C(" ", operand, "IN", "{ " + string.Join(", ", predicateValues.Select(v => T(v))) + " }"));
                }
            }
            return null;
        }
    }
}
