/*
 * Offers to remove a BLANK that adds nothing: a BLANK false branch of IF, a BLANK true branch of
 * IF (by negating the condition), or a trailing BLANK default of SWITCH.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    class RemoveUnnecessaryBlank : CodeActionProviderBase
    {
        public RemoveUnnecessaryBlank(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionRemoveUnnecessaryBlank;
        public override string Description => Strings.CodeActionRemoveUnnecessaryBlankDescription;
        public override string Id => "DR012";
        public override CodeActionCategory Category => CodeActionCategory.Readability;

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node)
        {
            if (node.IsFunction(DaxFunction.IF, out var ifNode) && ifNode.ArgCount == 3)
            {
                // IF(c, x, BLANK()) becomes IF(c, x): the selector gives text only for indexes 0
                // and 1.
                if (ifNode.Args[2].IsBLANK())
                {
                    return new(this, node, _ =>
                        TransformFunction(ifNode, DaxFunction.IF, (arg, i) => i switch
                        {
                            0 or 1 => T(arg),
                            _ => null
                        })
                    );
                }
                // This test runs after the false-branch test, so IF(c, BLANK(), BLANK()) takes the
                // first rewrite. IF(c, BLANK(), y) becomes IF(NOT (c), y).
                if (ifNode.Args[1].IsBLANK())
                {
                    return new(this, node, _ =>
                        TransformFunction(ifNode, DaxFunction.IF, (arg, i) => i switch
                        {
                            0 => "NOT (" + T(arg) + ")",
                            1 => T(ifNode.Args[2]),
                            _ => null
                        })
                    );
                }
            }
            else if (node.IsFunction(DaxFunction.SWITCH, out var fn) && fn.ArgCount % 2 == 0 && fn.ArgCount >= 4)
            {
                // An even count of at least 4 means an expression, at least one value/result pair
                // and a default, e.g. SWITCH(x, 1, "a", BLANK()); an odd count has no default to
                // remove.
                var args = fn.Args;
                // The last argument is the default result.
                if (args[^1].IsBLANK())
                {
                    // Only the final index is dropped: with 4 arguments, indexes 0 to 2 are kept.
                    return new(this, node, _ =>
                        TransformFunction(fn, DaxFunction.SWITCH, (arg, i) =>
                            i >= fn.ArgCount - 1 ? null : T(arg))
                    );
                }
            }

            // Nothing applies, so no action is offered.
            return null;
        }
    }
}
