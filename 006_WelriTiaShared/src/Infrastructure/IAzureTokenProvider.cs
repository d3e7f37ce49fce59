using System.Threading;
using System.Threading.Tasks;
using Azure.Core;

namespace WelriTia.Shared.Infrastructure;

/// <summary>
/// Hands out Microsoft Entra tokens (and the Fabric client) to the connectivity providers; a null
/// login hint lets the user choose the account.
/// </summary>
internal interface IAzureTokenProvider
{
    Task<AccessToken> GetSqlEndpointTokenAsync(string? loginHint = null, CancellationToken cancellationToken = default);
    Task<AccessToken> GetPowerBiTokenAsync(string? loginHint = null, CancellationToken cancellationToken = default);
    Task<AccessToken> GetDatabricksTokenAsync(string? loginHint = null, CancellationToken cancellationToken = default);
    Task<Fabric.ExtendedFabricClient> GetFabricClientAsync(string? loginHint = null, bool forceReauthenticate = false, CancellationToken cancellationToken = default);
}
