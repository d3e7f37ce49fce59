/*
 * Holds the current VertiPaq Analyzer statistics for the loaded model: a `Dax.Metadata.Model` plus
 * a `VpaSummary` built from it. These are filled either by importing a .vpax file or by querying
 * the connected server. Both are cleared whenever the model manager loads or unloads a model.
 * Every change to them raises `VertiPaqAnalyzerUpdate`. The size and cardinality lookups return -1
 * when there are no statistics or no match. `PreloadVpaxResult` imports a file up front so its TOM
 * database can be inspected before the service state is replaced through a callback.
 */
using Dax.Metadata;
using Dax.Model.Extractor.Data;
using Dax.Vpax.Tools;
using Dax.ViewVpaExport;
using System;
using System.Linq;
using WelriTia.TOMWrapper;
using WelriTia.Shared.Services.VertiPaqAnalyzer;
using WelriTia.Shared.Services;
using Model = Dax.Metadata.Model;
using Database = Microsoft.AnalysisServices.Tabular.Database;
using WelriTia.UI.Forms.DaxFormatter;
using Microsoft.AnalysisServices.Tabular;
using WelriTia.PropertyGridUI;
using Dax.Metadata.Extractor;
using WelriTia.Shared.Extensions;

namespace WelriTia.UI.Services
{
    class VertiPaqAnalyzerService : IVertiPaqAnalyzerService, ISharedVertiPaqAnalyzerService
    {
        private readonly IModelManagerService modelManagerService;
        private readonly ITelemetry telemetry;
        private readonly IMessageDialogService messageDialogs;

        public event EventHandler VertiPaqAnalyzerUpdate;

        public VertiPaqAnalyzerService(IModelManagerService modelManagerService, ITelemetry telemetry, IMessageDialogService messageDialogs)
        {
            this.messageDialogs = messageDialogs;
            this.modelManagerService = modelManagerService;
            // Subscribing to both events means statistics never carry over to a different model.
            this.modelManagerService.ModelLoaded += (s, e) => Reset();
            this.modelManagerService.ModelUnloaded += (s, e) => Reset();
            this.telemetry = telemetry;
        }


        /// <summary>
        /// Both values are nulled before the event fires, so listeners observe the empty state.
        /// </summary>
        public void Reset()
        {
            VpaSummary = null;
            DaxModel = null;
            VertiPaqAnalyzerUpdate?.Invoke(this, EventArgs.Empty);
        }


        public bool CanLoadVpax => modelManagerService.IsModelLoaded;
        public void LoadVpax(string path)
        {
            var vpaxContent = VpaxTools.ImportVpax(path, true);
            FullLoad(vpaxContent);
        }

        public PreloadVpaxResult PreloadVpax(string path)
        {
            // The file is read right away inside the `PreloadVpaxResult` constructor. `FullLoad`
            // is only handed over as a callback, so the service state changes only when `LoadAll`
            // is called.
            return new PreloadVpaxResult(path, FullLoad);
        }

        /// <summary>
        /// `DaxModel` and `VpaSummary` are both set before the event fires, so listeners see a
        /// matching pair.
        /// </summary>
        void FullLoad(VpaxTools.VpaxContent vpaxContent)
        {
            DaxModel = vpaxContent.DaxModel;
            VpaSummary = new VpaSummary(DaxModel);

            VertiPaqAnalyzerUpdate?.Invoke(this, EventArgs.Empty);
        }


        public void SaveVpax(string path)
        {
            // The TOM database is embedded only when the preference asks for it. Otherwise null is
            // passed.
            VpaxTools.ExportVpax(path, DaxModel, new Dax.ViewVpaExport.Model(DaxModel), Preferences.Current.VertiPaqAnalyzerIncludeTom ? modelManagerService.ModelHandler.Database : null);
        }

        public bool CanCollectStats => modelManagerService.IsDbConnected;
        public Model DaxModel { get; private set; }
        public VpaSummary VpaSummary { get; private set; }

        /// <summary>
        /// Opens a fresh server session and reads the database by its original id. It extracts
        /// metadata from TOM, adds DMV data, and optionally reads statistics from the data itself.
        /// The summary is built after the session is disposed. `DaxModel` is assigned early, so an
        /// exception after that point leaves it replaced while `VpaSummary` keeps its old value and
        /// no update event is raised. Any exception is shown as a warning dialog.
        /// </summary>
        public void CollectStats()
        {
            try
            {
                using (var server = modelManagerService.ModelHandler.NewServerSession())
                {
                    var database = server.Server.Databases[modelManagerService.ModelHandler.OriginalDatabaseId];
                    var tom = database.Model;
                    DaxModel = TomExtractor.GetDaxModel(database.Model, "GarvoTix", "1");
                    // The mode is stored as its enum name, which `TomConstructor` parses back when
                    // rebuilding a database.
                    DaxModel.CompatibilityMode = tom.Database.CompatibilityMode.ToString();
                    var connection = new TomConnection(server.Server, server.DatabaseName);
                    DmvExtractor.PopulateFromDmv(DaxModel, connection, server.ServerName, server.DatabaseName, "GarvoTix", "1");

                    if(Preferences.Current.VertiPaqAnalyzerReadStatsFromData)
                        DaxModel.UpdateStatisticsModel(connection, Preferences.Current.VertiPaqAnalyzerSampleRI, Preferences.Current.VertiPaqAnalyzerReadStatsFromDQ);
                }
                VpaSummary = new VpaSummary(DaxModel);
                var export = new Dax.ViewVpaExport.Model(DaxModel);
                VertiPaqAnalyzerUpdate?.Invoke(this, EventArgs.Empty);
            }
            catch(Exception ex)
            {
                messageDialogs.ShowWarning("Unable to collect stats", $"WelriTia 3 could not collect VertiPaq Analyzer stats: {ex.Message}");
            }
        }

        /// <summary>
        /// -1 serves both as "no statistics loaded" and "table not found by `Get`". Each of the
        /// four lookups below follows this pattern.
        /// </summary>
        public long GetCardinality(WelriTia.TOMWrapper.Table table)
        {
            if (DaxModel == null)
            {
                return -1;
            }

            var t = DaxModel.Get(table);
            return t?.RowsCount ?? -1;
        }
        
        public long GetCardinality(WelriTia.TOMWrapper.Column column)
        {
            if (DaxModel == null)
            {
                return -1;
            }

            var t = DaxModel.Get(column);
            return t?.ColumnCardinality ?? -1;
        }

        public long GetTotalSize(WelriTia.TOMWrapper.Table table)
        {
            if (DaxModel == null)
            {
                return -1;
            }

            var t = DaxModel.Get(table);
            return t?.ColumnsTotalSize  ?? -1;
        }

        public long GetTotalSize(WelriTia.TOMWrapper.Column column)
        {
            if (DaxModel == null)
            {
                return -1;
            }

            var t = DaxModel.Get(column);
            return t?.TotalSize ?? -1;
        }

    }

    /// <summary>
    /// Keeps an imported VPAX in memory so callers can check its TOM database before committing the
    /// full load.
    /// </summary>
    class PreloadVpaxResult
    {
        private readonly VpaxTools.VpaxContent vpax;
        private readonly Action<VpaxTools.VpaxContent> performLoad;

        public PreloadVpaxResult(string path, Action<VpaxTools.VpaxContent> performLoad)
        {
            vpax = VpaxTools.ImportVpax(path, true);
            this.performLoad = performLoad;
            // True when the file has no embedded TOM database, in which case `Database` will be
            // rebuilt from metadata by `TomConstructor`.
            ReconstructedTom = vpax.TomDatabase?.Model.Database == null;
        }

        Database _database;
        /// <summary>
        /// Built on first access and cached in `_database`, so reconstruction runs at most once per
        /// instance.
        /// </summary>
        public Database Database { get => _database ??= vpax.TomDatabase?.Model.Database ?? TomConstructor.TomFromVpax(vpax.DaxModel);  }
        public bool ReconstructedTom { get; }

        /// <summary>
        /// Passes the already-imported content to the callback without reading the file again.
        /// </summary>
        public void LoadAll()
        {
            performLoad(vpax);
        }
    }

    /// <summary>
    /// A snapshot computed once in the constructor. It does not follow later changes to the model
    /// it was built from.
    /// </summary>
    class VpaSummary
    {
        public VpaSummary(Model model)
        {
            TableCount = model.Tables.Count();
            // Row-number columns are left out of the column count.
            ColumnCount = model.Tables.Sum(t => t.Columns.Count(c => !c.IsRowNumber));
            CompatibilityLevel = model.CompatibilityLevel;
            CompatibilityMode = model.CompatibilityMode;
            TotalSize = model.Tables.Sum(t => t.TableSize);
            DataSource = model.ServerName?.Name ?? "<Unknown>";
            ModelName = model.ModelName.Name;
            LastDataRefresh = model.LastDataRefresh;
            ExtractionDate = model.ExtractionDate;
        }

        public int TableCount { get; }
        public int ColumnCount { get; }
        public int CompatibilityLevel { get; }
        public string CompatibilityMode {get;}
        public long TotalSize { get; }
        public string FormattedTotalSize 
        {
            get
            {
                var totalSize = TotalSize;

                // Thresholds are powers of 1024 and values are formatted in the current culture.
                // For example, 1,536 bytes gives "1.50 KB", and 5,000,000 bytes is 5,000,000 /
                // 1,048,576 ≈ 4.768, giving "4.77 MB".
                if (totalSize < 1024)
                {
                    return TotalSize.ToString("N0") + " Bytes";
                }
                else if (totalSize < Math.Pow(1024, 2))
                {
                    return (TotalSize/1024.0).ToString("N2") + " KB";
                }
                else if (totalSize < Math.Pow(1024, 3))
                {
                    return (TotalSize/Math.Pow(1024, 2)).ToString("N2") + " MB";
                }
                else
                {
                    return (TotalSize / Math.Pow(1024, 3)).ToString("N2") + " GB";
                }
            }
        }
        public string DataSource { get; }
        public string ModelName { get; }
        public DateTime LastDataRefresh { get; }
        public DateTime ExtractionDate { get; }
    }
}
