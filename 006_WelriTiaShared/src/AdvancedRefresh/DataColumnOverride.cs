/*
 * Builds a column override from JSON: an optional originalObject naming database, table and
 * column, and an optional sourceColumn string. The SourceColumn setter raises SourceColumnChanged,
 * so callers can tell a supplied value from an absent one.
 */
using System.ComponentModel;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.AdvancedRefresh
{
    [Localizable(false)]
    internal class DataColumnOverride
    {
        public ColumnObject OriginalObject { get; set; }

        private string _sourceColumn;
        public string SourceColumn { get => _sourceColumn; set { _sourceColumn = value; SourceColumnChanged = true; } }
        public bool SourceColumnChanged { get; set; }

        internal static DataColumnOverride FromJson(JObject jDataColumn)
        {
            var dataColumnOverride = new DataColumnOverride();
            // Each name is read on its own, so a missing database, table or column becomes null
            // while OriginalObject is still created.
            if (jDataColumn["originalObject"] is JObject jOriginalObject)
            {
                var database = jOriginalObject["database"]?.Value<string>();
                var table = jOriginalObject["table"]?.Value<string>();
                var column = jOriginalObject["column"]?.Value<string>();
                dataColumnOverride.OriginalObject = new ColumnObject() { Database = database, Table = table, Column = column };
            }
            // Only a string counts; a JSON null or number is ignored and leaves
            // SourceColumnChanged false.
            if (jDataColumn["sourceColumn"] is JValue jSourceColumn &&
               jSourceColumn.Value is string sourceColumn)
            {
                dataColumnOverride.SourceColumn = sourceColumn;
            }
            return dataColumnOverride;
        }
    }
}
