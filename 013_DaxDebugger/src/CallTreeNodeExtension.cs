/*
 * Extension helpers for navigating call-tree nodes and naming measure nodes. Dfs yields nodes from
 * a queue, Ancestors and SelfAndAncestors climb Parent links, and GetMeasureName builds a
 * bracketed measure name from whichever kind of DAX node the call-tree node holds.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using System.Collections.Generic;

namespace Dax.Debugger
{    
    internal static class CallTreeNodeExtension
    {
        /// <summary>
        /// Nodes come out level by level, since children are queued behind their siblings. When
        /// enumerateChildren returns false for a node, that node is still yielded but its subtree
        /// is skipped. Null nodes and null children are passed over.
        /// </summary>
        public static IEnumerable<CallTreeNode> Dfs(this CallTreeNode node, System.Func<CallTreeNode, bool> enumerateChildren = null)
        {
            Queue<CallTreeNode> q = new Queue<CallTreeNode>();

            q.Enqueue(node);
            while (q.Count > 0)
            {
                var current = q.Dequeue();
                if (current != null)
                {
                    yield return current;
                    if (enumerateChildren == null || enumerateChildren(current))
                    {
                        foreach (var child in current.Children)
                        {
                            q.Enqueue(child);
                        }
                    }
                }
            }
        }

        public static IEnumerable<CallTreeNode> Ancestors(this CallTreeNode node)
        {
            // Starts from the parent, so the node itself is excluded and a root yields nothing.
            node = node.Parent;

            while(node != null)
            {
                yield return node;
                node = node.Parent;
            }
        }

        public static IEnumerable<CallTreeNode> SelfAndAncestors(this CallTreeNode node)
        {
            while (node != null)
            {
                yield return node;
                node = node.Parent;
            }
        }

        public static bool IsMeasure(this CallTreeNode node)
        {
            return node.DaxNode is MeasureRefNode || node.Type == CallTreeNodeType.Measure;
        }

        public static string GetMeasureName(this CallTreeNode node)
        {
            // Tries a measure reference, then a DDL measure object, then a measure declaration,
            // wrapping each name in brackets. Any other node falls back to its plain Name without
            // brackets.
            var mn = node.DaxNode as MeasureRefNode;
            if(mn == null)
            {
                var ddlNode = node.DaxNode as DdlObjectNode;
                if(ddlNode != null && ddlNode.ObjectType == Microsoft.AnalysisServices.Tabular.ObjectType.Measure)
                {
                    return "[" + ddlNode.Name + "]";
                }

                var declNode = node.DaxNode as MeasureDeclarationNode;
                if(declNode == null)
                {
                    return node.Name;
                }
                else
                {
                    return "[" + declNode.MeasureName + "]";
                }
            }
            return "[" + mn.GetMeasureName() + "]";
        }
    }
}
