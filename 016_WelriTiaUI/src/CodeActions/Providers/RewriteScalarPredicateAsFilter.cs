/*
 * Rewrites a scalar predicate into an explicit FILTER over the columns it references.
 * GetCodeActionIfApplicable filters out unsuitable nodes and widens the target to an enclosing
 * NOT, and Rewrite then builds the text, choosing the table function and column list from the
 * predicate's columns.
 */
using SydeLor;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using System.Linq;
using WelriTia.UI.Resources;

namespace WelriTia.UI.CodeActions.Providers
{
    class RewriteScalarPredicateAsFilter : CodeActionProviderBase
    {
        public RewriteScalarPredicateAsFilter(CodeActionsController controller) : base(controller) { }

        public override string Name => Strings.CodeActionRewriteUsingFilter;
        public override string Description => Strings.CodeActionRewriteUsingFilterDescription;
        public override string Id => "RW002";
        public override CodeActionCategory Category => CodeActionCategory.Refactor;

        public override CodeAction? GetCodeActionIfApplicable(DaxBaseNode node)
        {
            // DateTime column references and predicates directly under a CalcShortcutNode are not
            // offered.
            if (node.IsScalarPredicate && node is not ColumnRefNode { Column.DataType: Microsoft.AnalysisServices.Tabular.DataType.DateTime } && !(node.Parent is CalcShortcutNode))
            {
                // The whole NOT is replaced, so the negation is carried into the FILTER instead of
                // left outside it.
                if (node.Parent.IsFunction(DaxFunction.NOT)) node = node.Parent;
                return new(this, node, Rewrite);
            }
            return null;
        }
        public string Rewrite(DaxBaseNode node)
        {
            // Columns are taken before the NOT is unwrapped and sorted by name, so their order in
            // the output follows names rather than position in the predicate.
            var columns = GetAllColumnsInPredicate(node).OrderBy(c => c.Name).ToList();
            var isNot = node.IsFunction(DaxFunction.NOT, out var notFn);
            if(isNot) node = notFn.Args[0];
            if (columns.Count == 1)
            {
                // One column: 'T'[C] = 1 gives FILTER over ALL('T'[C]), while NOT ('T'[C] = 1)
                // uses VALUES('T'[C]) and keeps the NOT inside the FILTER.
                return F(DaxFunction.FILTER, F(isNot ? DaxFunction.VALUES : DaxFunction.ALL, FormattingUtil.GetRef(columns[0], FormattingOptions)), isNot ? F(DaxFunction.NOT, T(node)) : T(node));
            }
            else if (columns.Count > 0)
            {
                // With several columns, FILTER runs over ALL of them, so [A] > [B] gives
                // FILTER(ALL('T'[A], 'T'[B]), [A] > [B]). Any NOT is put back around the predicate.
                var result = F(
                    DaxFunction.FILTER,
                    F(DaxFunction.ALL,
                        columns.Select(c => FormattingUtil.GetRef(c, FormattingOptions)).ToArray()),
                    isNot ? F(DaxFunction.NOT, T(node)) : T(node));
                return result;
            }
            // A predicate with no columns yields null text.
            return null;
        }
    }
}
