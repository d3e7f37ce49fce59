/*
 * Abstracts how model handlers are created: from an existing Database object, as a new model, from
 * a path, or from a server and database name; settings may be left out in every case.
 */
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    internal interface ITabularModelHandlerFactory
    {
        ITabularModelHandler FromDatabase(Database database, TabularModelHandlerSettings settings = null);
        ITabularModelHandler FromNewModel(int compatibilityLevel = 1200, TabularModelHandlerSettings settings = null, bool pbiDatasetModel = false);
        ITabularModelHandler FromPath(string path, TabularModelHandlerSettings settings = null);
        ITabularModelHandler FromServer(string serverNameOrConnectionString, string databaseName, TabularModelHandlerSettings settings = null);
    }
}
