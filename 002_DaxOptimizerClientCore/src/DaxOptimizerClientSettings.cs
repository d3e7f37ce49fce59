/*
 * Immutable authentication choice and credentials for a client, created only through the three
 * factory methods, plus two mutable options that control how interactive sign-in is shown.
 */
namespace Dax.Optimizer.Client.Core;

using Dax.Optimizer.Client.Core.Authentication;
using System.Threading;

public sealed class DaxOptimizerClientSettings : IDaxOptimizerClientSettings
{
    private DaxOptimizerClientSettings(AuthenticationType authenticationType, string? clientId, string? clientSecret)
    {
        AuthenticationType = authenticationType;
        ClientId = clientId;
        ClientSecret = clientSecret;
        UseSystemBrowserForAuthentication = true;
        // Captures the creating thread's context, on which interactive MSAL sign-in later runs;
        // when created off a UI thread this is null despite the non-nullable type.
        SynchronizationContext = SynchronizationContext.Current!;
    }

    public AuthenticationType AuthenticationType { get; }

    public string? ClientId { get; }

    public string? ClientSecret { get; }

    public bool UseSystemBrowserForAuthentication { get; set; }

    public SynchronizationContext SynchronizationContext { get; set; }

    public static DaxOptimizerClientSettings CreateUserSettings()
        => new(
            authenticationType: AuthenticationType.UserOAuth,
            clientId: null,
            clientSecret: null);

    /// <summary>
    /// No client id is kept here; the MSAL confidential client takes its id from the environment.
    /// </summary>
    public static DaxOptimizerClientSettings CreateServicePrincipalSecretSettings(string clientSecret)
        => new(
            authenticationType: AuthenticationType.ServicePrincipalSecret,
            clientId: null,
            clientSecret: clientSecret);

    public static DaxOptimizerClientSettings CreatePersonalAccessTokenSettings(string clientId, string clientSecret)
        => new(
            authenticationType: AuthenticationType.PersonalAccessToken,
            clientId: clientId,
            clientSecret: clientSecret);
}
