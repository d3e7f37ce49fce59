/*
 * Rewrites TOTALMTD, TOTALQTD and TOTALYTD as CALCULATE over the matching DATESMTD, DATESQTD or
 * DATESYTD call, moving the dates argument and any extra non-filter argument into that call and
 * keeping a filter argument as its own CALCULATE argument.
 */
using SydeLor;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    internal class RewriteTotalXtd : CodeActionProviderBase
    {
        public RewriteTotalXtd(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionRewriteTotalXtd;
        public override string Description => Strings.CodeActionRewriteTotalXtdDescription;
        public override CodeActionCategory Category => CodeActionCategory.Refactor;
        public override string Id => "RW001";

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node) =>
            node is FunctionNode { Function: DaxFunction.TOTALMTD or DaxFunction.TOTALQTD or DaxFunction.TOTALYTD } ? new(this, node, Rewrite) : null;

        /// <summary>
        /// Only the three TOTAL functions reach this, so the default arm stands for TOTALYTD.
        /// </summary>
        private static DaxFunction GetDatesFunc(DaxFunction totalFunc) => totalFunc switch
        {
            DaxFunction.TOTALMTD => DaxFunction.DATESMTD,
            DaxFunction.TOTALQTD => DaxFunction.DATESQTD,
            _ => DaxFunction.DATESYTD
        };

        string Rewrite(DaxBaseNode node)
        {
            // TOTALxTD:
            var fn = node as FunctionNode;
            // Index 0 keeps the expression; index 1 wraps the dates in the DATES function with the
            // argument FirstArgIf picks using IsNotFilter from index 2; index 2 stays only if its
            // result is a filter, and every other index gets null.
            return TransformFunction(fn, DaxFunction.CALCULATE, (arg, i) => i switch
            {
                0 => T(arg),
                1 => F(GetDatesFunc(fn.Function), T(arg), T(fn.FirstArgIf(IsNotFilter, 2))),
                2 when arg.Result.IsFilter() => T(arg),
                _ => null
            });
        }
    }
}
