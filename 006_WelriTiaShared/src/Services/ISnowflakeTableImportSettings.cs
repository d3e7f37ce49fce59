
/*
 * Holds read-write Snowflake connection settings for table import; AdditionalOptions carries extra
 * connection-string parameters beyond the typed fields.
 */
namespace WelriTia.Shared.Services
{
    internal interface ISnowflakeTableImportSettings
    {
        string Server { get; set; }
        string Password { get; set; }
        string UserId { get; set; }
        string Warehouse { get; set; }
        string Database { get; set; }
        SnowflakeAuthenticator Authenticator { get; set; }

        /// <summary>
        /// Additional Snowflake connection string parameters
        /// </summary>
        string AdditionalOptions { get; set; }
        string PrivateKeyFile { get; set; }
    }
}
