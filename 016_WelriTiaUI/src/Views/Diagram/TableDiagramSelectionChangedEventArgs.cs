using DevExpress.XtraDiagram;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.Diagram
{
    /// <summary>The diagram's selection changed to a column of a table item.</summary>
    public class TableDiagramSelectionChangedEventArgs(Column column) : DiagramSelectionChangedEventArgs
    {
        public Column Column { get; } = column;
    }
}
