/*
 * Declares three enums; DebugContextSource is public and defaults to None, while DebugValueType
 * and DebugDocument stay internal.
 */
using Dax.Analyzer.Syntax;

namespace Dax.Debugger
{
    public enum DebugContextSource
    {
        None,
        PivotGrid
    }
    internal enum DebugValueType
    {
        Scalar,
        Table,
        Error,
        Info
    }
    internal enum DebugDocument
    {
        Script,
        Query
    }
}
