/*
 * Declares two internal enums: node kinds for the call tree, and annotation kinds whose default
 * value is None.
 */
using Dax.Analyzer.Interfaces;
using Dax.Analyzer.Syntax;

namespace Dax.Debugger
{
    internal enum CallTreeNodeType
    {
        Measure,
        Function,
        UserDefinedFunction,
        Table,
        Column,
        Variable,
        Arithmetic,
        Other
    }
    internal enum AnnotationType
    {
        None,
        ContextTransition,
        Iterator,
        RowContext
    }
}
