/*
 * Default factory in which each method passes its arguments unchanged to the matching
 * TabularModelHandler constructor. The methods are virtual, so a subclass can replace one way of
 * opening a model and inherit the rest. When the caller gives neither value, a new model defaults
 * to compatibility level 1200 with pbiDatasetModel false.
 */
using Microsoft.AnalysisServices.Tabular;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    internal class TabularModelHandlerFactory : ITabularModelHandlerFactory
    {
        public virtual ITabularModelHandler FromServer(string serverNameOrConnectionString, string databaseName, TabularModelHandlerSettings settings = null)
        {
            return new TabularModelHandler(serverNameOrConnectionString, databaseName, settings);
        }

        public virtual ITabularModelHandler FromNewModel(int compatibilityLevel = 1200, TabularModelHandlerSettings settings = null, bool pbiDatasetModel = false)
        {
            return new TabularModelHandler(compatibilityLevel, settings, pbiDatasetModel);
        }

        public virtual ITabularModelHandler FromDatabase(Database database, TabularModelHandlerSettings settings = null)
        {
            return new TabularModelHandler(database, settings);
        }

        public virtual ITabularModelHandler FromPath(string path, TabularModelHandlerSettings settings = null)
        {
            return new TabularModelHandler(path, settings);
        }
    }
}
