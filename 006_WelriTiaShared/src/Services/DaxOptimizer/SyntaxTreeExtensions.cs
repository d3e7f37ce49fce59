/*
 * Flattens a syntax tree into a lazy sequence of every node, level by level or depth first; a null
 * root gives an empty sequence and a node whose Children is null is a leaf.
 */
using System.Collections.Generic;
using Dax.Optimizer.Contracts.Syntax;

namespace WelriTia.Shared.Services.DaxOptimizer;

/// <summary>
/// SyntaxTreeExtensions.
/// </summary>
internal static class SyntaxTreeExtensions
{
    /// <summary>
    /// Gets the whole tree by using BFS.
    /// </summary>
    public static IEnumerable<SyntaxNode> Bfs(this SyntaxNode node)
    {
        if (node == null)
        {
            yield break;
        }

        // A first-in first-out queue yields the root, then all its children, then all
        // grandchildren, each level in child order.
        var q = new Queue<SyntaxNode>();
        q.Enqueue(node);
        while (q.Count > 0)
        {
            node = q.Dequeue();
            yield return node;

            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    q.Enqueue(child);
                }
            }
        }
    }

    /// <summary>
    /// Gets the whole tree by using DFS.
    /// </summary>
    public static IEnumerable<SyntaxNode> Dfs(this SyntaxNode node)
    {
        if (node == null)
        {
            yield break;
        }

        // The last child pushed is popped first, so siblings come out reversed: for root R with
        // children A and B, the order is R, B, B's subtree, then A.
        var q = new Stack<SyntaxNode>();
        q.Push(node);
        while (q.Count > 0)
        {
            node = q.Pop();
            yield return node;

            if (node.Children != null)
            {
                foreach (var child in node.Children)
                {
                    q.Push(child);
                }
            }
        }
    }
}
