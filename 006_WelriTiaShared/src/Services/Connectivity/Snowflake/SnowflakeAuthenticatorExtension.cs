using System;

namespace WelriTia.Shared.Services
{
    internal static class SnowflakeAuthenticatorExtension
    {
        /// <summary>
        /// The authenticator that a Snowflake "authenticator" connection option names:
        /// "externalbrowser", "oauth" and "snowflake_jwt" (key pair); any other value, such as
        /// "snowflake", is the default user and password sign-in.
        /// </summary>
        public static SnowflakeAuthenticator ToEnum(string authenticator) => authenticator?.Trim().ToLowerInvariant() switch
        {
            "externalbrowser" => SnowflakeAuthenticator.ExternalBrowser,
            "oauth" => SnowflakeAuthenticator.OAuth,
            "snowflake_jwt" => SnowflakeAuthenticator.KeyPair,
            _ => SnowflakeAuthenticator.DefaultSnowflake
        };
    }
}
