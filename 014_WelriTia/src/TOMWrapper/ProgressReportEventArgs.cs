/*
 * Progress information from Analysis Services, classed as a begin, current, end or error event
 * with request, object and timing details. The internal constructor takes the values directly. The
 * other constructor reads them from a trace event, taking IntegerData only for current and end
 * reports and reading the timestamp through a helper that tolerates bad input.
 */
using System;
using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    public class ProgressReportEventArgs
    {
        internal ProgressReportEventArgs(ProgressEventType eventType, string requestId, string objectName, string objectPath, string text = null, long? integerData = null, DateTime? currentTime = null)
        {
            EventType = eventType;
            RequestID = requestId;
            ObjectName = objectName;
            ObjectPath = objectPath;
            Text = text;
            IntegerData = integerData;
            CurrentTime = currentTime;
        }
        public ProgressReportEventArgs(TraceEventArgs xEvent)
        {
            // Trace classes other than the four progress-report classes leave EventType at its
            // default value and IntegerData null.
            switch (xEvent.EventClass)
            {
                case Microsoft.AnalysisServices.TraceEventClass.ProgressReportBegin:
                    EventType = ProgressEventType.Begin;
                    break;
                case Microsoft.AnalysisServices.TraceEventClass.ProgressReportCurrent:
                    EventType = ProgressEventType.Current;
                    // The column is checked through the indexer first, so a missing value becomes
                    // null before the typed IntegerData property is read.
                    IntegerData = xEvent[Microsoft.AnalysisServices.TraceColumn.IntegerData] == null ? null : (long?)xEvent.IntegerData;
                    break;
                case Microsoft.AnalysisServices.TraceEventClass.ProgressReportEnd:
                    EventType = ProgressEventType.End;
                    IntegerData = xEvent[Microsoft.AnalysisServices.TraceColumn.IntegerData] == null ? null : (long?)xEvent.IntegerData;
                    break;
                case Microsoft.AnalysisServices.TraceEventClass.ProgressReportError:
                    EventType = ProgressEventType.Error;
                    break;
            }

            Text = xEvent.TextData;
            RequestID = xEvent[Microsoft.AnalysisServices.TraceColumn.RequestID];
            ObjectName = xEvent.ObjectName;
            ObjectPath = xEvent.ObjectPath;
            CurrentTime = ReadCurrentTime(xEvent);
        }

        /// <summary>
        /// Returns null when the CurrentTime column is absent, and also when reading it as a date
        /// raises a FormatException.
        /// </summary>
        private static DateTime? ReadCurrentTime(TraceEventArgs xEvent)
        {
            try
            {
                return xEvent[Microsoft.AnalysisServices.TraceColumn.CurrentTime] == null ? null : (DateTime?)xEvent.CurrentTime;
            }
            catch (FormatException)
            {
                return null;
            }
        }

        internal DateTime? CurrentTime { get; }


        public long? IntegerData { get; }
        public string ObjectName { get; }
        public string ObjectPath { get; }
        public string Text { get; }
        public string RequestID { get; }
        public ProgressEventType EventType { get; }
    }
}
