using System.Data;
using TOM = Microsoft.AnalysisServices.Tabular;

namespace WelriTia.TOMWrapper
{
    /// <summary>A connection of its own to the server of the model, for queries beside the model's connection.</summary>
    public interface IServerSession : IDisposable, IQueryableObject
    {
        TOM.Server Server { get; }
        string SessionID { get; }
        string ServerName { get; }
        string DatabaseName { get; }
    }

    /// <summary>Something that runs a query (DAX, DMV) and hands back its rows.</summary>
    public interface IQueryableObject
    {
        IDataReader ExecuteReader(string statement);
    }

    /// <summary>Whom the queries of a session run as: an effective user and/or roles (added to the connection string).</summary>
    public sealed class ImpersonationSettings
    {
        public string EffectiveUserName { get; set; }
        public IList<string> Roles { get; set; } = new List<string>();

        /// <summary>The connection string properties, each led by ';' (empty when nothing is set).</summary>
        public string GetConnectionString()
        {
            var sb = new System.Text.StringBuilder();
            if (!string.IsNullOrEmpty(EffectiveUserName)) sb.Append(";EffectiveUserName=").Append(Quote(EffectiveUserName));
            if (Roles != null && Roles.Count > 0) sb.Append(";Roles=").Append(Quote(string.Join(",", Roles)));
            return sb.ToString();
        }

        private static string Quote(string value) => value.IndexOfAny(new[] { ';', '"', '\'' }) < 0 ? value : "\"" + value.Replace("\"", "\"\"") + "\"";
    }

    public sealed partial class TabularModelHandler
    {
        /// <summary>The ID of the database on the server (the model's own ID may change on deploy).</summary>
        public string OriginalDatabaseId => Database?.ID;

        /// <summary>A new session on the model's server (for queries); impersonated when settings are given.</summary>
        public IServerSession NewServerSession(ImpersonationSettings impersonation = null)
        {
            if (Database?.Server is not TOM.Server server) throw new InvalidOperationException("The model is not connected to a server.");
            return new ServerSession(server.ConnectionString, OriginalDatabaseId, impersonation);
        }

        /// <summary>Where the handler logs what it found out (the program hands in its logger).</summary>
        public static IMessageLogger MessageLogger { get; set; }

        /// <summary>What is known of the Power BI workspaces' capacity (the program hands in its cache).</summary>
        public static IPpuWorkspaceCache PpuWorkspaceCache { get; set; }
    }

    public static class ServerSessionExtensions
    {
        /// <summary>Runs a DAX query and reads all its result sets into a DataSet.</summary>
        public static DataSet ExecuteDax(this IServerSession session, string query)
        {
            var result = new DataSet();
            using (var reader = ((IQueryableObject)session).ExecuteReader(query))
            {
                do
                {
                    var table = new DataTable();
                    table.Load(reader);
                    result.Tables.Add(table);
                } while (!reader.IsClosed && reader.NextResult());
            }
            return result;
        }
    }

    public sealed partial class Database
    {
        /// <summary>
        /// Runs a query on the server through ADOMD. The query engine is the server's: with the
        /// store stand-in (no engine) the connection fails as it would with no server.
        /// </summary>
        internal static IDataReader ExecuteReader(TOM.Server server, string databaseName, string statement, string connectionString)
        {
            var builder = new System.Data.Common.DbConnectionStringBuilder { ConnectionString = connectionString };
            if (databaseName != null) builder["Initial Catalog"] = databaseName;
            var connection = new Microsoft.AnalysisServices.AdomdClient.AdomdConnection(builder.ConnectionString);
            connection.Open();
            var command = new Microsoft.AnalysisServices.AdomdClient.AdomdCommand(statement, connection);
            return new Microsoft.AnalysisServices.AmoDataReader(command.ExecuteReader(CommandBehavior.CloseConnection));
        }
    }

    public interface IMessageLogger
    {
        void LogError(string message);
        void LogError(string message, Exception exception);
        void LogInfo(string message);
        void LogWarning(string message);
    }

    public enum PpuStatus { Unknown, Ppu, NotPpu }

    /// <summary>Remembers, per Power BI workspace, whether it is a Premium Per User workspace.</summary>
    public interface IPpuWorkspaceCache
    {
        PpuStatus GetCachedPpuStatus(string workspaceId);
        void SetCachedPpuStatus(string workspaceId, bool isPpu);
    }

    public static class ConnectionInfoExtensions
    {
        /// <summary>The workspace of a Power BI XMLA endpoint ("powerbi://host/v1.0/tenant/workspace"); null for other servers.</summary>
        public static string GetPbiPremiumWorkspaceId(this Microsoft.AnalysisServices.Core.ConnectionInfo connectionInfo)
        {
            var server = connectionInfo?.Server;
            if (server == null || !server.StartsWith("powerbi://", StringComparison.OrdinalIgnoreCase)) return null;
            var segments = server.Substring("powerbi://".Length).TrimEnd('/').Split('/');
            return segments.Length >= 4 ? Uri.UnescapeDataString(segments[3]) : null;
        }
    }
}
