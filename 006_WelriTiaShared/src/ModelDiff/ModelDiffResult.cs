/*
 * Holds the outcome of comparing two models: an overall Diff and the root DiffNodes of a tree,
 * plus per-node detail with the left and right JSON tokens, primitive values and ordinals.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.ModelDiff
{
    public class ModelDiffResult
    {
        public Diff OverallDiff { get; set; }
        public bool HasChanges => OverallDiff != default(Diff);
        public List<DiffNode> RootNodes { get; } = new List<DiffNode>();
    }

    public struct NodeDiffInfo
    {
        private Diff childDiff;
        public JToken LeftJToken { get; set; }
        public JToken RightJToken { get; set; }
        public object LeftPrimitive { get; set; }
        public object RightPrimitive { get; set; }
        public Diff Diff { get; set; }
        /// <summary>
        /// The getter ORs the node's own Diff into the stored value, so ChildDiff always includes
        /// Diff.
        /// </summary>
        public Diff ChildDiff { get => childDiff | Diff; set => childDiff = value; }
        public BimTokenType? Type { get; set; }
        public int OrdinalLeft { get; set; }
        public int OrdinalRight { get; set; }
    }
}
