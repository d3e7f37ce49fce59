/*
 * Exposes the Dax Optimizer service as one object. The constructor builds a single API client from
 * the settings, factories and optional HTTP handler, then hands that same client to nine
 * operations groups, one per service area. Connection, disconnection and impersonation are
 * forwarded to that shared client, so state set there, such as the impersonation key, is visible
 * to every group. The public constructor supplies the default factory types, while the internal
 * one accepts any factory implementations.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Core.Authentication;
using Dax.Optimizer.Client.Runtime.Api;
using Dax.Optimizer.Client.Runtime.Operations;

namespace Dax.Optimizer.Client.Runtime
{
    /// <summary>
    /// Dax Optimizer runtime client library.
    /// </summary>
    public sealed class DaxOptimizerRuntimeClient :
        IDaxOptimizerRuntimeClient
    {
        /// <summary>
        /// The one client shared by every operations group; the class keeps no other state of its
        /// own.
        /// </summary>
        private readonly IApiClient _apiClient;

        /// <summary>
        /// Initializes the runtime client.
        /// </summary>
        /// <param name="settings">Dax.Optimizer client settings.</param>
        /// <param name="httpMessageHandler">Optional HTTP message handler used for setting up a proxy.</param>
        public DaxOptimizerRuntimeClient(IDaxOptimizerClientSettings settings, HttpMessageHandler? httpMessageHandler = null)
            : this(settings, new AuthenticationFactory(), new ApiClientFactory(), httpMessageHandler)
        {
        }

        /// <summary>
        /// Takes the factories as parameters so other implementations can be supplied; the public
        /// constructor forwards here with the default factories.
        /// </summary>
        internal DaxOptimizerRuntimeClient(
            IDaxOptimizerClientSettings clientSettings,
            IAuthenticationFactory authenticationFactory,
            IApiClientFactory apiClientFactory,
            HttpMessageHandler? httpMessageHandler)
        {
            // The client must exist before the groups are built, because each group receives this
            // very instance in its constructor.
            _apiClient = apiClientFactory.CreateClient(authenticationFactory, clientSettings, httpMessageHandler);
            Account = new AccountOperations(_apiClient);
            Contract = new ContractOperations(_apiClient);
            Job = new JobOperations(_apiClient);
            License = new LicenseOperations(_apiClient);
            Model = new ModelOperations(_apiClient);
            Recommendation = new RecommendationOperations(_apiClient);
            Sample = new SampleOperations(_apiClient);
            Vpax = new VpaxOperations(_apiClient);
            Workspace = new WorkspaceOperations(_apiClient);
        }

        /// <inheritdoc />
        public IAccountOperations Account { get; }

        /// <inheritdoc />
        public IContractOperations Contract { get; }

        /// <inheritdoc />
        public IJobOperations Job { get; }

        /// <inheritdoc />
        public ILicenseOperations License { get; }

        /// <inheritdoc />
        public IModelOperations Model { get; }

        /// <inheritdoc />
        public IRecommendationOperations Recommendation { get; }

        /// <inheritdoc />
        public ISampleOperations Sample { get; }

        /// <inheritdoc />
        public IVpaxOperations Vpax { get; }

        /// <inheritdoc />
        public IWorkspaceOperations Workspace { get; }

        /// <inheritdoc />
        public async Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken = default)
        {
            // Delegates to the shared client; ConfigureAwait(false) avoids resuming on the
            // caller's synchronization context.
            await _apiClient.ConnectAsync(environment, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DisconnectAsync()
        {
            await _apiClient.DisconnectAsync()
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public void Impersonate(string impersonationKey)
        {
            // A null key throws here; UndoImpersonate is the only path in this class that sets the
            // key back to null. An empty string is not rejected.
            ArgumentNullException.ThrowIfNull(impersonationKey);

            // Stored on the shared client, so every operations group sees it from now on.
            _apiClient.ImpersonationKey = impersonationKey;
        }

        /// <inheritdoc />
        public void UndoImpersonate()
        {
            _apiClient.ImpersonationKey = null;
        }
    }
}
