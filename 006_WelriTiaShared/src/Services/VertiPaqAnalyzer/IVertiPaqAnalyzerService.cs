#region Imports

using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using Dax.Model.Extractor;
using Dax.Vpax;
using Dax.Vpax.Obfuscator.Common;
using Dax.Metadata;
using Microsoft.AnalysisServices.Tabular;
using System.Text.Json;
using Microsoft.AnalysisServices;

#endregion

namespace WelriTia.Shared.Services.VertiPaqAnalyzer;

/// <summary>
/// Builds on the shared service and adds the cached statistics file, which the Get methods need to
/// be loaded already.
/// </summary>
internal interface IVertiPaqAnalyzerService : ISharedVertiPaqAnalyzerService
{
    Dax.Metadata.Model DaxModel { get; }
    VpaSummary VpaSummary { get; }
    event EventHandler VertiPaqAnalyzerUpdate;

    /// <summary>
    /// Gives the reason when collection fell back, which only happens with
    /// CollectStats(allowStatisticsFallback: true).
    /// </summary>
    string StatisticsFallbackReason { get; }

    /// <summary>
    /// INTERNAL: Will pre-load the .vpax file and cache it within the Service object.
    /// </summary>
    /// <param name="path">Path to the .vpax file to load</param>
    /// <returns>A PreloadVpaxResult containing any messages from loading the VPAX file</returns>
    PreloadVpaxResult PreloadVpax(string path);

    /// <summary>
    /// Gets the cached non-obfuscated VPAX file. If none exists, an exception is thrown.
    /// </summary>
    byte[] GetVpax();

    /// <summary>
    /// Gets the cached non-obfuscated VPAX file, obfuscated using an optional obfuscation dictionary. If no VPAX file exists, an exception is thrown.
    /// </summary>
    byte[] GetObfuscatedVpax(out ObfuscationDictionary obfuscationDictionary, ObfuscationDictionary baseDictionary = null);
}
