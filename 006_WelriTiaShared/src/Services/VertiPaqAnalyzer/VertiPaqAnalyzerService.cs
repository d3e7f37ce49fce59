/*
 * Holds the current VertiPaq Analyzer result for the loaded model and writes or loads VPAX files.
 * DaxModel and VpaSummary are the shared state. TryCollectStats fills them from a live server
 * session, LoadVpax and the callback given to PreloadVpaxResult fill them from a file, and Reset
 * clears them whenever a model loads or unloads. Successful collection, a load and Reset each
 * raise VertiPaqAnalyzerUpdate so listeners can refresh. The save and export methods write the
 * current DaxModel as is or with names masked, and the per-object getters return -1 when there is
 * nothing to report.
 */
using Dax.Metadata;
using Dax.Model.Extractor;
using Dax.Model.Extractor.Data;
using Dax.Vpax.Obfuscator;
using Dax.Vpax.Obfuscator.Common;
using Dax.Vpax.Tools;
using Dax.ViewVpa;
using Dax.ViewVpaExport;
using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WelriTia.Shared.Localization;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services.VertiPaqAnalyzer
{
    internal class VertiPaqAnalyzerService : IVertiPaqAnalyzerService, ISharedVertiPaqAnalyzerService
    {
        /// <summary>
        /// Appended to a VPAX path to name its dictionary; for example, model.vpax becomes
        /// model.vpax.dict.
        /// </summary>
        public const string DictionaryExtension = "dict";

        private readonly ISimpleMessageDialogService messageDialogs;
        private readonly IModelManagerService modelManagerService;
        private readonly IPreferencesProvider preferences;
        private readonly global::IProductInfoProvider productInfoProvider;
        private readonly ITelemetry telemetry;

        public VertiPaqAnalyzerService(IModelManagerService modelManagerService, ITelemetry telemetry, ISimpleMessageDialogService messageDialogs, IPreferencesProvider preferencesProvider, global::IProductInfoProvider productInfoProvider)
        {
            this.messageDialogs = messageDialogs;
            this.preferences = preferencesProvider;
            this.modelManagerService = modelManagerService;
            this.productInfoProvider = productInfoProvider;
            // Any model load or unload clears the results, so figures collected for the previous
            // model are dropped.
            this.modelManagerService.ModelLoaded += (s, e) => Reset();
            this.modelManagerService.ModelUnloaded += (s, e) => Reset();
            this.telemetry = telemetry;
        }

        public event EventHandler VertiPaqAnalyzerUpdate;

        public bool CanLoadVpax => modelManagerService.IsModelLoaded;

        public void LoadVpax(string path)
        {
            FullLoad(VpaxTools.ImportVpax(path, importVpaTable: true));
        }

        public PreloadVpaxResult PreloadVpax(string path)
        {
            // FullLoad is passed as the callback, so the service state changes only when the
            // caller invokes LoadAll on the result.
            return new PreloadVpaxResult(path, FullLoad);
        }

        /// <summary>
        /// Without masking, this defers to SaveVpax(path). The masked path exports DaxModel alone,
        /// masks the package, writes it to path and writes the dictionary beside it.
        /// </summary>
        public ObfuscationDictionary SaveVpax(string path, bool obfuscated)
        {
            if (!obfuscated)
            {
                SaveVpax(path);
                return null;
            }

            using (var ms = new MemoryStream())
            {
                VpaxTools.ExportVpax(ms, DaxModel, viewVpaModel: null, tom: null);

                var obfuscator = new VpaxObfuscator();
                // Masks the package held in ms, with no base dictionary, and returns the new
                // dictionary that restores the names.
                var dictionary = obfuscator.Obfuscate(ms, null);

                using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // Rewinds so the copy always starts at the beginning of the masked package.
                    ms.Seek(0, SeekOrigin.Begin);
                    ms.CopyTo(fs);
                }

                // The dictionary is written to the same path PreloadVpaxResult reads from when the
                // file is opened again.
                dictionary.WriteTo(GetDictionaryPath(path), true);

                return dictionary;
            }
        }

        public byte[] GetVpax()
        {
            using var ms = new MemoryStream();
            VpaxTools.ExportVpax(ms, DaxModel, viewVpaModel: null, tom: null);
            return ms.ToArray();
        }

        /// <summary>
        /// baseDictionary is forwarded to the masking call. The resulting dictionary comes back
        /// through the out parameter, and nothing is written to disk.
        /// </summary>
        public byte[] GetObfuscatedVpax(out ObfuscationDictionary obfuscationDictionary, ObfuscationDictionary baseDictionary = null)
        {
            using (var ms = new MemoryStream())
            {
                VpaxTools.ExportVpax(ms, DaxModel, viewVpaModel: null, tom: null);

                var obfuscator = new VpaxObfuscator();
                obfuscationDictionary = obfuscator.Obfuscate(ms, baseDictionary);

                return ms.ToArray();
            }
        }

        public bool CanCollectStats => modelManagerService.IsDbConnected;

        public Dax.Metadata.Model DaxModel { get; private set; }
        public VpaSummary VpaSummary { get; private set; }

        /// <summary>
        /// Set when the last <see cref="CollectStats"/> or <see cref="TryCollectStats"/> call
        /// succeeded only after extracting column statistics failed against the server or data
        /// source, in which case model statistics were disabled. The model
        /// metadata is still available, but measurements that depend on column statistics
        /// (for example Total Size) may be empty. Contains the original failure message, or
        /// <c>null</c> when statistics were collected normally.
        /// </summary>
        public string StatisticsFallbackReason { get; private set; }

        /// <summary>
        /// A complete failure shows one warning. A success that needed the statistics fallback
        /// shows a different warning with the stored reason.
        /// </summary>
        public void CollectStats(bool allowStatisticsFallback = true)
        {
            if (!TryCollectStats(allowStatisticsFallback, out var errorMessage))
            {
                messageDialogs.ShowWarning(Strings.VertiPaqAnalyzerCollectStatsFailedTitle, string.Format(Strings.VertiPaqAnalyzerCollectStatsFailedMessage, errorMessage));
                return;
            }
            if (StatisticsFallbackReason != null)
            {
                messageDialogs.ShowWarning(Strings.VertiPaqAnalyzerStatsFallbackTitle, string.Format(Strings.VertiPaqAnalyzerStatsFallbackMessage, StatisticsFallbackReason));
            }
        }

        /// <summary>
        /// This public overload always allows the fallback and shows no dialogs; the caller reports
        /// the error.
        /// </summary>
        public bool TryCollectStats(out string error) => TryCollectStats(true, out error);

        private bool TryCollectStats(bool allowStatisticsFallback, out string error)
        {
            // Cleared first, so a reason from an earlier run never outlives this one.
            StatisticsFallbackReason = null;
            try
            {
                using (var session = modelManagerService.ModelHandler.NewServerSession(null))
                {
                    // Statistics come from the server's copy of the database, looked up by
                    // OriginalDatabaseId in a fresh session.
                    var database = session.Server.Databases[modelManagerService.ModelHandler.OriginalDatabaseId];
                    var tom = database.Model;
                    DaxModel = TomExtractor.GetDaxModel(database.Model, productInfoProvider.ProductName, productInfoProvider.ProductVersion);
                    // Stored as a string so TomConstructor can parse it back when it rebuilds TOM
                    // from a saved file.
                    DaxModel.CompatibilityMode = tom.Database.CompatibilityMode.ToString();

                    var connection = new TomConnection(session.Server, session.DatabaseName);

                    // DMV data fills DaxModel before the statistics step, which updates that same
                    // model.
                    DmvExtractor.PopulateFromDmv(DaxModel, connection, session.ServerName, session.DatabaseName, productInfoProvider.ProductName, productInfoProvider.ProductVersion);

                    // With this preference off, DaxModel holds only metadata and DMV data.
                    if (preferences.Current.VertiPaqAnalyzerReadStatsFromData)
                    {
                        try
                        {
                            StatExtractor.UpdateStatisticsModel(
                                DaxModel,
                                connection,
                                preferences.Current.VertiPaqAnalyzerSampleRI,
                                preferences.Current.VertiPaqAnalyzerReadStatsFromDQ,
                                preferences.Current.VertiPaqAnalyzerDirectLakeExtractionMode,
                                preferences.Current.VertiPaqAnalyzerColumnBatchSize);
                        }
                        catch (Exception statsEx) when (allowStatisticsFallback)
                        {
                            // Column statistics extraction can fail on models with an unsupported compatibility
                            // level or on connections the server accepts but cannot run the statistics queries
                            // against. The metadata collected so far is still usable, so continue
                            // with statistics disabled.
                            DaxModel.ExtractorProperties.StatisticsEnabled = false;
                            // When the fallback is disallowed, the when filter lets the exception
                            // reach the outer catch, which discards the whole result.
                            StatisticsFallbackReason = statsEx.Message;
                            telemetry.TrackException(statsEx, "VertiPaqAnalyzerService:UpdateStatisticsModel");
                        }
                    }
                }
                VpaSummary = new VpaSummary(DaxModel);
                _ = new Dax.ViewVpaExport.Model(DaxModel);

                VertiPaqAnalyzerUpdate?.Invoke(this, new EventArgs());

                error = null;
                return true;
            }
            catch (Exception ex)
            {
                // Any failure clears both DaxModel and VpaSummary and raises no update event, so
                // listeners keep their previous view.
                telemetry.TrackException(ex, "VertiPaqAnalyzerService:CollectStats");
                DaxModel = null;
                VpaSummary = null;
                error = ex.Message;
                return false;
            }
        }

        public long GetCardinality(global::WelriTia.TOMWrapper.Table table)
        {
            // -1 means no results are loaded or the table is not in the DAX model; the other
            // getters follow the same rule.
            if (DaxModel == null) return -1;
            var daxTable = DaxModel.Get(table);
            return daxTable == null ? -1 : daxTable.RowsCount;
        }

        public long GetCardinality(global::WelriTia.TOMWrapper.Column column)
        {
            if(this.DaxModel == null) return -1;
            var daxColumn = DaxModel.Get(column);
            return daxColumn == null ? -1 : daxColumn.ColumnCardinality;
        }

        public long GetTotalSize(global::WelriTia.TOMWrapper.Table table)
        {
            if (DaxModel == null) return -1;
            var daxTable = DaxModel.Get(table);
            return daxTable == null ? -1 : daxTable.ColumnsTotalSize;
        }

        public long GetTotalSize(global::WelriTia.TOMWrapper.Column column)
        {
            if (DaxModel == null) return -1;
            var daxColumn = DaxModel.Get(column);
            return daxColumn == null ? -1 : daxColumn.TotalSize;
        }

        public void Reset()
        {
            VpaSummary = null;
            DaxModel = null;
            StatisticsFallbackReason = null;
            VertiPaqAnalyzerUpdate?.Invoke(this, new EventArgs());
        }

        private void FullLoad(VpaxTools.VpaxContent vpaxContent)
        {
            // The file's DAX model is used as is. The fallback reason is cleared because it only
            // describes live collection.
            DaxModel = vpaxContent.DaxModel;
            StatisticsFallbackReason = null;
            VpaSummary = new VpaSummary(DaxModel);
            VertiPaqAnalyzerUpdate?.Invoke(this, new EventArgs());
        }

        public void SaveVpax(string path)
        {
            // The plain save includes the VPA view model and, when the preference is on, the model
            // handler's TOM database.
            VpaxTools.ExportVpax(path, DaxModel, new Dax.ViewVpaExport.Model(DaxModel), preferences.Current.VertiPaqAnalyzerIncludeTom ? modelManagerService.ModelHandler.Database : null);
        }

        public static string GetDictionaryPath(string vpaxPath)
        {
            // For example, C:\a\model.vpax gives C:\a\model.vpax.dict.
            return vpaxPath + "." + DictionaryExtension;
        }
    }
}
