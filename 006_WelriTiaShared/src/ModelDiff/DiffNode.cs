/*
 * Node of a side-by-side comparison tree that pairs a left and right name and value with their
 * diff info and nests child nodes.
 */
using System.Collections.Generic;

namespace WelriTia.Shared.ModelDiff
{
    public class DiffNode
    {
        public string LeftName { get; set; }
        public string LeftValue { get; set; }
        public string RightName { get; set; }
        public string RightValue { get; set; }
        public NodeDiffInfo DiffInfo { get; set; }
        public List<DiffNode> Children { get; } = new();
    }
}
