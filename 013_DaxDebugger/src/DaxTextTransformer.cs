/*
 * Adapts the generic text transformer to DAX syntax nodes, using each node's FromChar and ToChar
 * as the span to replace.
 */
using Dax.Analyzer.Ast;
using System;
using System.Collections.Generic;

namespace Dax.Debugger
{
    internal static class DaxTextTransformer
    {
        public static string Transform<T>(string original, IList<T> nodes, Func<string, T, string> transformation) where T : DaxBaseNode
        {
            return WelriTia.Utils.TextTransformer.Transform(original, nodes, n => (n.FromChar, n.ToChar), transformation);
        }
    }
}
