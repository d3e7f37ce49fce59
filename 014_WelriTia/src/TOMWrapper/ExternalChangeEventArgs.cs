using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>
    /// Contains information about a change to a model that did not take place inside WelriTia
    /// </summary>
    public class ExternalChangeEventArgs
    {
        /// <summary>
        /// Only the trace text is kept and the rest of the trace event is dropped.
        /// </summary>
        internal ExternalChangeEventArgs(TraceEventArgs xEvent)
        {
            TextData = xEvent.TextData;
        }

        public string TextData { get; }
    }
}
