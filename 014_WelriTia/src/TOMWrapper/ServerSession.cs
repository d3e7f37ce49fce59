/*
 * Opens a separate connection to a server for one database and runs statements against it,
 * optionally under impersonation. The constructor connects at once, and Dispose releases the
 * Server.
 */
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Data;

namespace WelriTia.TOMWrapper
{
    internal class ServerSession : IQueryableObject, IDisposable, IServerSession
    {
        private readonly string connectionString;
        private readonly string databaseId;
        private readonly ImpersonationSettings impersonation;

        internal ServerSession(string originalConnectionString, string originalDatabaseID, ImpersonationSettings impersonation = null)
        {
            this.impersonation = impersonation;

            if (impersonation != null)
            {
                originalConnectionString = originalConnectionString + impersonation.GetConnectionString();
            }

            connectionString = originalConnectionString;
            databaseId = originalDatabaseID;
            Server = new Server();
            Server.Connect(connectionString);
        }

        public void Dispose()
        {
            Server.Dispose();
        }

        public IDataReader ExecuteReader(string statement)
        {
            // With impersonation set, null is passed in place of the database name; the stored
            // connection string is passed either way.
            return Database.ExecuteReader(Server, impersonation == null ? DatabaseName : null, statement, connectionString);
        }
        public Server Server { get; }

        public string SessionID => Server.SessionID;

        public string ServerName => Server.Name;

        /// <summary>
        /// Resolved from the stored database ID on every access rather than cached.
        /// </summary>
        public string DatabaseName => Server.Databases[databaseId].Name;
    }
}
