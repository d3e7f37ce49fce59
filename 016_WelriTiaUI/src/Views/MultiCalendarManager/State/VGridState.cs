using System.Collections.Generic;
using System.Data;
using DevExpress.XtraVerticalGrid.Rows;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views.MultiCalendarManager.State
{
    /// <summary>
    /// What the calendar grid is built from: its rows (the calendar name row, the table row, the
    /// time unit rows by unit and the summary row), the data table behind them (one row per
    /// calendar), and which time unit each data field stands for.
    /// </summary>
    public class VGridState
    {
        public List<BaseRow> ParentRows { get; } = new List<BaseRow>();
        public Dictionary<TimeUnit, EditorRow> LeafRowsByUnit { get; } = new Dictionary<TimeUnit, EditorRow>();
        /// <summary>The field of each data column; null for the fields that are no time unit.</summary>
        public Dictionary<string, TimeUnit?> FieldToUnit { get; } = new Dictionary<string, TimeUnit?>();
        /// <summary>The header rows' field names, by caption.</summary>
        public Dictionary<string, string> HeaderRows { get; } = new Dictionary<string, string>();
        public DataTable CalendarData { get; set; }
        public EditorRow CalendarRow { get; set; }
        public EditorRow TableRow { get; set; }
        public EditorRow TimeRelatedColumnsRow { get; set; }
    }
}
