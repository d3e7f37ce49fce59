using System.Threading;
using System.Threading.Tasks;
using Azure.Core;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure;

/// <summary>
/// Default <see cref="IAzureTokenProvider"/> implementation that triggers Azure AD interactive
/// browser sign-in via WAM (Windows) on demand. Caches the credential so subsequent calls
/// for the same scopes are silent.
/// </summary>
internal sealed class InteractiveAzureTokenProvider(IPreferencesProvider preferences) : IAzureTokenProvider
{
    /// <summary>
    /// Passed into the Power BI and Fabric calls so their endpoints follow the current preferences.
    /// </summary>
    private readonly IPreferencesProvider _preferences = preferences;

    /// <summary>
    /// Every member delegates to the static helper, so all provider instances share one
    /// process-wide set of cached credentials.
    /// </summary>
    public Task<AccessToken> GetSqlEndpointTokenAsync(string? loginHint, CancellationToken cancellationToken)
        => AzureIdentityClientHelper.GetSqlEndpointTokenAsync(loginHint, cancellationToken);

    public Task<AccessToken> GetPowerBiTokenAsync(string? loginHint, CancellationToken cancellationToken)
        => AzureIdentityClientHelper.GetPowerBiTokenAsync(_preferences, loginHint, cancellationToken);

    public Task<AccessToken> GetDatabricksTokenAsync(string? loginHint, CancellationToken cancellationToken)
        => AzureIdentityClientHelper.GetDatabricksTokenAsync(loginHint, cancellationToken);

    public Task<Fabric.ExtendedFabricClient> GetFabricClientAsync(string? loginHint, bool forceReauthenticate, CancellationToken cancellationToken)
        => AzureIdentityClientHelper.GetClientAsync(_preferences, loginHint, forceReauthenticate, cancellationToken);
}
