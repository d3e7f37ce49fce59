using Microsoft.AnalysisServices.Tabular;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// A previewed column as the server describes it (a row of $SYSTEM.TMSCHEMA_COLUMNS), or as the
    /// model's metadata does when the server can't be asked: its name, kind, processing state and
    /// format string.
    /// </summary>
    public class DmvColumn(string name, ColumnType columnType, ObjectState state, string formatString)
    {
        public string Name { get; } = name;
        public ColumnType ColumnType { get; } = columnType;
        public ObjectState State { get; } = state;
        public string FormatString { get; } = formatString;
    }
}
