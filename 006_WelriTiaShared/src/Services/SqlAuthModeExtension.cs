/*
 * Converts between SqlClient connection-string builders and the program's SQL import settings and
 * authentication modes. A SqlAuthMode is read from a builder's Authentication and
 * integrated-security values, written back by setting or removing those keys, and given a display
 * name. UpdateTableImportSettings copies the server, database, encryption and the credentials that
 * fit the mode into the settings. It passes every other explicitly set key through GetOtherOptions
 * as an extra option.
 */
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    internal static class SqlAuthModeExtension
    {
        /// <summary>
        /// Any mode not listed here, including AadIntegrated, gets the integrated Azure Active
        /// Directory name.
        /// </summary>
        public static string GetName(this SqlAuthMode mode)
        {
            switch (mode)
            {
                case SqlAuthMode.Sql: return "SQL Server Authentication";
                case SqlAuthMode.WindowsIntegrated: return "Windows Authentication";
                case SqlAuthMode.AadInteractive: return "Azure Active Directory - Universal with MFA";
                case SqlAuthMode.AadPassword: return "Azure Active Directory - Password";
                case SqlAuthMode.AadServicePrincipal: return "Azure Active Directory - Service Principal";
                default: return "Azure Active Directory - Integrated";
            }
        }

        public static TableImportSettings GetTableImportSettings(this Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder)
        {
            // New settings get the Sql server type before the builder's values are copied in.
            var settings = new TableImportSettings() { ServerType = M.Analyzer.ServerType.Sql };
            builder.UpdateTableImportSettings(settings);
            return settings;
        }

        public static void UpdateTableImportSettings(this Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder, ISqlTableImportSettings settings)
        {
            settings.Server = builder.DataSource;
            settings.Database = builder.InitialCatalog;
            settings.Authentication = builder.GetSqlAuthMode();
            settings.Encrypt = builder.Encrypt;

            // Integrated modes clear the user and password and leave SavePassword unchanged.
            if (settings.Authentication.IsIntegratedMode())
            {
                settings.UserId = null;
                settings.Password = null;
            }
            else if (settings.Authentication.IsPasswordMode())
            {
                // Password modes copy both credentials and save the password only if Persist
                // Security Info is set.
                settings.UserId = builder.UserID;
                settings.Password = builder.Password;
                settings.SavePassword = builder.PersistSecurityInfo;
            }
            else
            {
                // Only AadInteractive reaches this branch: it keeps the user name but never a
                // password, and SavePassword is forced off.
                settings.UserId = builder.UserID;
                settings.Password = null;
                settings.SavePassword = false;
            }

            // Lookups in the copied options ignore key case.
            settings.Options = new System.Collections.Generic.Dictionary<string, string>(builder.GetOtherOptions(), System.StringComparer.OrdinalIgnoreCase);
        }

        public static void SetAuthMode(this Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder, SqlAuthMode mode)
        {
            // Each branch removes the key that belongs to the other scheme, so Integrated Security
            // and Authentication are never both left set.
            switch (mode)
            {
                case SqlAuthMode.Sql:

                    builder.Remove("Integrated Security");
                    builder.Remove("Authentication");
                    break;
                case SqlAuthMode.AadIntegrated:

                    builder.Remove("Integrated Security");
                    builder.Authentication = Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryIntegrated;
                    break;
                case SqlAuthMode.AadPassword:

                    builder.Remove("Integrated Security");
                    builder.Authentication = Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryPassword;
                    break;
                case SqlAuthMode.AadInteractive:

                    builder.Remove("Integrated Security");
                    builder.Authentication = Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryInteractive;
                    break;
                case SqlAuthMode.AadServicePrincipal:

                    builder.Remove("Integrated Security");
                    builder.Authentication = Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryServicePrincipal;
                    break;
                default:

                    // WindowsIntegrated and any mode without its own case land here.
                    builder.IntegratedSecurity = true;
                    builder.Remove("Authentication");
                    break;
            }
        }

        /// <summary>
        /// AadInteractive is neither an integrated nor a password mode, so
        /// UpdateTableImportSettings handles it in its last branch.
        /// </summary>
        public static bool IsIntegratedMode(this SqlAuthMode mode) => mode == SqlAuthMode.WindowsIntegrated || mode == SqlAuthMode.AadIntegrated;
        public static bool IsPasswordMode(this SqlAuthMode mode) => mode == SqlAuthMode.Sql || mode == SqlAuthMode.AadPassword || mode == SqlAuthMode.AadServicePrincipal;

        public static SqlAuthMode GetSqlAuthMode(this Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder)
        {
            switch (builder.Authentication)
            {
                case Microsoft.Data.SqlClient.SqlAuthenticationMethod.SqlPassword:

                    return SqlAuthMode.Sql;
                case Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryIntegrated:

                    return SqlAuthMode.AadIntegrated;
                case Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryInteractive:

                    return SqlAuthMode.AadInteractive;
                case Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryPassword:

                    return SqlAuthMode.AadPassword;
                case Microsoft.Data.SqlClient.SqlAuthenticationMethod.ActiveDirectoryServicePrincipal:

                    return SqlAuthMode.AadServicePrincipal;
                default:

                    // With NotSpecified or any other method, the result depends on
                    // UsesIntegratedSecurity: WindowsIntegrated when it reports true, otherwise
                    // Sql.
                    return builder.UsesIntegratedSecurity() ? SqlAuthMode.WindowsIntegrated : SqlAuthMode.Sql;
            }
        }
        public static System.Collections.Generic.IDictionary<string, string> GetOtherOptions(this Microsoft.Data.SqlClient.SqlConnectionStringBuilder builder)
        {
            var result = new System.Collections.Generic.Dictionary<string, string>();
            foreach (var key in builder.Keys)
            {
                // ShouldSerialize is true only for keys set in the connection string, and the
                // eight listed keys are skipped because dedicated settings carry them. For
                // example, Data Source=srv;Initial Catalog=db;Connect Timeout=30 yields a single
                // entry keyed Connect Timeout.
                if (builder.ShouldSerialize((string)key) && !((string)key).IsOneOf("Authentication", "Encrypt", "Data Source", "Integrated Security", "Password", "User ID", "Persist Security Info", "Initial Catalog"))
                    result.Add((string)key, builder.Get((string)key));
            }
            return result;
        }

        public static SqlAuthMode GetAuthMode(this System.Data.Common.DbConnectionStringBuilder builder)
        {
            // Works on any DbConnectionStringBuilder by reading the raw Authentication string
            // instead of the typed SqlClient property.
            var authModeValue = builder.Get("Authentication");
            if (!string.IsNullOrEmpty(authModeValue))
            {
                // Values are compared with StringHelper.EqualsI; an unmatched value falls through
                // to the integrated-security check, just like an empty one.
                if (StringHelper.EqualsI(authModeValue, "ActiveDirectoryPassword")) return SqlAuthMode.AadPassword;
                if (StringHelper.EqualsI(authModeValue, "ActiveDirectoryIntegrated")) return SqlAuthMode.AadIntegrated;
                if (StringHelper.EqualsI(authModeValue, "ActiveDirectoryInteractive")) return SqlAuthMode.AadInteractive;
                if (StringHelper.EqualsI(authModeValue, "ActiveDirectoryServicePrincipal")) return SqlAuthMode.AadServicePrincipal;
                if (StringHelper.EqualsI(authModeValue, "SqlPassword")) return SqlAuthMode.Sql;
            }

            return builder.UsesIntegratedSecurity() ? SqlAuthMode.WindowsIntegrated : SqlAuthMode.Sql;
        }
    }
}
