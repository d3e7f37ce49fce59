/*
 * Holds the plain property classes and enums that the licensing operations send as JSON bodies or
 * read back from responses. The classes have no logic of their own. The Request classes are
 * serialized by ApiClient with null properties left out, and the rest are filled in when response
 * JSON is deserialized.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Licensing.Api
{
    // The licensing API's data and request classes, as the service sends them in JSON (camelCase
    // names, enums by name).

    public enum AccountStatus
    {
        /// <summary>
        /// The enum converter writes and reads these by name, so renaming a member changes the JSON
        /// that is sent and accepted.
        /// </summary>
        Unverified = 0,

        Verified = 1,
    }

    public enum TenantType
    {
        /// <summary>
        /// Discover_GetAccountAsync also sends this enum by name as its tenantType query value.
        /// </summary>
        Personal = 0,

        Organization = 1,
    }

    public partial class Account
    {
        public Guid Id { get; set; }
        public string Username { get; set; }
        public AccountStatus Status { get; set; }
    }

    public partial class AccountEnvironment
    {
        public Guid AccountId { get; set; }
        public Guid EnvironmentId { get; set; }
    }

    public partial class AccountProfile
    {
        public Guid Id { get; set; }
        public string Username { get; set; }
        /// <summary>
        /// This is nullable, so a response without tenantType leaves it null.
        /// </summary>
        public TenantType? TenantType { get; set; }
    }

    public partial class Contract
    {
        public Guid Id { get; set; }
        public Guid EnvironmentId { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// A contract returned without expiresOn keeps this null.
        /// </summary>
        public System.DateTimeOffset? ExpiresOn { get; set; }
    }

    public partial class License
    {
        public Guid Id { get; set; }
        public Guid ContractId { get; set; }
        public Guid AccountId { get; set; }
    }

    public partial class Environment
    {
        public Guid Id { get; set; }
        public string DisplayName { get; set; }
        public string ClientId { get; set; }
        public string AuthorityUri { get; set; }
        public string ResourceId { get; set; }
        /// <summary>
        /// Inside this namespace, Environment names this class and not System.Environment.
        /// </summary>
        public string ServiceUri { get; set; }
    }

    public partial class VirtualMember
    {
        public Guid AccountId { get; set; }
        public string Username { get; set; }
    }

    public partial class VirtualMembership
    {
        public Guid AccountId { get; set; }
        public string Username { get; set; }
        public string ImpersonationKey { get; set; }
    }

    public partial class RedemptionCodeValidation
    {
        public bool IsValid { get; set; }
        /// <summary>
        /// This comes from the response alongside IsValid. If the service leaves it out, it stays
        /// null.
        /// </summary>
        public string Reason { get; set; }
    }

    public partial class CreateAccountRequest
    {
        public Guid EnvironmentId { get; set; }
        public Guid AccountId { get; set; }
    }

    public partial class CreateContractRequest
    {
        public Guid EnvironmentId { get; set; }
        public Guid AccountId { get; set; }
        /// <summary>
        /// When RedemptionCode is null, the shared settings omit redemptionCode from the request
        /// body.
        /// </summary>
        public string RedemptionCode { get; set; }
    }

    public partial class CreateLicenseRequest
    {
        public Guid ContractId { get; set; }
        public Guid AccountId { get; set; }
    }

    public partial class ValidateRedemptionCodeRequest
    {
        public string RedemptionCode { get; set; }
    }

    public partial class RegisterAccountVirtualRequest
    {
        public string Username { get; set; }
    }

    public partial class UpdateAccountVirtualRequest
    {
        public string Username { get; set; }
    }

    public partial class CreateAccountVirtualMembershipRequest
    {
        /// <summary>
        /// The account that owns the membership is not here; it goes in the Organization_
        /// operation's path, and this field names the member.
        /// </summary>
        public Guid MemberAccountId { get; set; }
    }

    public partial class DeleteAccountVirtualMembershipRequest
    {
        public Guid MemberAccountId { get; set; }
    }

    public partial class DeleteVirtualMembershipRequest
    {
        /// <summary>
        /// Account_DeleteVirtualMembershipAsync sends this as the body of a DELETE to
        /// /v1/account/membership.
        /// </summary>
        public Guid AccountId { get; set; }
    }
}
