/*
 * Parses data source override JSON into one of two shapes. Provider overrides replace the
 * connection string, account, password, impersonation, provider, isolation and timeout. Structured
 * overrides replace connection details, context expression, credential and options. Both hold an
 * optional OriginalObject naming the data source being overridden, and each overridable property
 * pairs a value with a Changed flag that its setter raises, so consumers can apply only what the
 * JSON supplied. OverrideCollection.FromJson picks the shape using PropertyNames and then calls
 * the matching FromJson.
 */
using System.ComponentModel;
using Microsoft.AnalysisServices.Tabular;
using Newtonsoft.Json.Linq;

namespace WelriTia.Shared.AdvancedRefresh
{
    /// <summary>
    /// Has no members; it only lets provider and structured overrides share one list, so code
    /// reading DataSources must test the runtime type to reach any property.
    /// </summary>
    internal class DataSourceOverride
    {
    }

    /// <summary>
    /// A ProviderDataSourceOverride overrides only the specific properties of a DataSource
    /// that are relevant to go through the Tabular provider rather than the new Structured Data Source API's.
    /// </summary>
    [Localizable(false)]
    internal class ProviderDataSourceOverride : DataSourceOverride
    {
        /// <summary>
        /// Matched exactly and case-sensitively against the property names of each data source
        /// object; one match, say a lone "timeout", makes the whole object a provider override,
        /// while an object holding only originalObject or connectionDetails becomes structured.
        /// </summary>
        internal static string[] PropertyNames = { "account", "connectionString", "impersonationMode", "isolation", "password", "provider", "timeout" };
        public DataSourceObject OriginalObject { get; set; }

        /// <summary>
        /// Each backing field below has a Changed flag that only its setter raises; FromJson
        /// assigns through the setter only when the JSON holds a usable value, so a Timeout of 0 or
        /// the first ImpersonationMode member cannot be told from an explicit one without its flag.
        /// </summary>
        private string _account;
        public string Account { get => _account; set { _account = value; AccountChanged = true; } }
        public bool AccountChanged { get; set; }

        private string _connectionString;
        public string ConnectionString { get => _connectionString; set { _connectionString = value; ConnectionStringChanged = true; } }
        public bool ConnectionStringChanged { get; set; }

        private ImpersonationMode _impersonationMode;
        public ImpersonationMode ImpersonationMode { get => _impersonationMode; set { _impersonationMode = value; ImpersonationModeChanged = true; } }
        public bool ImpersonationModeChanged { get; set; }

        private DatasourceIsolation _isolation;
        public DatasourceIsolation Isolation { get => _isolation; set { _isolation = value; IsolationChanged = true; } }
        public bool IsolationChanged { get; set; }

        private string _password;
        public string Password { get => _password; set { _password = value; PasswordChanged = true; } }
        public bool PasswordChanged { get; set; }

        private string _provider;
        public string Provider { get => _provider; set { _provider = value; ProviderChanged = true; } }
        public bool ProviderChanged { get; set; }

        private int _timeout;
        public int Timeout { get => _timeout; set { _timeout = value; TimeoutChanged = true; } }
        public bool TimeoutChanged { get; set; }

        /// <summary>
        /// Each property is type-tested and value-checked on its own, so a missing, null or wrongly
        /// typed entry is skipped silently and leaves its flag false rather than failing the whole
        /// parse.
        /// </summary>
        internal static ProviderDataSourceOverride FromJson(JObject jDataSource)
        {
            var dataSourceOverride = new ProviderDataSourceOverride();
            // OriginalObject is created only when originalObject.dataSource is a string; database
            // is optional and stays null when absent.
            if (jDataSource["originalObject"] is JObject jOriginalObject &&
                jOriginalObject["dataSource"] is JValue jOriginalDataSource &&
                jOriginalDataSource.Value is string originalDataSource)
            {
                dataSourceOverride.OriginalObject = new DataSourceObject()
                {
                    Database = jOriginalObject["database"]?.Value<string>(),
                    DataSource = originalDataSource
                };
            }
            if (jDataSource["account"] is JValue jAccount &&
                jAccount.Value is string account)
            {
                dataSourceOverride.Account = account;
            }
            if (jDataSource["connectionString"] is JValue jConnectionString &&
                jConnectionString.Value is string connectionString)
            {
                dataSourceOverride.ConnectionString = connectionString;
            }
            // Enum.TryParse here is case-sensitive and also accepts numeric strings such as "2"
            // even when no member has that value; an unknown name is dropped instead of throwing.
            if (jDataSource["impersonationMode"] is JValue jImpersonationMode &&
                jImpersonationMode.Value is string impersonationMode &&
                System.Enum.TryParse<ImpersonationMode>(impersonationMode, out ImpersonationMode impersonationModeResult))
            {
                dataSourceOverride.ImpersonationMode = impersonationModeResult;
            }
            // Same parsing rules as impersonationMode.
            if (jDataSource["isolation"] is JValue jIsolation &&
                jIsolation.Value is string isolation &&
                System.Enum.TryParse<DatasourceIsolation>(isolation, out DatasourceIsolation isolationResult))
            {
                dataSourceOverride.Isolation = isolationResult;
            }
            if (jDataSource["password"] is JValue jPassword &&
                jPassword.Value is string password)
            {
                dataSourceOverride.Password = password;
            }
            if (jDataSource["provider"] is JValue jProvider &&
                jProvider.Value is string provider)
            {
                dataSourceOverride.Provider = provider;
            }
            // JSON integers read by Json.NET arrive as long, and int covers tokens built in code;
            // Convert.ToInt32 throws OverflowException for a long outside int range such as
            // 3000000000, and a fractional value like 30.5 is ignored.
            if (jDataSource["timeout"] is JValue jTimeout &&
                jTimeout.Value is long or int)
            {
                dataSourceOverride.Timeout = System.Convert.ToInt32(jTimeout.Value);
            }

            return dataSourceOverride;
        }
    }

    /// <summary>
    /// A StructuredDataSourceOverride overrides any structured data source specific properties of 
    /// a DataSource, that are not already configurable (e.g. ConnectionDetails).
    /// </summary>
    [Localizable(false)]
    internal class StructuredDataSourceOverride : DataSourceOverride
    {
        public DataSourceObject OriginalObject { get; set; }

        private ConnectionDetails _connectionDetails;
        public ConnectionDetails ConnectionDetails { get => _connectionDetails; set { _connectionDetails = value; ConnectionDetailsChanged = true; } }
        public bool ConnectionDetailsChanged { get; set; }

        private string _contextExpression;
        public string ContextExpression { get => _contextExpression; set { _contextExpression = value; ContextExpressionChanged = true; } }
        public bool ContextExpressionChanged { get; set; }

        private Credential _credential;
        public Credential Credential { get => _credential; set { _credential = value; CredentialChanged = true; } }
        public bool CredentialChanged { get; set; }

        private DataSourceOptions _options;
        public DataSourceOptions Options { get => _options; set { _options = value; OptionsChanged = true; } }
        public bool OptionsChanged { get; set; }

        /// <summary>
        /// Follows the same per-property rules as the provider parse; the three TOM-typed
        /// properties are rebuilt by feeding their JSON text to each type's ParseJson.
        /// </summary>
        internal static StructuredDataSourceOverride FromJson(JObject jDataSource)
        {
            var dataSourceOverride = new StructuredDataSourceOverride();
            if (jDataSource["originalObject"] is JObject jOriginalObject &&
                jOriginalObject["dataSource"] is JValue jOriginalDataSource &&
                jOriginalDataSource.Value is string originalDataSource)
            {
                dataSourceOverride.OriginalObject = new DataSourceObject()
                {
                    Database = jOriginalObject["database"]?.Value<string>(),
                    DataSource = originalDataSource
                };
            }
            // Accepts an embedded object or a plain value; ToString gives reformatted JSON for an
            // object but the unquoted contents for a string, so a string must itself hold JSON
            // text.
            if (jDataSource["connectionDetails"] is JObject or JValue)
            {
                var connectionDetailsValue = jDataSource["connectionDetails"].ToString();
                dataSourceOverride.ConnectionDetails = new ConnectionDetails();
                dataSourceOverride.ConnectionDetails.ParseJson(connectionDetailsValue);
            }
            if (jDataSource["contextExpression"] is JValue jContextExpression &&
               jContextExpression.Value is string contextExpression)
            {
                dataSourceOverride.ContextExpression = contextExpression;
            }
            // Credential goes through the same object-or-string conversion as connectionDetails.
            if (jDataSource["credential"] is JObject or JValue)
            {
                var credentialValue = jDataSource["credential"].ToString();
                dataSourceOverride.Credential = new Credential();
                dataSourceOverride.Credential.ParseJson(credentialValue);
            }
            if (jDataSource["options"] is JObject or JValue)
            {
                var optionsValue = jDataSource["options"].ToString();
                dataSourceOverride.Options = new DataSourceOptions();
                dataSourceOverride.Options.ParseJson(optionsValue);
            }

            return dataSourceOverride;
        }
    }
}
