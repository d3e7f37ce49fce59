using System;

namespace Dax.Debugger
{
    /// <summary>
    /// Indicates which aspect of the DAX debug context that has changed.
    /// </summary>
    [Flags]
    public enum DebugContextChangeType
    {
        /// <summary>
        /// Values are powers of two so several changes can be combined in one notification and
        /// tested with a bitwise check.
        /// </summary>
        EvaluationContextIndex = 1,
        EvaluationContextCurrentRow = 2,
        CallTreePosition = 4,
        CallTreeStatus = 8,
        /// <summary>
        /// Reset stands apart from the positional flags; combining it with others still reports a
        /// full reset.
        /// </summary>
        Reset = 16
    }
}
