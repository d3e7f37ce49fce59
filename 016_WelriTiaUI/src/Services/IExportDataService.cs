namespace WelriTia.UI.Services;

using System;
using System.Data;

/// <summary>
/// Exports tabular datasets produced by DAX query results to various formats.
/// </summary>
internal interface IExportDataService
{
    /// <summary>
    /// Exports the dataset.
    /// </summary>
    /// <param name="dataset">Dataset to export (one or more tables).</param>
    /// <param name="name">Default file name (without extension).</param>
    /// <param name="currentTableIndex">Index of the current table (-1 = all tables).</param>
    void ExportData(DataSet dataset, string name, int currentTableIndex = -1);
}
