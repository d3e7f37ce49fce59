using System;
using System.Collections.Immutable;
using System.Data;

using TOM = Microsoft.AnalysisServices.Tabular;

using Dax.Analyzer.Syntax;
using Dax.Analyzer;

namespace Dax.Debugger
{
    /// <summary>
    /// Represents a debug session.
    /// </summary>
    internal interface IDebugSession : IDisposable
    {
        /// <summary>
        /// Raised with the combined DebugContextChangeType flags describing what moved.
        /// </summary>
        event EventHandler<DebugContextChangedEventArgs> DebugContextChanged;
        /// <summary>
        /// Raised when the session issues a query for evaluation.
        /// </summary>
        event EventHandler<DebugQueryEventArgs> DebugQuery;

        /// <summary>
        /// Evaluation stack used for this debug session.
        /// </summary>
        EvaluationContextStack EvaluationContextStack { get; }

        /// <summary>
        /// The call tree.
        /// </summary>
        CallTree CallTree { get; }

        /// <summary>
        /// Watch expressions.
        /// </summary>
        WatchItemCollection WatchExpressions { get; }

        /// <summary>
        /// Local variables and parameters.
        /// </summary>
        LocalsCollection Locals { get; }

        /// <summary>
        /// Queues a watch expression for refresh.
        /// </summary>
        /// <param name="watchExpression">Watch expression to queue up for refresh.</param>
        void QueueWatchExpressionRefresh(WatchItem watchExpression);

        /// <summary>
        /// Resets the debug session.
        /// </summary>
        void Reset(DebugSessionInitInfo initInfo);

        /// <summary>
        /// The <see cref="DebugSessionInitInfo"/> used to start this debug session.
        /// </summary>
        DebugSessionInitInfo InitInfo { get; }

        /// <summary>
        /// The entire (pre-processed) DAX script used to run this debug session.
        /// </summary>
        string DaxScript { get; }

        /// <summary>
        /// If locals have been initialized but not yet refresh, locals must be refreshed (eg. query after defining
        /// the local variables). Must also be called whenever the row index or row count of a row context has changed.
        /// </summary>
        void RefreshLocalsAndWatchExpressions(bool rowIndexChange);

        /// <summary>
        /// Returns a data table with the row context data for the current item.
        /// </summary>
        System.Data.DataTable GetRowContextData(CallStackItem item);

        /// <summary>
        /// Constructs a DAX query based on the provided <see cref="DebugItem"/>
        /// </summary>
        string GetItemDaxQuery(DebugItem debugItem);
    }

    /// <summary>
    /// Lets consumers follow the current session, which can be replaced; DebugSessionChanged
    /// signals that the DebugSession value changed.
    /// </summary>
    internal interface IDebugSessionProvider
    {
        /// <summary>
        /// May change over the provider's lifetime, so subscribers to the session's events must
        /// re-subscribe after DebugSessionChanged.
        /// </summary>
        IDebugSession DebugSession { get;  }
        event EventHandler DebugSessionChanged;
    }
}
