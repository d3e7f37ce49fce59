// Stand-in for Dax.Model.Extractor.DmvExtractor: completes the statistics model from what the
// server reports about the database. Sizes, cardinalities and encodings come from the storage
// engine's DMVs; the server stand-in has no storage engine, so they stay empty, as a server with no
// data would leave them. The server and database names, the extraction stamp and the database's
// refresh times are filled.
using System;
using System.Linq;
using Dax.Model.Extractor.Data;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Model.Extractor
{
    public static class DmvExtractor
    {
        public static void PopulateFromDmv(Dax.Metadata.Model daxModel, TomConnection connection, string serverName, string databaseName, string extractorApp, string extractorVersion)
        {
            daxModel.ServerName = new Dax.Metadata.DaxName(serverName);
            daxModel.ModelName = new Dax.Metadata.DaxName(databaseName);
            daxModel.ExtractorApp = extractorApp;
            daxModel.ExtractorAppVersion = extractorVersion;
            daxModel.ExtractionDate = DateTime.UtcNow;

            var database = connection.FindDatabase();
            if (database == null) return;

            // The latest partition refresh, else the database's last processing.
            var refreshed = database.Model?.Tables.SelectMany(t => t.Partitions).Select(p => p.RefreshedTime).DefaultIfEmpty().Max() ?? default;
            daxModel.LastDataRefresh = refreshed > database.LastProcessed ? refreshed : database.LastProcessed;
        }
    }
}
