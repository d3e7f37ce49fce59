/*
 * Declares an interface exposing a single DaxInfo property, plus an enum of local item kinds.
 */
using System.Collections.Immutable;
using System.Windows;

namespace Dax.Debugger
{
    internal interface IDaxInfoProvider
    {
        DaxInfo DaxInfo { get; }
    }

    internal enum LocalItemType
    {
        Variable,
        Measure,
        Column,
        Function,
        Table,
        TableCalc,
        Other
    }
}
