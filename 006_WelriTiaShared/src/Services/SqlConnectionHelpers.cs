using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Linq;
using M.Analyzer;
using Microsoft.Data.SqlClient;
using WelriTia.Shared.Infrastructure;
using WelriTia.Shared.Localization;
using WelriTia.Utils;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Extension helpers for SQL authentication modes and table import settings.
    /// </summary>
    internal static class AuthModeExtension
    {
        /// <summary>
        /// Supported SQL authentication modes.
        /// </summary>
        public static readonly IReadOnlyList<AuthMode> SqlModes = new[]
        {
            AuthMode.Sql,
            AuthMode.WindowsIntegrated,
            AuthMode.AadInteractive,
            AuthMode.AadPassword,
            AuthMode.AadIntegrated,
            AuthMode.AadServicePrincipal
        };

        /// <summary>
        /// Gets the display name for a Databricks authentication mode.
        /// </summary>
        public static string GetName(this DatabricksAuthMode mode) => mode switch
        {
            DatabricksAuthMode.AccessToken => "Access Token",
            DatabricksAuthMode.Basic => "Username / Password",
            DatabricksAuthMode.OAuth => "OAuth (OIDC)",
            DatabricksAuthMode.ServicePrincipal => "OAuth (M2M)",
            _ => "Azure AD"
        };

        /// <summary>
        /// Gets the display name for a SQL authentication mode.
        /// </summary>
        public static string GetName(this AuthMode mode) => mode switch
        {
            AuthMode.Sql => Strings.SqlAuthModeSql,
            AuthMode.WindowsIntegrated => Strings.SqlAuthModeWindowsIntegrated,
            AuthMode.AadInteractive => Strings.SqlAuthModeAadInteractive,
            AuthMode.AadPassword => Strings.SqlAuthModeAadPassword,
            AuthMode.AadServicePrincipal => Strings.SqlAuthModeAadServicePrincipal,
            AuthMode.AadIntegrated => Strings.SqlAuthModeAadIntegrated,
            AuthMode.AccessToken => "Access Token",
            _ => throw new ArgumentException($"Unknown argument {mode}")
        };

        /// <summary>
        /// Creates new table import settings from the specified SQL connection string builder properties.
        /// </summary>
        public static TableImportSettings GetTableImportSettings(this SqlConnectionStringBuilder builder)
        {
            // ServerType is set here because UpdateTableImportSettings never assigns it.
            var tableImportSettings = new TableImportSettings { ServerType = ServerType.Sql };
            builder.UpdateTableImportSettings(tableImportSettings);
            return tableImportSettings;
        }

        /// <summary>
        /// Updates table import settings from the specified SQL connection string builder properties.
        /// </summary>
        /// <param name="builder">The SQL connection string builder from which to copy properties.</param>
        /// <param name="settings">The table import settings to update.</param>
        public static void UpdateTableImportSettings(this SqlConnectionStringBuilder builder, ISqlTableImportSettings settings)
        {
            settings.Server = builder.DataSource;
            settings.Database = builder.InitialCatalog;
            settings.Authentication = builder.GetSqlAuthMode();
            // Encrypt is carried by its own setting and is therefore left out of Options by
            // GetOtherOptions.
            settings.Encrypt = builder.Encrypt;

            // Integrated modes send no credentials, so both are cleared; SavePassword keeps its
            // previous value.
            if (settings.Authentication.IsIntegratedMode())
            {
                settings.UserId = null;
                settings.Password = null;
            }
            else if (settings.Authentication.IsPasswordMode())
            {
                // Username and password auth mode
                settings.UserId = builder.UserID;
                settings.Password = builder.Password;
                // The builder's PersistSecurityInfo flag decides whether the password is kept.
                settings.SavePassword = builder.PersistSecurityInfo;
            }
            else
            {
                // Active directory mode
                settings.UserId = builder.UserID;
                // From GetSqlAuthMode only AadInteractive reaches this branch. The user ID is kept
                // and a password is never stored.
                settings.Password = null;
                settings.SavePassword = false;
            }

            // Options is replaced rather than merged. The case-insensitive keys let a later
            // "TrustServerCertificate" write overwrite any existing spelling.
            settings.Options = new Dictionary<string, string>(builder.GetOtherOptions(), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Sets the SQL authentication mode on a connection string builder.
        /// </summary>
        public static void SetAuthMode(this SqlConnectionStringBuilder builder, AuthMode mode)
        {
            // Each branch clears the other sign-in keyword, so the builder ends up carrying only
            // one sign-in method.
            switch (mode)
            {
                case AuthMode.Sql:
                    // Authentication is removed rather than set to SqlPassword; GetSqlAuthMode
                    // still maps the result to AuthMode.Sql.
                    builder.Remove("Integrated Security");
                    builder.Remove("Authentication");
                    break;
                case AuthMode.AadIntegrated:
                    builder.Remove("Integrated Security");
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryIntegrated;
                    break;
                case AuthMode.AadPassword:
                    builder.Remove("Integrated Security");
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryPassword;
                    break;
                case AuthMode.AadInteractive:
                    builder.Remove("Integrated Security");
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryInteractive;
                    break;
                case AuthMode.AadServicePrincipal:
                    builder.Remove("Integrated Security");
                    builder.Authentication = SqlAuthenticationMethod.ActiveDirectoryServicePrincipal;
                    break;
                // WindowsIntegrated and every unlisted mode, AccessToken included, end up as
                // integrated security.
                default:
                    builder.IntegratedSecurity = true;
                    builder.Remove("Authentication");
                    break;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the authentication mode uses integrated security.
        /// </summary>
        public static bool IsIntegratedMode(this AuthMode mode) => mode is AuthMode.WindowsIntegrated or AuthMode.AadIntegrated;

        /// <summary>
        /// Gets a value indicating whether the authentication mode uses password credentials.
        /// </summary>
        public static bool IsPasswordMode(this AuthMode mode) => mode is AuthMode.Sql or AuthMode.AadPassword or AuthMode.AadServicePrincipal;

        /// <summary>
        /// Gets the SQL authentication mode represented by a connection string builder.
        /// </summary>
        public static AuthMode GetSqlAuthMode(this SqlConnectionStringBuilder builder)
        {
            // SqlPassword and an unset Authentication both yield Sql unless integrated security is
            // on. This method never returns AccessToken.
            return builder.Authentication switch
            {
                SqlAuthenticationMethod.SqlPassword => AuthMode.Sql,
                SqlAuthenticationMethod.ActiveDirectoryIntegrated => AuthMode.AadIntegrated,
                SqlAuthenticationMethod.ActiveDirectoryInteractive => AuthMode.AadInteractive,
                SqlAuthenticationMethod.ActiveDirectoryPassword => AuthMode.AadPassword,
                SqlAuthenticationMethod.ActiveDirectoryServicePrincipal => AuthMode.AadServicePrincipal,
                _ => builder.UsesIntegratedSecurity() ? AuthMode.WindowsIntegrated : AuthMode.Sql,                
            };
        }

        /// <summary>
        /// Gets connection string options that are not represented by typed connection string builder properties.
        /// </summary>
        public static IDictionary<string, string> GetOtherOptions(this SqlConnectionStringBuilder builder)
        {
            var result = new Dictionary<string, string>();

            // ShouldSerialize limits the result to keys that were explicitly set.
            foreach (string key in builder.Keys)
            {
                // The excluded keys are the ones already held by typed settings fields, so they
                // are not stored twice.
                if (builder.ShouldSerialize(key!) && !key!.IsOneOf(new[] { "Authentication", "Encrypt", "Data Source", "Integrated Security", "Password", "User ID", "Persist Security Info", "Initial Catalog" }))
                    result.Add(key!, builder.Get(key!));
            }

            return result;
        }

        /// <summary>
        /// Gets the authentication mode represented by a legacy connection string builder.
        /// </summary>
        public static AuthMode GetAuthMode(this DbConnectionStringBuilder builder)
        {
            // Matching is case-insensitive, and an unrecognised value falls through to the
            // integrated-security check.
            var authString = builder.Get("Authentication");
            if (!string.IsNullOrEmpty(authString))
            {
                if (StringHelper.EqualsI(authString, "ActiveDirectoryPassword")) return AuthMode.AadPassword;
                if (StringHelper.EqualsI(authString, "ActiveDirectoryIntegrated")) return AuthMode.AadIntegrated;
                if (StringHelper.EqualsI(authString, "ActiveDirectoryInteractive")) return AuthMode.AadInteractive;
                if (StringHelper.EqualsI(authString, "ActiveDirectoryServicePrincipal")) return AuthMode.AadServicePrincipal;
                if (StringHelper.EqualsI(authString, "SqlPassword")) return AuthMode.Sql;
            }
            
            return builder.UsesIntegratedSecurity() ? AuthMode.WindowsIntegrated : AuthMode.Sql;
        }
    }

    /// <summary>
    /// Helper methods for classifying SQL connection exceptions.
    /// </summary>
    internal static class SqlConnectionHelper
    {
        /// <summary>
        /// These are compared against the NativeErrorCode of the Win32Exception wrapped by
        /// SqlException.
        /// </summary>
        private const int UntrustedCertificateChainErrorCode = -2146893019;
        private const int TargetPrincipalNameIncorrectErrorCode = -2146893022;

        /// <summary>
        /// Gets a value indicating whether the exception represents a cancelled authentication prompt.
        /// </summary>
        public static bool IsAuthenticationCancelled(Exception ex)
        {
            return AzureIdentityClientHelper.IsAuthenticationCanceled(ex);
        }

        /// <summary>
        /// Gets a value indicating whether the exception represents an untrusted SQL certificate chain.
        /// </summary>
        public static bool IsCertificateChainNotTrusted(Exception ex)
        {
            // A wrong target principal name is treated like an untrusted chain, so both cases lead
            // to the same trust prompt.
            return ex is SqlException e
                && e.InnerException is Win32Exception w
                && (w.NativeErrorCode == UntrustedCertificateChainErrorCode || w.NativeErrorCode == TargetPrincipalNameIncorrectErrorCode);
        }

        /// <summary>
        /// Prompts the user to trust an untrusted SQL server certificate chain.
        /// </summary>
        /// <returns><see langword="true"/> when the user chooses to trust the server certificate; otherwise, <see langword="false"/>.</returns>
        public static bool PromptTrustCertificateChain(ISimpleMessageDialogService messageDialogs)
        {
            // Only an explicit OK counts as trust; closing or cancelling the dialog returns false.
            return messageDialogs.ShowPrompt("SQL Server certificate not trusted",
                "Connection succeeded but the remote server uses a certificate which is not trusted by the local machine.\n\n"+
                "Do you want to trust the server certificate and connect anyway?", PromptOptions.OKCancel, PromptIcon.Exclamation) == PromptResult.OK;
        }

        /// <summary>
        /// Handles an untrusted SQL certificate chain exception by prompting the user and updating table import settings.
        /// </summary>
        /// <returns><see langword="true"/> when the error was handled by trusting the server certificate.</returns>
        public static bool HandleCertificateChainNotTrusted(ISimpleMessageDialogService messageDialogs, TableImportSettings settings, Exception ex)
        {
            // Any other error returns false and is left for the caller to handle.
            if (IsCertificateChainNotTrusted(ex))
            {
                if (!PromptTrustCertificateChain(messageDialogs))
                {
                    // Declining throws instead of returning false, because false already means
                    // "not a certificate error". The flag asks for new credentials on the next
                    // attempt.
                    settings.NeedsNewCredentials = true;
                    throw new OperationCanceledException();
                }

                // Options must be non-null here. Any existing value for this key is overwritten.
                settings.Options["TrustServerCertificate"] = "true";
                return true;
            }

            return false;
        }
    }
}
