using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Ast.Visitor;
using Dax.Analyzer.Util;

namespace Dax.Debugger
{
    /// <summary>
    /// A step in the call tree, carrying a position, an annotation and activity flags taken from
    /// observed evaluation.
    /// </summary>
    class CallTreeNode
    {
        /// <summary>
        /// Ids increase globally across all trees until ResetPool is called; the counter is static
        /// and not synchronized.
        /// </summary>
        private static int IdPool;

        public static void ResetPool()
        {
            IdPool = 0;
        }

        public CallTreeNode Parent { get; private set; }
        public string Name { get; }
        public string Detail { get; init; }
        public DaxBaseNode DaxNode { get; }
        public string Location => $"Line {Line}, column {Column}";
        public int Line { get; }
        public int Column { get; }
        public CallTreeNodeType Type { get; }
        public int Id { get; } = IdPool++;
        public AnnotationType Annotation { get; }
        public DebugLocation? Range { get; }

        /// <summary>
        /// Indicates whether the node was evaluated at least once in an empty row context.
        /// This is mostly true for badly optimized DAX and measures based on multiple tables.
        /// </summary>
        public bool EmptyRowContext { get; set; }

        /// <summary>
        /// Whether this branch contains any observed value that was null or blank. 
        /// </summary>
        public bool DisabledBranch { get; set; }

        /// <summary>
        /// A node counts as inactive when its branch saw a blank value or it ran in an empty row
        /// context.
        /// </summary>
        public bool IsInactive => DisabledBranch || EmptyRowContext;

        public IList<CallTreeNode> GetPath()
        {
            var result = new List<CallTreeNode>();

            for (var node = this; node != null; node = node.Parent)
            {
                // Inserting at the front gives the path from root to this node. This costs
                // O(depth²), which is fine for shallow trees.
                result.Insert(0, node);
            }

            return result;
        }

        private readonly List<CallTreeNode> children = new();

        internal CallTreeNode(string name, CallTreeNodeType type, DaxBaseNode daxNode, DebugLocation? location, int line, int column)
        {
            Name = name;
            DaxNode = daxNode;
            Range = location;

            // Indicate the row context and context transition on nodes
            if(daxNode != null)
            {
                Annotation = daxNode.ContextTransition ? AnnotationType.ContextTransition :
                    IsRowContext(daxNode) ? AnnotationType.RowContext :
                    IsIterator(daxNode) ? AnnotationType.Iterator : AnnotationType.None;
            }

            Line = line;
            Column = column;
            Type = type;
        }

        static bool IsRowContext(DaxBaseNode node)
        {
            // Check for existence of exactly one row context
            if (node.EvaluationContext != null && node.EvaluationContext.LocalContextsCount == 1 && node.EvaluationContext.LocalContexts[0] is RowContext)
            {
                return true;
            }

            // Also, check whether this node is an iterator argument, as this node will normally not have the row context in its .EvaluationContext
            if(node.EvaluationRule is { Type: EvaluationRuleType.AffectedByIterator })
            {
                return true;
            }

            return false;
        }

        static bool IsIterator(DaxBaseNode node)
        {
            if(node.Parent is FunctionNode fn)
            {
                var f = DaxMetadata.Functions[fn.Function];

                if (f.Parameters != null)
                {
                    // Skip/FirstOrDefault returns null when ArgIndex is past the declared
                    // parameters, so the lookup never throws.
                    var param = f.Parameters.Skip(node.ArgIndex).FirstOrDefault();

                    if (param != null && param.Iterator)
                    {
                        return true;
                    }
                }
            }
            
            return false;
        }

        public override string ToString() => Name;

        public void Add(CallTreeNode node)
        {
            // Add sets Parent, which GetPath relies on; adding straight to Children would leave
            // Parent unset.
            node.Parent = this;
            children.Add(node);
        }

        public void AddRange(IEnumerable<CallTreeNode> nodes)
        {
            // The sequence is enumerated twice, so a lazy source must give the same nodes both
            // times.
            foreach (var node in nodes)
                node.Parent = this;
            children.AddRange(nodes);
        }

        public IList<CallTreeNode> Children => children;
    }
}
