#region Imports

using System.IO;
using System.IO.Compression;
using System.Linq;
using Dax.Model.Extractor;
using Dax.Vpax;
using Dax.Vpax.Obfuscator.Common;
using Dax.Metadata;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System.Text.Json;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Utils;

#endregion

namespace WelriTia.Shared.Services.VertiPaqAnalyzer;

/// <summary>
/// Cardinality adds up row counts across partitions. For example, partitions of 1,000 and 250 rows
/// give 1,250. Tables and columns each have their own overload.
/// </summary>
internal interface ISharedVertiPaqAnalyzerService
{
    /// <summary>
    /// Check these flags before calling CollectStats or LoadVpax.
    /// </summary>
    bool CanCollectStats { get; }
    bool CanLoadVpax { get; }

    /// <summary>
    /// By default, collection may fall back when live statistics can't be read. Pass false to turn
    /// that off.
    /// </summary>
    void CollectStats(bool allowStatisticsFallback = true);

    /// <summary>
    /// This reports failure through the return value and error, and it has no fallback option.
    /// </summary>
    bool TryCollectStats(out string error);

    /// <summary>
    /// Will fetch the VPAX statistics from the in-memory database and save to the specified path.
    /// Optionally, the VPAX statistics can be obfuscated using a local obfuscation dictionary, where the returned
    /// dictionary is based on the VpaExtraSettings saved in the app settings.
    /// </summary>
    /// <param name="path">The path to store the VPAX file.</param>
    /// <param name="obfuscated">Whether to obfuscate object names as part of the process.</param>
    /// <returns>The obfuscation dictionary used. Used for subsequent calls to keep a reference to the same names across a set of VPAX(s).</returns>
    ObfuscationDictionary SaveVpax(string path, bool obfuscated);

    /// <summary>
    /// Will load a VPAX file into the in-memory database and use these statistics for subsequent stats collection.
    /// </summary>
    /// <param name="path">Path of the VPAX file to load.</param>
    void LoadVpax(string path);

    /// <summary>
    /// Calculates the VertiPaq cardiniality for a currently selected TOM table.
    /// </summary>
    /// <param name="table">Table (or calculation group) currently in the view.</param>
    /// <returns>The cardinality (sum of row counts for all partitions) for the selected table.</returns>
    long GetCardinality(WelriTia.TOMWrapper.Table table);

    /// <summary>
    /// Calculates the VertiPaq total size for a currently selected TOM table.
    /// </summary>
    /// <param name="table">Table (or calculation group) currently in the view.</param>
    /// <returns>The total size for the selected table.</returns>
    long GetTotalSize(WelriTia.TOMWrapper.Table table);

    /// <summary>
    /// Calculates the VertiPaq cardiniality for a currently selected TOM column.
    /// </summary>
    /// <param name="column">Column or calculated column currently in the view.</param>
    /// <returns>The cardinality (sum of row counts for all partitions) for the selected column.</returns>
    long GetCardinality(WelriTia.TOMWrapper.Column column);

    /// <summary>
    /// Calculates the VertiPaq total size for a currently selected TOM column.
    /// </summary>
    /// <param name="column">Column or calculated column currently in the view.</param>
    /// <returns>The total size for the selected column.</returns>
    long GetTotalSize(WelriTia.TOMWrapper.Column column);
}
