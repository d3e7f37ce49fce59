/*
 * Context with no filters: reports the Initial type and is always empty.
 */
using Dax.Analyzer;
using System;

namespace Dax.Debugger
{
    internal class EmptyContext : DebugContext
    {
        public override ContextType Type => ContextType.Initial;
        public override bool IsEmpty => true;
    }
}
