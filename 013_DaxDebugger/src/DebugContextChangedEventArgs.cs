/*
 * Event arguments that carry which kind of change a debug context went through.
 */
using System;

namespace Dax.Debugger;

internal class DebugContextChangedEventArgs : EventArgs
{
    public DebugContextChangeType Type { get; }

    public DebugContextChangedEventArgs(DebugContextChangeType type)
    {
        Type = type;
    }
}
