namespace WelriTia.UI.Services;

using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using WelriTia.UI.Resources;

/// <summary>
/// Saves query results as CSV: one result table, or every table of the result set (the file name of each
/// one after the first gets its result number).
/// </summary>
internal class ExportDataService(IFileDialogService fileDialogs, IMessageDialogService messageDialogs) : IExportDataService
{
    public void ExportData(DataSet dataset, string name, int currentTableIndex = -1)
    {
        var result = fileDialogs.SaveAs(Strings.ExportDataDialogTitle, name, "csv", $"{Strings.FileTypeCsv} (*.csv)|*.csv");
        if (result.Cancel) return;
        try
        {
            var tables = currentTableIndex >= 0 ? [dataset.Tables[currentTableIndex]] : dataset.Tables.Cast<DataTable>().ToArray();
            for (var i = 0; i < tables.Length; i++)
            {
                var path = i == 0 ? result.Path
                    : Path.Combine(Path.GetDirectoryName(result.Path), $"{Path.GetFileNameWithoutExtension(result.Path)} ({i + 1}){Path.GetExtension(result.Path)}");
                File.WriteAllText(path, ToCsv(tables[i]), Encoding.UTF8);
            }
            messageDialogs.ShowInformation(Strings.ExportDataCompleteTitle, Strings.ExportDataCompleteMessage);
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            messageDialogs.ShowError(Strings.ExportDataErrorTitle, ex.Message);
        }
    }

    /// <summary>A header line with the column names, then one line per row; fields holding the separator, a quote or a line break are quoted.</summary>
    internal static string ToCsv(DataTable table)
    {
        var csv = new StringBuilder();
        csv.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => Field(c.ColumnName))));
        foreach (DataRow row in table.Rows)
            csv.AppendLine(string.Join(",", row.ItemArray.Select(v => Field(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture)))));
        return csv.ToString();
    }

    private static string Field(string value)
        => value.IndexOfAny([',', '"', '\r', '\n']) >= 0 ? "\"" + value.Replace("\"", "\"\"") + "\"" : value;
}
