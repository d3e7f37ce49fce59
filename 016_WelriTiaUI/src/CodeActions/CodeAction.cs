using Dax.Analyzer.Ast;

namespace WelriTia.UI.CodeActions
{
    /// <summary>What a code action does for the DAX: make it better, easier to read, or rewrite it.</summary>
    public enum CodeActionCategory
    {
        Improvement,
        Readability,
        Refactor
    }

    /// <summary>
    /// A fix that a provider offers for one node: the rewrite gives the DAX that takes the node's
    /// place in the text.
    /// </summary>
    public class CodeAction
    {
        private readonly Func<DaxBaseNode, string> rewrite;

        public CodeAction(CodeActionProviderBase provider, DaxBaseNode node, Func<DaxBaseNode, string> rewrite)
        {
            Provider = provider;
            Node = node;
            this.rewrite = rewrite;
        }

        public CodeActionProviderBase Provider { get; }
        public DaxBaseNode Node { get; }
        public string Name => Provider.Name;
        public string Description => Provider.Description;
        public CodeActionCategory Category => Provider.Category;

        /// <summary>The DAX that replaces the node, or null when the rewrite has nothing to offer.</summary>
        public string GetReplacement() => rewrite(Node);

        /// <summary>The code with the node's text (and the parentheses around it) replaced.</summary>
        public string Apply(string code)
        {
            var replacement = GetReplacement();
            if (replacement == null) return code;
            int from = Node.FromChar, to = Node.ToChar + 1;
            for (int i = 0; i < Node.Parentheses; i++)
            {
                from = code.LastIndexOf('(', from - 1);
                to = code.IndexOf(')', to) + 1;
            }
            return code.Substring(0, from) + replacement + code.Substring(to);
        }

        public override string ToString() => Name;
    }
}
