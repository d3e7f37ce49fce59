/*
 * Adds the columns a progress trace event captures: subclass, text, time, object name, path and
 * type, database, session and request IDs.
 */
using Microsoft.AnalysisServices;

namespace WelriTia.TOMWrapper
{
    static class TraceEventExtensions
    {
        public static void AddProgressTraceColumns(this Microsoft.AnalysisServices.Tabular.TraceEvent tEvent, bool includeIntegerData)
        {
            tEvent.Columns.Add(TraceColumn.EventSubclass);
            tEvent.Columns.Add(TraceColumn.TextData);

            // IntegerData is optional; when the caller includes it, it is added directly after
            // TextData.
            if (includeIntegerData) tEvent.Columns.Add(TraceColumn.IntegerData);

            tEvent.Columns.Add(TraceColumn.CurrentTime);
            tEvent.Columns.Add(TraceColumn.ObjectName);
            tEvent.Columns.Add(TraceColumn.ObjectPath);
            tEvent.Columns.Add(TraceColumn.ObjectType);
            tEvent.Columns.Add(TraceColumn.DatabaseName);
            tEvent.Columns.Add(TraceColumn.SessionID);
            tEvent.Columns.Add(TraceColumn.RequestID);
        }
    }
}
