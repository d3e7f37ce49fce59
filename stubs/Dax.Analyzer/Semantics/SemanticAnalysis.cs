// Stands in for the Dax.Analyzer library: the result of parsing and analyzing one DAX text
// against a model: the tree, the messages, and the model objects referenced.
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Ast;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    public class SemanticAnalysis
    {
        public SemanticAnalysis(string dax, DaxBaseNode tree, IEnumerable<DocumentMessage> messages)
        {
            Dax = dax;
            SemanticTree = tree;
            Messages = messages.OrderBy(m => m.FromChar).ToList();
        }

        public string Dax { get; }
        /// <summary>The tree with each node's result, context and references filled in.</summary>
        public DaxBaseNode SemanticTree { get; }
        public DaxBaseNode SyntaxTree => SemanticTree;
        public IReadOnlyList<DocumentMessage> Messages { get; }
        public bool HasError => Messages.Any(m => m.Type == MessageType.Error);
        public bool HasSyntaxError => Messages.Any(m => m.SyntaxError);
        /// <summary>What the whole expression evaluates to.</summary>
        public DaxResult EvaluationResult => SemanticTree?.Result;
        /// <summary>
        /// The model objects the text references (TOM objects, or a ReferencableObject for a part
        /// of one), each with the places it is named.
        /// </summary>
        public IReadOnlyDictionary<object, IReadOnlyList<DaxLink>> References { get; internal set; } = new Dictionary<object, IReadOnlyList<DaxLink>>();
        /// <summary>The model the text was analyzed against.</summary>
        public TOM.Model Model { get; internal set; }
        /// <summary>The expression of the model this is the analysis of, if any.</summary>
        public ReferencingObject ReferencingObject { get; internal set; }
    }
}
