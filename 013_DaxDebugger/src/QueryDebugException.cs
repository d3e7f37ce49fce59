using System;

namespace Dax.Debugger
{
    /// <summary>
    /// Exception thrown when a DAX query cannot be evaluated using the Dax Debugger.
    /// </summary>
    internal class QueryDebugException : Exception
    {
        /// <summary>
        /// The message is passed through as given to the exception.
        /// </summary>
        public QueryDebugException(string message) : base(message) { }
    }
}
