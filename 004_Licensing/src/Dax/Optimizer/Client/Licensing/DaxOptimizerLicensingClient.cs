/*
 * Exposes the licensing API as four groups of operations that all share one API client, built once
 * in the constructor from the settings, an authentication factory and an optional HTTP handler.
 * Connect, disconnect and impersonation calls all change that one shared client. Whatever those
 * calls set is therefore seen by every group, Account, Discover, Environment and Organization,
 * until it is changed again.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Core.Authentication;
using Dax.Optimizer.Client.Licensing.Api;
using Dax.Optimizer.Client.Licensing.Operations;

namespace Dax.Optimizer.Client.Licensing;

public class DaxOptimizerLicensingClient : IDaxOptimizerLicensingClient
{
    private readonly IApiClient _apiClient;

    /// <summary>
    /// Public entry point that supplies the default authentication and API client factories. A null
    /// handler is passed on to the factory unchanged.
    /// </summary>
    public DaxOptimizerLicensingClient(
        IDaxOptimizerClientSettings clientSettings,
        HttpMessageHandler? httpMessageHandler = null)
        : this(
            clientSettings,
            new AuthenticationFactory(),
            new ApiClientFactory(),
            httpMessageHandler)
    {
    }

    /// <summary>
    /// Lets the factories be replaced. _apiClient is assigned first because each group's
    /// constructor captures it.
    /// </summary>
    internal DaxOptimizerLicensingClient(
        IDaxOptimizerClientSettings clientSettings,
        IAuthenticationFactory authenticationFactory,
        IApiClientFactory apiClientFactory,
        HttpMessageHandler? httpMessageHandler)
    {
        _apiClient = apiClientFactory.CreateClient(authenticationFactory, clientSettings, httpMessageHandler);
        Account = new AccountOperations(_apiClient);
        Discover = new DiscoverOperations(_apiClient);
        Environment = new EnvironmentOperations(_apiClient);
        Organization = new OrganizationOperations(_apiClient);
    }

    public IAccountOperations Account { get; }

    public IDiscoverOperations Discover { get; }

    public IEnvironmentOperations Environment { get; }

    public IOrganizationOperations Organization { get; }

    public async Task ConnectAsync(CancellationToken cancellationToken = default)
    {
        // Targets DaxOptimizerEnvironment.Default. ConfigureAwait(false) keeps the continuation
        // off the caller's synchronization context.
        await ConnectAsync(DaxOptimizerEnvironment.Default, cancellationToken).ConfigureAwait(false);
    }

    public async Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken = default)
    {
        await _apiClient.ConnectAsync(environment, cancellationToken).ConfigureAwait(false);
    }

    public async Task DisconnectAsync()
    {
        await _apiClient.DisconnectAsync().ConfigureAwait(false);
    }

    public void Impersonate(string impersonationKey)
    {
        // Null throws ArgumentNullException, but an empty string passes and is stored as given.
        ArgumentNullException.ThrowIfNull(impersonationKey);

        _apiClient.ImpersonationKey = impersonationKey;
    }

    public void UndoImpersonate()
    {
        // Setting null clears the key on the client that every group shares.
        _apiClient.ImpersonationKey = null;
    }
}
