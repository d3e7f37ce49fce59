namespace Dax.Optimizer.Contracts.Syntax
{
    /// <summary>
    /// Provides extension methods for <see cref="SyntaxNode" />.
    /// </summary>
    public static class SyntaxNodeExtensions
    {
        /// <summary>
        /// Returns a collection of descendant <see cref="SyntaxNode" /> objects.
        /// </summary>
        /// <param name="node">An instance of <see cref="SyntaxNode" />.</param>
        /// <param name="useDepthFirstSearch">A value indicating whether to use the depth-first strategy (DFS) as search algorithm, default is true.</param>
        /// <returns>A sequence of <see cref="SyntaxNode" /> objects representing the descendants.</returns>
        public static IEnumerable<SyntaxNode> Descendants(this SyntaxNode node, bool useDepthFirstSearch = true)
        {
            // This is an iterator method, so the null check runs only when enumeration starts, not
            // at the call.
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            if (useDepthFirstSearch)
            {
                // Pre-order, starting with the root. Children are pushed in order and therefore
                // popped in reverse, so the last child's subtree comes before the first child's.
                Stack<SyntaxNode> nodes = new();
                nodes.Push(node);
                while (nodes.Count > 0)
                {
                    SyntaxNode currentNode = nodes.Pop();
                    yield return currentNode;
                    foreach (var child in currentNode.Children)
                    {
                        nodes.Push(child);
                    }
                }
            }
            else
            {
                // Level by level, with siblings in their declared order.
                Queue<SyntaxNode> nodes = new();
                nodes.Enqueue(node);
                while (nodes.Count > 0)
                {
                    SyntaxNode currentNode = nodes.Dequeue();
                    yield return currentNode;
                    foreach (var child in currentNode.Children)
                    {
                        nodes.Enqueue(child);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the descendants, with or without the node itself at the start.
        /// </summary>
        public static IEnumerable<SyntaxNode> Descendants(this SyntaxNode node, bool includeSelf, bool useDepthFirstSearch = true)
            => includeSelf ? Descendants(node, useDepthFirstSearch) : Descendants(node, useDepthFirstSearch).Skip(1);

        /// <summary>
        /// Returns a collection of descendant <see cref="SyntaxNode" /> objects of type <typeparamref name="T" />.
        /// </summary>
        /// <typeparam name="T">The type to filter.</typeparam>
        /// <param name="node">An instance of <see cref="SyntaxNode" />.</param>
        /// <param name="useDepthFirstSearch">A value indicating whether to use the depth-first strategy (DFS) as search algorithm, default is true.</param>
        /// <returns>A sequence of <see cref="SyntaxNode" /> objects representing the descendants of the specified <typeparamref name="T" />.</returns>
        public static IEnumerable<T> DescendantsOfType<T>(this SyntaxNode node, bool useDepthFirstSearch = true)
            where T : SyntaxNode
        {
            // This method is not an iterator, so here the null check runs at the call itself.
            if (node == null) { throw new ArgumentNullException(nameof(node)); }
            return Descendants(node, useDepthFirstSearch).OfType<T>();
        }
    }
}
