/*
 * Helper that attaches an analyzer node to a new parent by setting its Parent property.
 */
using Dax.Analyzer.Ast;

namespace Dax.Debugger;

internal static class DebugUtils
{
    public static void SetParent(DaxBaseNode node, DaxBaseNode newParent)
    {
        node.Parent = newParent;
    }
}
