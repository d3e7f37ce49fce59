// Stands in for the Dax.Analyzer library: the base of the DAX syntax tree. Each node wraps the
// parse context it was built from, knows its character range in the text, and carries what the
// semantic analysis found (result, evaluation context and rule, errors).
using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Parser;
using Antlr4.Runtime;

namespace Dax.Analyzer.Ast
{
    public abstract class DaxBaseNode
    {
        protected DaxBaseNode(ParserRuleContext context) { Context = context; }

        /// <summary>The parse context this node was built from (null for nodes made by code).</summary>
        public ParserRuleContext Context { get; internal set; }
        public DaxBaseNode Parent { get; set; }
        public List<DaxBaseNode> Children { get; } = new List<DaxBaseNode>();

        /// <summary>Position of the node's first character in the text.</summary>
        public int FromChar { get; internal set; } = -1;
        /// <summary>Position of the node's last character in the text.</summary>
        public int ToChar { get; internal set; } = -1;
        /// <summary>The whole text the tree was parsed from.</summary>
        public string Text { get; internal set; }

        /// <summary>True when the node or one of its descendants holds an error.</summary>
        public bool HasError => Errors.Count > 0 || Children.Any(c => c.HasError);
        public List<DocumentMessage> Errors { get; } = new List<DocumentMessage>();

        /// <summary>What the node evaluates to (scalar type or table columns), set by the semantic analysis.</summary>
        public DaxResult Result { get; internal set; }
        /// <summary>The filter and row contexts the node evaluates in.</summary>
        public EvaluationContext EvaluationContext { get; internal set; }
        /// <summary>How the node's parent evaluates it (once, per row, with a context transition...).</summary>
        public EvaluationRule EvaluationRule { get; internal set; }
        /// <summary>The variables visible at this node.</summary>
        public VariableScope VariableScope { get; internal set; }

        public int Length => ToChar - FromChar + 1;

        /// <summary>How many pairs of parentheses enclose the node in the text.</summary>
        public int Parentheses { get; internal set; }

        public bool IsLeaf => Children.Count == 0;

        /// <summary>In the body a user-defined function call expands to: the parameter reference this argument stands for.</summary>
        public ParamRefNode ParamRefNode { get; internal set; }

        /// <summary>The node's own text.</summary>
        internal string SourceText => Text == null || FromChar < 0 || ToChar < FromChar || ToChar >= Text.Length ? "" : Text.Substring(FromChar, ToChar - FromChar + 1);

        /// <summary>Set on the node a text was parsed into: the document the text belongs to.</summary>
        internal DaxSource OwnSource { get; set; }

        /// <summary>The document (query, or an expression of a model object) whose text the node was parsed from.</summary>
        public DaxSource GetSource() => Ancestors(true).Select(n => n.OwnSource).FirstOrDefault(s => s != null);

        /// <summary>The characters of the text the node was parsed from, on the node the text was parsed into (null on the others).</summary>
        public DaxCharStream GetCharStream() => OwnSource != null && Text != null ? new DaxCharStream(Text) : null;

        /// <summary>True when the node's evaluation turns the row contexts around it into filters.</summary>
        public bool ContextTransition => EvaluationContext?.LocalContexts.OfType<Dax.Analyzer.ContextTransition>().Any(t => t.SourceNode == this) == true;


        internal T Add<T>(T child) where T : DaxBaseNode
        {
            if (child == null) return null;
            child.Parent = this;
            Children.Add(child);
            return child;
        }

        public DaxBaseNode Root { get { var n = this; while (n.Parent != null) n = n.Parent; return n; } }

        public IEnumerable<DaxBaseNode> Ancestors(bool includeSelf = false)
        {
            for (var n = includeSelf ? this : Parent; n != null; n = n.Parent) yield return n;
        }

        // GetFirstAncestor is an extension in DaxNodeHelper: callers use it on nodes that may be null.

        public bool HasAncestor<T>() where T : DaxBaseNode => Ancestors().OfType<T>().Any();
        public bool HasAncestor(Func<DaxBaseNode, bool> predicate) => Ancestors().Any(predicate);
        public bool HasAncestor(DaxBaseNode node) => Ancestors().Contains(node);

        /// <summary>Depth first, parents before their children.</summary>
        public IEnumerable<DaxBaseNode> Dfs()
        {
            var stack = new Stack<DaxBaseNode>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                yield return n;
                for (int i = n.Children.Count - 1; i >= 0; i--) stack.Push(n.Children[i]);
            }
        }

        /// <summary>Depth first, going into the children of the nodes the predicate accepts only.</summary>
        public IEnumerable<DaxBaseNode> Dfs(Func<DaxBaseNode, bool> enumerateChildren, bool includeSelf = true)
        {
            var stack = new Stack<DaxBaseNode>();
            stack.Push(this);
            while (stack.Count > 0)
            {
                var n = stack.Pop();
                if (n != this || includeSelf) yield return n;
                if (n == this || enumerateChildren(n))
                    for (int i = n.Children.Count - 1; i >= 0; i--) stack.Push(n.Children[i]);
            }
        }

        public IEnumerable<DaxBaseNode> Bfs(bool includeSelf) => includeSelf ? Bfs() : Bfs().Skip(1);

        /// <summary>Breadth first, level by level.</summary>
        public IEnumerable<DaxBaseNode> Bfs()
        {
            var queue = new Queue<DaxBaseNode>();
            queue.Enqueue(this);
            while (queue.Count > 0)
            {
                var n = queue.Dequeue();
                yield return n;
                foreach (var c in n.Children) queue.Enqueue(c);
            }
        }

        public IEnumerable<DaxBaseNode> Descendants(bool includeSelf = false) => includeSelf ? Dfs() : Dfs().Skip(1);

        public override string ToString() => $"{GetType().Name} {SourceText}";
    }
}
