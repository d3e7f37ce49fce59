/*
 * Maps each licensing operation to one HTTP method and one path under /v1, delegating to the typed
 * or untyped SendJsonAsync. Identifiers go into the path through Path, which escapes them, and
 * optional filters go into the query through Query, which drops null ones. Operations returning a
 * bare Task discard any response body and report failure only by exception. The Account_ paths
 * carry no account id, while the Organization_ paths take one in the path.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Licensing.Api
{
    /// <summary>
    /// The licensing API's operations.
    /// </summary>
    internal sealed partial class ApiClient
    {
        /// <summary>
        /// This is a DELETE that carries a JSON body, with AccountId serialized as "accountId".
        /// </summary>
        public Task Account_DeleteVirtualMembershipAsync(DeleteVirtualMembershipRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, "/v1/account/membership", request, cancellationToken);

        /// <summary>
        /// There is no body, so no content is sent. A 204 reply would yield null rather than an
        /// Account.
        /// </summary>
        public Task<Account> Account_GetAccountAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<Account>(HttpMethod.Get, "/v1/account", null, cancellationToken);

        /// <summary>
        /// The Guid is escaped into {0}, giving "/v1/account/contract/" followed by its hyphenated
        /// text.
        /// </summary>
        public Task<Contract> Account_GetContractAsync(Guid contractId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Contract>(HttpMethod.Get, Path("/v1/account/contract/{0}", contractId), null, cancellationToken);

        public Task<ICollection<Contract>> Account_GetContractsAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<Contract>>(HttpMethod.Get, "/v1/account/contract", null, cancellationToken);

        public Task<AccountEnvironment> Account_GetAccountEnvironmentAsync(Guid environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<AccountEnvironment>(HttpMethod.Get, Path("/v1/account/environment/{0}", environmentId), null, cancellationToken);

        public Task<ICollection<AccountEnvironment>> Account_GetAccountEnvironmentsAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<AccountEnvironment>>(HttpMethod.Get, "/v1/account/environment", null, cancellationToken);

        /// <summary>
        /// Segment order matters: {0} takes contractId and {1} takes licenseId.
        /// </summary>
        public Task<License> Account_GetLicenseAsync(Guid contractId, Guid licenseId, CancellationToken cancellationToken = default)
            => SendJsonAsync<License>(HttpMethod.Get, Path("/v1/account/contract/{0}/license/{1}", contractId, licenseId), null, cancellationToken);

        public Task<ICollection<License>> Account_GetLicensesAsync(Guid contractId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<License>>(HttpMethod.Get, Path("/v1/account/contract/{0}/license", contractId), null, cancellationToken);

        /// <summary>
        /// This is a POST with no body, so only the Accept header and authorization go out.
        /// </summary>
        public Task<Account> Account_RegisterAccountAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<Account>(HttpMethod.Post, "/v1/account/register", null, cancellationToken);

        /// <summary>
        /// Both parameters are optional in practice. Discover_GetAccountAsync("x y",
        /// TenantType.Personal) builds
        /// "/v1/discover/account?username=x%20y&amp;tenantType=Personal", and a null tenantType
        /// leaves that parameter out.
        /// </summary>
        public Task<AccountProfile> Discover_GetAccountAsync(string username, TenantType? tenantType, CancellationToken cancellationToken = default)
            => SendJsonAsync<AccountProfile>(HttpMethod.Get, Query("/v1/discover/account", ("username", username), ("tenantType", tenantType)), null, cancellationToken);

        /// <summary>
        /// The boxed int is never null, so page is always sent; page 0 gives "page=0". A null
        /// search is dropped.
        /// </summary>
        public Task<ICollection<AccountProfile>> Discover_GetOrganizationAccountsAsync(string search, int page, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<AccountProfile>>(HttpMethod.Get, Query("/v1/discover/organization", ("search", search), ("page", page)), null, cancellationToken);

        /// <summary>
        /// The request object becomes the JSON body. Its null string properties are omitted by the
        /// shared settings.
        /// </summary>
        public Task<AccountEnvironment> Environment_CreateAccountAsync(CreateAccountRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<AccountEnvironment>(HttpMethod.Post, "/v1/environment/account", request, cancellationToken);

        public Task<Contract> Environment_CreateContractAsync(CreateContractRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<Contract>(HttpMethod.Post, "/v1/environment/contract", request, cancellationToken);

        public Task<License> Environment_CreateLicenseAsync(CreateLicenseRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<License>(HttpMethod.Post, "/v1/environment/license", request, cancellationToken);

        /// <summary>
        /// Environment here resolves to the licensing model class in this namespace, not
        /// System.Environment.
        /// </summary>
        public Task<ICollection<Environment>> Environment_GetEnvironmentsAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<Environment>>(HttpMethod.Get, "/v1/environment", null, cancellationToken);

        /// <summary>
        /// The redemption code travels in the JSON body of a POST, not in the query.
        /// </summary>
        public Task<RedemptionCodeValidation> Environment_ValidateRedemptionCodeAsync(ValidateRedemptionCodeRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<RedemptionCodeValidation>(HttpMethod.Post, "/v1/environment/redemption", request, cancellationToken);

        /// <summary>
        /// Creating and deleting a membership share this path. POST creates and returns the
        /// membership, while the DELETE below returns nothing. The owning account goes in the path
        /// and the member in the body.
        /// </summary>
        public Task<VirtualMembership> Organization_CreateAccountVirtualMembershipAsync(Guid accountId, CreateAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<VirtualMembership>(HttpMethod.Post, Path("/v1/organization/account/{0}/membership", accountId), request, cancellationToken);

        public Task Organization_DeleteAccountVirtualMembershipAsync(Guid accountId, DeleteAccountVirtualMembershipRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/organization/account/{0}/membership", accountId), request, cancellationToken);

        /// <summary>
        /// This DELETE sends no body, only the account id in the path.
        /// </summary>
        public Task Organization_DeleteAccountVirtualAsync(Guid accountId, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/organization/account/{0}", accountId), null, cancellationToken);

        /// <summary>
        /// With environmentId null, no query is added. Otherwise the path becomes
        /// "/v1/organization/account?environmentId=" followed by the Guid.
        /// </summary>
        public Task<ICollection<Account>> Organization_GetAccountsAsync(Guid? environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<Account>>(HttpMethod.Get, Query("/v1/organization/account", ("environmentId", environmentId)), null, cancellationToken);

        /// <summary>
        /// Path escapes accountId into the path first, and Query then appends the optional
        /// environment filter.
        /// </summary>
        public Task<ICollection<VirtualMember>> Organization_GetAccountVirtualMembersAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<VirtualMember>>(HttpMethod.Get, Query(Path("/v1/organization/account/{0}/member", accountId), ("environmentId", environmentId)), null, cancellationToken);

        public Task<ICollection<VirtualMembership>> Organization_GetAccountVirtualMembershipsAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<VirtualMembership>>(HttpMethod.Get, Query(Path("/v1/organization/account/{0}/membership", accountId), ("environmentId", environmentId)), null, cancellationToken);

        public Task<ICollection<Contract>> Organization_GetContractsAsync(Guid accountId, Guid? environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<Contract>>(HttpMethod.Get, Query(Path("/v1/organization/account/{0}/contract", accountId), ("environmentId", environmentId)), null, cancellationToken);

        public Task<ICollection<AccountEnvironment>> Organization_GetAccountEnvironmentsAsync(Guid accountId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<AccountEnvironment>>(HttpMethod.Get, Path("/v1/organization/account/{0}/environment", accountId), null, cancellationToken);

        /// <summary>
        /// Two path segments in order (account, then contract) are followed by the optional
        /// environment filter.
        /// </summary>
        public Task<ICollection<License>> Organization_GetLicensesAsync(Guid accountId, Guid contractId, Guid? environmentId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<License>>(HttpMethod.Get, Query(Path("/v1/organization/account/{0}/contract/{1}/license", accountId, contractId), ("environmentId", environmentId)), null, cancellationToken);

        public Task<Account> Organization_RegisterAccountVirtualAsync(RegisterAccountVirtualRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<Account>(HttpMethod.Post, "/v1/organization/account", request, cancellationToken);

        /// <summary>
        /// PUT sends the whole UpdateAccountVirtualRequest as the body, with the target account in
        /// the path.
        /// </summary>
        public Task<Account> Organization_UpdateAccountVirtualAsync(Guid accountId, UpdateAccountVirtualRequest request, CancellationToken cancellationToken = default)
            => SendJsonAsync<Account>(HttpMethod.Put, Path("/v1/organization/account/{0}", accountId), request, cancellationToken);
    }
}
