/*
 * Offers a refactoring that inverts a three-argument IF by negating its condition and swapping its
 * true and false branches. GetCodeActionIfApplicable picks one of three ways to negate the
 * condition: flip an invertible comparison, drop an existing NOT, or put NOT in front. Each
 * CodeAction it returns holds a lambda, so the rewritten text is built only when that lambda runs.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Internal;
using Dax.Analyzer.Parser;
using System.Linq;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    class InvertIf : CodeActionProviderBase
    {
        public InvertIf(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionInvertIf;
        public override string Description => Strings.CodeActionInvertIfDescription;
        public override string Id => "RW003";
        public override CodeActionCategory Category => CodeActionCategory.Refactor;

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node)
        {
            // Exactly three arguments are required, because a two-argument IF has no false branch
            // to swap in.
            if (node.IsFunction(DaxFunction.IF, out var ifNode) && ifNode.ArgCount == 3)
            {
                // The comparison is kept but its operator is replaced by the one GetOppositeToken
                // returns, so no NOT is added.
                if (ifNode.Args[0] is BinaryNode bn && IsInvertibleComparison(bn.Operator))
                {
                    return new(this, node, arg =>
                        TransformFunction(ifNode, DaxFunction.IF, (_, i) => i switch
                        {
                            0 => C(" ", bn.Left, GetOppositeToken(bn.Operator), bn.Right),
                            1 => T(ifNode.Args[2]),
                            2 => T(ifNode.Args[1]),
                            _ => null
                        })
                    );
                }
                else if (ifNode.Args[0] is UnaryNode { Operator: UnaryOperator.NOT})
                {
                    // The condition is already negated, so its single operand becomes the new
                    // condition.
                    return new(this, node, arg =>
                        TransformFunction(ifNode, DaxFunction.IF, (_, i) => i switch
                        {
                            0 => T(ifNode.Args[0].Children.First()),
                            1 => T(ifNode.Args[2]),
                            2 => T(ifNode.Args[1]),
                            _ => null
                        })
                    );
                }
                else
                {
                    // A BinaryNode condition here is one whose operator IsInvertibleComparison
                    // rejected; it takes the first form of the NOT, while any other node takes the
                    // second.
                    return new(this, node, a =>
                            TransformFunction(ifNode, DaxFunction.IF, (_, i) => i switch
                            {
                                0 => (ifNode.Args[0] is BinaryNode ? F(T(DaxParser.NOT), T(ifNode.Args[0])) : C(" ", DaxParser.NOT, ifNode.Args[0])),
                                1 => T(ifNode.Args[2]),
                                2 => T(ifNode.Args[1]),
                                _ => null
                            })
                        );
                }    
            }

            // Any node that is not a three-argument IF gets no action.
            return null;
        }
    }
}
