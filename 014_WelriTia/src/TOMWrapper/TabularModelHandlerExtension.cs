using Microsoft.AnalysisServices;
using Microsoft.AnalysisServices.Core;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Linq;

namespace WelriTia.TOMWrapper
{
    static class TabularModelHandlerExtension
    {
        /// <summary>
        /// IsDirectQuerySupported treats servers with a major version below this as old.
        /// </summary>
        private const int SSAS_2019_MAJOR_VERSION = 15;

        #region Public Methods

        /// <summary>
        /// Return true if the update lock is not 0.
        /// </summary>
        public static bool IsUpdateInProgress(this ITabularModelHandler handler)
        {
            // Any positive lock count means an update is in progress. Zero or a negative count
            // does not.
            return handler.Tree.UpdateLocks > 0;
        }

        /// <summary>
        /// Gets the compatibility level of the database.
        /// </summary>
        public static int GetCompatibilityLevel(this ITabularModelHandler handler)
        {
            return handler.Database.CompatibilityLevel;
        }
        /// <summary>
        /// Gets a string describing the connection info, including the user chosen connection name and/or the server name.
        /// </summary>
        /// <param name="includeServerName">If the user chosen connection name is empty, the server name will be returned. Input 'false' to return an empty string.</param>
        public static string GetConnectionInfo(this ITabularModelHandler handler, bool includeServerName = true)
        {
            var server = handler.Database?.Server;

            if (server == null)
            {
                return "(No connection)";
            }

            if (handler.IsPbiDesktop())
            {
                // Power BI Desktop is identified by host and port with no database name,
                // regardless of includeServerName.
                return handler.Database.Server.ConnectionInfo.Server + ":" + handler.Database.Server.ConnectionInfo.Port;

            }

            var dbname = handler.Database?.Name;

            if (string.IsNullOrEmpty(dbname))
            {
                return includeServerName ? server.Name : string.Empty;
            }

            // For example, database "Sales" on server "srv" gives "Sales@srv", or "Sales" when
            // includeServerName is false.
            return includeServerName ? dbname + "@" + server.Name : dbname;
        }
       
        public static void UpdateVersion(this ITabularModelHandler handler, long version)
        {
            // Only the concrete TabularModelHandler stores the version. Other implementations
            // ignore the call.
            if (handler is TabularModelHandler handlerInstance) {
                handlerInstance.Version = version;
            }
        }
        #region Features
        /// <summary>
        /// Returns true if the database uses the Power BI compatibility mode.
        /// </summary>
        public static bool IsPbiMode(this ITabularModelHandler handler)
        {
            return handler.Database.CompatibilityMode == CompatibilityMode.PowerBI;
        }
        /// <summary>
        /// Returns true if this is connected to Power BI Desktop.
        /// </summary>
        public static bool IsPbiDesktop(this ITabularModelHandler handler)
        {
            return handler.Database.IsPBIDesktop();
        }

        public static bool SupportsRefresh(this ITabularModelHandler handler)
        {
            // Needs a connected model. On Power BI Desktop, refresh also requires fully
            // unrestricted governance.
            return handler.IsConnected() && (!handler.IsPbiDesktop() || handler.PowerBIGovernance.PbiDesktopFullyUnrestricted);
        }
        /// <summary>
        /// Returns true if this is NOT a newly created Tabular model.
        /// </summary>
        public static bool IsConnected(this ITabularModelHandler handler)
        {
            // A version of -1 marks a newly created model. Any other version, including 0, counts
            // as connected.
            return handler.Version != -1;
        }
        /// <summary>
        /// Returns true if the connected database is deployed on a Power BI workspace with XMLA endpoint enabled.
        /// </summary>
        public static bool IsEnterpriseWorkspace(this ITabularModelHandler handler)
        {
            // Requires a connection as well as the server tier check.
            if (handler.IsConnected() && TabularObjectHelper.IsEnterpriseTier(handler.Database.Server))
            {
                return true;
            }
            
            return false;
        }
        /// <summary>
        /// Returns true if the WelriTia should treat the current database like it's an Enterprise Tier workspace.
        /// Presence of direct lake storage, presence of perspectives, or multiple partitions per table will make this function return true.
        /// </summary>
        public static bool IsEnterpriseTier(this ITabularModelHandler handler)
        {
            // Order matters. Desktop is never Enterprise, even with Direct Lake. Direct Lake is
            // checked before Power BI mode so such models still count as Enterprise.
            if (handler.IsPbiDesktop()) return false;
            if (handler.HasDirectLake()) return true;
            if (handler.IsPbiMode()) return false;

            return handler.HasPerspectives() || handler.HasMultiPartitionTables();
        }

        public static bool HasPerspectives(this ITabularModelHandler handler)
        {
            return handler.Model.Perspectives.Count > 0;
        }
        public static bool HasMultiPartitionTables(this ITabularModelHandler handler)
        {
            return handler.Model.Tables.Any(t => t.Partitions.Count > 1);
        }

        public static bool HasDirectLake(this ITabularModelHandler handler)
        {
            // Any one of three sources is enough: an annotation flag, the model's default mode, or
            // a Direct Lake table.
            if (AnnotationHelper.CheckFlag(handler.Model, "WelriTia_DirectLake"))
            {
                return true;
            }
            if (handler.Model.DefaultMode == ModeType.DirectLake)
            {
                return true;
            }
            return handler.Model.Tables.Any(t => t.IsDirectLakeTable());
        }

        /// <summary>
        /// Returns true if any table in the model is currently defined with DirectQuery storage mode
        /// </summary>
        public static bool HasDirectQuery(this ITabularModelHandler handler)
        {
            return handler.Model.Tables.Any(t => t.IsDirectQueryTable());
        }

        /// <summary>
        /// Returns true if DirectQuery can be supported by the server for this model
        /// </summary>
        public static bool IsDirectQuerySupported(this ITabularModelHandler handler)
        {
            // DirectQuery is reported unsupported only for Standard edition servers
            // that are local and whose major version is below 15. A version string that fails to
            // parse does not count as old, and a null server means supported.
            bool isOldAndLocalStandardEdition = handler.Database.Server != null && handler.Database.Server.Edition == ServerEdition.Standard
                && (handler.Database.Server.ServerLocation == ServerLocation.Local
                && (Version.TryParse(handler.Database.Server.Version, out var version) && version.Major < SSAS_2019_MAJOR_VERSION));

            if (isOldAndLocalStandardEdition)
            {
                return false;
            }

            return true;
        }
        #endregion

        #endregion
    }
}
