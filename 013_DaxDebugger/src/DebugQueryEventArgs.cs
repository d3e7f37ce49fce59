/*
 * Event data that carries a query text and a callback that runs it. RunQuery passes the caller's
 * cancellation token to the callback and marks the event handled only afterwards.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

namespace Dax.Debugger
{
#pragma warning disable 1591
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    internal class DebugQueryEventArgs : EventArgs
    {
        private readonly Action<CancellationToken> _queryAction;

        public string Query { get; }

        public DebugQueryEventArgs(string query, Action<CancellationToken> queryAction)
        {
            _queryAction = queryAction;
            Query = query;
        }

        public bool Handled { get; set; }

        public void RunQuery(CancellationToken token)
        {
            _queryAction(token);
            // Handled stays false if the callback throws, because it is set only after the call
            // returns.
            Handled = true;
        }
    }
#pragma warning restore 1591
}
