// Stand-in for Dax.Model.Extractor.Data.TomConnection: the connection through which the DMV and
// statistics extractors reach a database on an Analysis Services server (the TOM stand-in's server).
using TOM = Microsoft.AnalysisServices.Tabular;

namespace Dax.Model.Extractor.Data
{
    public class TomConnection
    {
        public TomConnection(TOM.Server server, string databaseName)
        {
            Server = server;
            Database = databaseName;
        }

        public TOM.Server Server { get; }
        public string Database { get; }

        /// <summary>The database on the server, or null when the server does not hold it.</summary>
        internal TOM.Database FindDatabase() => Server?.Databases.FindByName(Database);
    }
}
