// Stand-in for Dax.Model.Extractor.StatExtractor: reads the statistics that come from the data
// (row counts, column cardinalities, referential integrity) by querying the database. The server
// stand-in holds no data to query, so the counts stay at zero, as for an empty database; the
// settings the statistics were read with are recorded in the model.
using Dax.Metadata;
using Dax.Model.Extractor.Data;

namespace Dax.Model.Extractor
{
    public static class StatExtractor
    {
        public static void UpdateStatisticsModel(this Dax.Metadata.Model daxModel, TomConnection connection, int sampleRows = 0, bool analyzeDirectQuery = false,
            DirectLakeExtractionMode analyzeDirectLake = DirectLakeExtractionMode.ResidentOnly, int columnBatchSize = 50)
        {
            if (connection.FindDatabase() == null)
                throw new System.InvalidOperationException($"The database '{connection.Database}' is not on the server.");

            daxModel.ExtractorProperties.StatisticsEnabled = true;
            daxModel.ExtractorProperties.ReferentialIntegrityViolationSamples = sampleRows;
            daxModel.ExtractorProperties.ReadStatisticsFromDirectQuery = analyzeDirectQuery;
            daxModel.ExtractorProperties.DirectLakeExtractionMode = analyzeDirectLake;
            daxModel.ExtractorProperties.StatisticsColumnBatchSize = columnBatchSize;
        }
    }
}
