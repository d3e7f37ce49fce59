/*
 * Creates model handlers from four sources: a server and database name, a new empty model, a
 * loaded TOM database, or a path. Each method forwards its arguments to the matching
 * TabularModelHandler constructor, and because the methods are virtual, a subclass can override
 * them.
 */
namespace WelriTia.TOMWrapper {

    internal class TabularModelHandlerFactory : ITabularModelHandlerFactory {
        public virtual ITabularModelHandler FromServer(string serverNameOrConnectionString, string databaseName, TabularModelHandlerSettings settings = null) {
            return new TabularModelHandler(serverNameOrConnectionString, databaseName, settings);
        }

        /// <summary>
        /// With no arguments, the new model gets compatibility level 1200, no settings, no name and
        /// pbiDatasetModel false.
        /// </summary>
        public virtual ITabularModelHandler FromNewModel(int compatibilityLevel = 1200, TabularModelHandlerSettings settings = null, bool pbiDatasetModel = false, string name = null) {
            return new TabularModelHandler(compatibilityLevel, settings, pbiDatasetModel, name);
        }
        public virtual ITabularModelHandler FromDatabase(Microsoft.AnalysisServices.Tabular.Database database, TabularModelHandlerSettings settings = null) {
            return new TabularModelHandler(database, settings);
        }
        public virtual ITabularModelHandler FromPath(string path, TabularModelHandlerSettings settings = null) {
            return new TabularModelHandler(path, settings);
        }
    }
}
