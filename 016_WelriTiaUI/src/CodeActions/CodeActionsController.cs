using System.Linq;
using Dax.Analyzer.Ast;
using SydeLor.Configuration;
using WelriTia.UI.CodeActions.Providers;

namespace WelriTia.UI.CodeActions
{
    /// <summary>
    /// Holds the code action providers and asks them, for a position in the DAX, which actions apply
    /// to the nodes there (the innermost node first).
    /// </summary>
    public class CodeActionsController
    {
        public CodeActionsController()
        {
            Providers = new CodeActionProviderBase[]
            {
                new InvertIf(this),
                new RemoveUnnecessaryBlank(this),
                new RewriteScalarPredicateAsFilter(this),
                new RewriteTotalXtd(this),
                new SimplifyNegatedLogic(this),
                new SimplifyUsingIn(this),
            };
        }

        public IReadOnlyList<CodeActionProviderBase> Providers { get; }

        public IDaxFormattingOptions FormattingOptions { get; set; } = SydeLor.Configuration.DaxFormattingOptions.Default;

        /// <summary>The actions for the nodes that hold the position, innermost first.</summary>
        public IReadOnlyList<CodeAction> GetCodeActions(DaxBaseNode root, int position)
        {
            var node = FindNode(root, position);
            return node == null ? Array.Empty<CodeAction>() : node.Ancestors(true)
                .SelectMany(n => Providers.Select(p => p.GetCodeActionIfApplicable(n)))
                .Where(a => a != null).ToList();
        }

        private static DaxBaseNode FindNode(DaxBaseNode node, int position)
        {
            if (node == null) return null;
            foreach (var child in node.Children)
            {
                var found = FindNode(child, position);
                if (found != null) return found;
            }
            return node.FromChar <= position && position <= node.ToChar ? node : null;
        }
    }
}
