/*
 * Enumerates Snowflake authentication modes; DefaultSnowflake, being zero, is the default.
 */
namespace WelriTia.Shared.Services;

internal enum SnowflakeAuthenticator
{
    DefaultSnowflake,
    ExternalBrowser,
    OAuth,
    KeyPair,
}
