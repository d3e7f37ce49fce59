using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WelriTia.Shared.Models;
using WelriTia.Utils.Serialization;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// The connection settings of one table-import source, as stored in the user options under the
    /// data source name. One class serves every source type; ServerType tells which members apply.
    /// </summary>
    internal class TableImportSettings : ISqlTableImportSettings, IOleDbTableImportSettings, IOdbcTableImportSettings,
        IOracleTableImportSettings, ISnowflakeTableImportSettings, IDatabricksTableImportSettings, IOneLakeImportSettings,
        IPowerBIImportSettings, IDictionaryConditionalValueSerializable
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public M.Analyzer.ServerType ServerType { get; set; }

        public string Server { get; set; }
        public string Database { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// Written (encrypted) only when SavePassword is set.
        /// </summary>
        [JsonConverter(typeof(EncryptedStringSerializer))]
        public string Password { get; set; }
        public bool SavePassword { get; set; }

        [JsonConverter(typeof(StringEnumConverter))]
        public AuthMode Authentication { get; set; }
        public bool? Encrypt { get; set; }
        public Dictionary<string, string> Options { get; set; } = new(StringComparer.OrdinalIgnoreCase);

        // OLE DB / ODBC
        public string Provider { get; set; }
        public string Dsn { get; set; }
        public string ServerKey { get; set; }
        public string DatabaseKey { get; set; }
        public string UserIdKey { get; set; }
        public string PasswordKey { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public RowLimitClause RowLimitClause { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public IdentifierQuoting IdentifierQuoting { get; set; }

        // Oracle / Snowflake
        public string AdditionalOptions { get; set; }
        public string Warehouse { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public SnowflakeAuthenticator Authenticator { get; set; }
        public string PrivateKeyFile { get; set; }

        // Databricks
        public string Host { get; set; }
        public string HttpPath { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public DatabricksAuthMode Auth { get; set; }
        public string Schema { get; set; }
        public string EnableAutomaticProxyDiscovery { get; set; }
        public string QueryTags { get; set; }
        public string Implementation { get; set; }
        public string MetricViewBiCompatibilityMode { get; set; }

        /// <summary>
        /// A workspace outside Azure (AWS or Google Cloud) has a host that is not an
        /// azuredatabricks.net address.
        /// </summary>
        [JsonIgnore]
        public bool IsMulticloud => !string.IsNullOrEmpty(Host) && Host.IndexOf("azuredatabricks.net", StringComparison.OrdinalIgnoreCase) < 0;

        // OneLake
        public string ConnectionString { get; set; }
        public string CatalogName { get; set; }
        public Guid? WorkspaceId { get; set; }
        public Guid? ObjectId { get; set; }

        // Power BI dataflows: the workspace is the OneLake WorkspaceId; the token is held only in memory.
        [JsonIgnore]
        public string AccessToken { get; set; }
        string IPowerBIImportSettings.WorkspaceId
        {
            get => WorkspaceId?.ToString();
            set => WorkspaceId = Guid.TryParse(value, out var id) ? id : null;
        }
        public string UserPrincipalName { get; set; }

        /// <summary>
        /// The data source these settings are bound to; held only in memory.
        /// </summary>
        [JsonIgnore]
        public VirtualDataSource VirtualDataSource { get; set; }

        /// <summary>
        /// Set when a connection failed on its credentials, so the user is asked again; held only
        /// in memory.
        /// </summary>
        [JsonIgnore]
        public bool NeedsNewCredentials { get; set; }

        /// <summary>
        /// True when the user must be asked for credentials before connecting: after a failed
        /// sign-in, or when a password sign-in has no password.
        /// </summary>
        [JsonIgnore]
        public bool NeedsCredentials => NeedsNewCredentials
            || (ServerType is M.Analyzer.ServerType.Sql or M.Analyzer.ServerType.OleDb
                && Authentication is AuthMode.Sql or AuthMode.AadPassword or AuthMode.AadServicePrincipal
                && string.IsNullOrEmpty(Password));

        bool IDictionaryConditionalValueSerializable.Ignore => false;

        public bool ShouldSerializePassword() => SavePassword && !string.IsNullOrEmpty(Password);
        public bool ShouldSerializeOptions() => Options is { Count: > 0 };
        public bool ShouldSerializeEncrypt() => Encrypt is not null;

        /// <summary>
        /// A copy of these settings that points at another database; null or empty keeps the
        /// current one.
        /// </summary>
        public TableImportSettings WithDatabase(string database)
        {
            var copy = (TableImportSettings)MemberwiseClone();
            copy.Options = new(Options ?? new(), StringComparer.OrdinalIgnoreCase);
            if (!string.IsNullOrEmpty(database)) copy.Database = database;
            return copy;
        }
    }
}
