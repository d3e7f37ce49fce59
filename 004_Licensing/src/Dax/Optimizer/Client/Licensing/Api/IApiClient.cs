/*
 * Defines the factory seam and the full licensing API surface that the operation groups call. The
 * factory takes the authentication factory, client settings and handler and returns one client,
 * which holds the impersonation key and connection state for every caller sharing it. ConnectAsync
 * must run before any operation, or the first request throws InvalidOperationException. Operations
 * returning data may yield null when the service answers 204.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Licensing.Api
{
    using Dax.Optimizer.Client.Core;
    using Dax.Optimizer.Client.Core.Authentication;

    /// <summary>
    /// ApiClientFactory implements this by constructing a new ApiClient on each call.
    /// </summary>
    internal interface IApiClientFactory
    {
        /// <summary>
        /// The handler is declared non-nullable here, although ApiClient itself also accepts null
        /// and then creates its own HttpClient handler.
        /// </summary>
        IApiClient CreateClient(IAuthenticationFactory authenticationFactory, IDaxOptimizerClientSettings clientSettings, HttpMessageHandler httpMessageHandler);
    }

    /// <summary>
    /// The licensing API: one method per path of the service; every call carries the connected
    /// user's authorization and the impersonation key when one is set.
    /// </summary>
    internal interface IApiClient
    {
        /// <summary>
        /// This is shared mutable state: setting it affects every later call on this client until
        /// it is set back to null.
        /// </summary>
        string ImpersonationKey { get; set; }

        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken);

        /// <summary>
        /// This challenges through the authentication factory with the settings ConnectAsync filled
        /// in.
        /// </summary>
        Task DisconnectAsync();

        /// <summary>
        /// Unlike Organization_DeleteAccountVirtualMembershipAsync, this takes no account id in the
        /// path and sends AccountId in the body.
        /// </summary>
        Task Account_DeleteVirtualMembershipAsync(DeleteVirtualMembershipRequest request, CancellationToken cancellationToken = default);

        Task<Account> Account_GetAccountAsync(CancellationToken cancellationToken = default);

        Task<Contract> Account_GetContractAsync(Guid contractId, CancellationToken cancellationToken = default);

        Task<ICollection<Contract>> Account_GetContractsAsync(CancellationToken cancellationToken = default);

        Task<AccountEnvironment> Account_GetAccountEnvironmentAsync(Guid environmentId, CancellationToken cancellationToken = default);

        Task<ICollection<AccountEnvironment>> Account_GetAccountEnvironmentsAsync(CancellationToken cancellationToken = default);

        Task<License> Account_GetLicenseAsync(Guid contractId, Guid licenseId, CancellationToken cancellationToken = default);

        Task<ICollection<License>> Account_GetLicensesAsync(Guid contractId, CancellationToken cancellationToken = default);

        Task<Account> Account_RegisterAccountAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// A null tenantType is dropped from the query rather than being sent empty.
        /// </summary>
        Task<AccountProfile> Discover_GetAccountAsync(string username, TenantType? tenantType, CancellationToken cancellationToken = default);

        Task<ICollection<AccountProfile>> Discover_GetOrganizationAccountsAsync(string search, int page, CancellationToken cancellationToken = default);

        Task<AccountEnvironment> Environment_CreateAccountAsync(CreateAccountRequest request, CancellationToken cancellationToken = default);

        Task<Contract> Environment_CreateContractAsync(CreateContractRequest request, CancellationToken cancellationToken = default);

        Task<License> Environment_CreateLicenseAsync(CreateLicenseRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// The result uses the licensing model Environment, not System.Environment.
        /// </summary>
        Task<ICollection<Environment>> Environment_GetEnvironmentsAsync(CancellationToken cancellationToken = default);

        Task<RedemptionCodeValidation> Environment_ValidateRedemptionCodeAsync(ValidateRedemptionCodeRequest request, CancellationToken cancellationToken = default);

        Task<VirtualMembership> Organization_CreateAccountVirtualMembershipAsync(Guid accountId, CreateAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// The owning account goes in the path and the member in the request body.
        /// </summary>
        Task Organization_DeleteAccountVirtualMembershipAsync(Guid accountId, DeleteAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default);

        Task Organization_DeleteAccountVirtualAsync(Guid accountId, CancellationToken cancellationToken = default);

        /// <summary>
        /// A null environmentId returns the list without an environment filter.
        /// </summary>
        Task<ICollection<Account>> Organization_GetAccountsAsync(Guid? environmentId, CancellationToken cancellationToken = default);

        Task<ICollection<VirtualMember>> Organization_GetAccountVirtualMembersAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default);

        Task<ICollection<VirtualMembership>> Organization_GetAccountVirtualMembershipsAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default);

        Task<ICollection<Contract>> Organization_GetContractsAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default);

        Task<ICollection<AccountEnvironment>> Organization_GetAccountEnvironmentsAsync(Guid accountId, CancellationToken cancellationToken = default);

        /// <summary>
        /// contractId is required in the path, while environmentId only narrows the list when
        /// given.
        /// </summary>
        Task<ICollection<License>> Organization_GetLicensesAsync(Guid accountId, Guid contractId, Guid? environmentId, CancellationToken cancellationToken = default);

        Task<Account> Organization_RegisterAccountVirtualAsync(RegisterAccountVirtualRequest request, CancellationToken cancellationToken = default);

        /// <summary>
        /// The target account goes in the path, and the body replaces its username through a PUT.
        /// </summary>
        Task<Account> Organization_UpdateAccountVirtualAsync(Guid accountId, UpdateAccountVirtualRequest request, CancellationToken cancellationToken = default);
    }
}
