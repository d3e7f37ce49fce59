/*
 * Tooltip event data for a DAX AST node; the node is read-only, while Title and Description have
 * public setters and can change after construction.
 */
using System;

namespace SydeLor
{
    public class CustomTooltipEventArgs : EventArgs
    {
        public Dax.Analyzer.Ast.DaxBaseNode Node { get; }

        public string Title { get; set; }
        public string Description { get; set; }

        public CustomTooltipEventArgs(Dax.Analyzer.Ast.DaxBaseNode node, string title, string description)
        {
            Node = node;
            Title = title;
            Description = description;
        }
    }
}
