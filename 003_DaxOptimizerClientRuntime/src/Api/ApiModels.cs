/*
 * Property bags that ApiClient writes as request bodies and reads from responses through its
 * shared Newtonsoft settings, so null properties are skipped in both directions. Request classes
 * hold the fields a call sends, and response classes hold the fields read back. Each page class
 * pairs a Data collection with the ContinuationToken that the next call for the same list takes
 * back.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Runtime.Api
{
    // The runtime API's data and request classes, as the service sends them in JSON (camelCase
    // names, enums by name).

    public partial class Account
    {
        public string Id { get; set; }
        public string Username { get; set; }
    }

    public partial class PersonalAccessToken
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string ClientId { get; set; }
        public string ClientSecret { get; set; }
        /// <summary>
        /// Non-nullable: if a response omits it, the value stays default(DateTimeOffset), which
        /// equals DateTimeOffset.MinValue, rather than null.
        /// </summary>
        public System.DateTimeOffset CreatedOn { get; set; }
        /// <summary>
        /// Nullable, so a missing expiry reads as null instead of a default date.
        /// </summary>
        public System.DateTimeOffset? ExpiresOn { get; set; }
    }

    public partial class CreatePersonalAccessTokenRequest
    {
        public string Name { get; set; }
        /// <summary>
        /// Left out of the request JSON when null.
        /// </summary>
        public System.DateTimeOffset? ExpiresOn { get; set; }
    }

    public partial class DeletePersonalAccessTokenRequest
    {
        public string Id { get; set; }
    }

    public partial class VirtualMembership
    {
        public string AccountId { get; set; }
        public string AccountUsername { get; set; }
        public string ImpersonationKey { get; set; }
    }

    public partial class Contract
    {
        public string Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Read and written by name through StringEnumConverter; a missing value stays null.
        /// </summary>
        public LicenseContractType? Type { get; set; }
        public LicenseContractPlan? Plan { get; set; }
        public System.DateTimeOffset? ExpiresOn { get; set; }
        /// <summary>
        /// Nullable, so an absent count stays null rather than reading as 0.
        /// </summary>
        public int? SlotCount { get; set; }
        public string ETag { get; set; }
    }

    public partial class ContractJobSummary
    {
        public string ContractId { get; set; }
        /// <summary>
        /// Non-nullable: a response without this field reads as 0, the same as a real zero.
        /// </summary>
        public int JobCount { get; set; }
    }

    public partial class UpdateContractRequest
    {
        /// <summary>
        /// Sent in the PATCH body; when null, it is omitted from the JSON entirely rather than sent
        /// as null.
        /// </summary>
        public string ETag { get; set; }
        public string Name { get; set; }
    }

    public partial class Job
    {
        public string Id { get; set; }
        public string VpaxId { get; set; }
        /// <summary>
        /// Non-nullable, like PersonalAccessToken.CreatedOn: a missing value stays
        /// default(DateTimeOffset).
        /// </summary>
        public System.DateTimeOffset CreatedOn { get; set; }
        /// <summary>
        /// Nullable enums, read by name; an absent status or result stays null.
        /// </summary>
        public JobStatus? Status { get; set; }
        public JobOptimizerResult? Result { get; set; }
    }

    public partial class License
    {
        public string Id { get; set; }
        public string ContractId { get; set; }
        public string AccountId { get; set; }
        public LicenseContractPlan? Plan { get; set; }
    }

    public partial class LicenseUsage
    {
        public string ContractId { get; set; }
        public string LicenseId { get; set; }
        /// <summary>
        /// Non-nullable: a missing count reads as 0.
        /// </summary>
        public int JobCount { get; set; }
    }

    public partial class Model
    {
        public string Id { get; set; }
        public string ContractId { get; set; }
        public string WorkspaceId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ETag { get; set; }
    }

    public partial class ModelJobSummary
    {
        public string ModelId { get; set; }
        public int JobCount { get; set; }
    }

    public partial class CreateModelRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class UpdateModelRequest
    {
        /// <summary>
        /// When null, the ETag is omitted from the PATCH body, like every other null field of this
        /// request.
        /// </summary>
        public string ETag { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class Recommendation
    {
        public string ETag { get; set; }
        public string Fingerprint { get; set; }
        /// <summary>
        /// Nullable, so a response without the flag reads as null, which is distinct from false.
        /// </summary>
        public bool? IsFixed { get; set; }
        public bool? IsIgnored { get; set; }
        public string FixedVpaxId { get; set; }
    }

    public partial class CreateRecommendationRequest
    {
        public string Fingerprint { get; set; }
        /// <summary>
        /// In a request, null omits the flag from the JSON, while false sends it as false.
        /// </summary>
        public bool? IsFixed { get; set; }
        public bool? IsIgnored { get; set; }
        public string FixedVpaxId { get; set; }
    }

    public partial class UpdateRecommendationRequest
    {
        public string ETag { get; set; }
        public string Fingerprint { get; set; }
        public bool? IsFixed { get; set; }
        public bool? IsIgnored { get; set; }
        public string FixedVpaxId { get; set; }
    }

    public partial class DeleteRecommendationRequest
    {
        /// <summary>
        /// Sent as the JSON body of a DELETE; the path names only the workspace and its model.
        /// </summary>
        public string ETag { get; set; }
        public string Fingerprint { get; set; }
    }

    public partial class SampleWorkspace
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Non-nullable: a missing value reads as false.
        /// </summary>
        public bool IsEnabled { get; set; }
    }

    public partial class EnableSampleWorkspaceRequest
    {
        public string Id { get; set; }
    }

    public partial class DisableSampleWorkspaceRequest
    {
        public string Id { get; set; }
    }

    public partial class Vpax
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string FileName { get; set; }
        /// <summary>
        /// Non-nullable: a missing value stays default(DateTimeOffset).
        /// </summary>
        public System.DateTimeOffset CreatedOn { get; set; }
        public VpaxCompatibility? Compatibility { get; set; }
        public string ETag { get; set; }
    }

    public partial class CreateVpaxRequest
    {
        /// <summary>
        /// Newtonsoft writes a byte array as one base64 string in the JSON.
        /// </summary>
        public byte[] File { get; set; }
        public string FileName { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class UpdateVpaxRequest
    {
        public string ETag { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class Workspace
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Owner { get; set; }
        public WorkspaceType? Type { get; set; }
        public string ETag { get; set; }
    }

    public partial class CreateWorkspaceRequest
    {
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class UpdateWorkspaceRequest
    {
        public string ETag { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public partial class WorkspaceShare
    {
        public string Id { get; set; }
        public string WorkspaceId { get; set; }
        public string Username { get; set; }
    }

    public partial class CreateWorkspaceShareRequest
    {
        public string Username { get; set; }
    }

    public partial class WorkspaceModel
    {
        public string Id { get; set; }
        public string WorkspaceId { get; set; }
        public string ContractId { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string ETag { get; set; }
    }

    public partial class UpdateWorkspaceModelRequest
    {
        public string ETag { get; set; }
        /// <summary>
        /// Left out of the PATCH body when null, like every other null field here.
        /// </summary>
        public string WorkspaceIdNew { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    /// <summary>One page of VirtualMembership items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class VirtualMembershipPage
    {
        /// <summary>
        /// Starts as an empty list. A missing data field, or a null one that reading skips, leaves
        /// it empty, so callers can iterate without a null check.
        /// </summary>
        public ICollection<VirtualMembership> Data { get; set; } = new List<VirtualMembership>();
        /// <summary>
        /// Passed back unchanged as continuationToken on the next
        /// Account_GetVirtualMembershipsAsync call.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Contract items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class ContractPage
    {
        /// <summary>
        /// Starts as an empty list, as in the other page classes.
        /// </summary>
        public ICollection<Contract> Data { get; set; } = new List<Contract>();
        /// <summary>
        /// Passed back as continuationToken on the next Contract_GetContractsAsync call.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Job items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class JobPage
    {
        public ICollection<Job> Data { get; set; } = new List<Job>();
        /// <summary>
        /// Passed back to Job_GetJobsAsync together with the same three ids.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Model items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class ModelPage
    {
        public ICollection<Model> Data { get; set; } = new List<Model>();
        /// <summary>
        /// Passed back to Model_GetModelsAsync together with the same contractId.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Recommendation items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class RecommendationPage
    {
        public ICollection<Recommendation> Data { get; set; } = new List<Recommendation>();
        /// <summary>
        /// Passed back to Recommendation_GetRecommendationsAsync together with the same workspace
        /// and model ids.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Vpax items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class VpaxPage
    {
        public ICollection<Vpax> Data { get; set; } = new List<Vpax>();
        /// <summary>
        /// Passed back to Vpax_GetVpaxsAsync together with the same workspace and model ids.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of Workspace items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class WorkspacePage
    {
        public ICollection<Workspace> Data { get; set; } = new List<Workspace>();
        /// <summary>
        /// Passed back as continuationToken on the next Workspace_GetWorkspacesAsync call.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of WorkspaceShare items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class WorkspaceSharePage
    {
        public ICollection<WorkspaceShare> Data { get; set; } = new List<WorkspaceShare>();
        /// <summary>
        /// Passed back to Workspace_GetWorkspaceSharesAsync together with the same workspace id.
        /// </summary>
        public string ContinuationToken { get; set; }
    }

    /// <summary>One page of WorkspaceModel items; a null or empty ContinuationToken marks the last page.</summary>
    public partial class WorkspaceModelPage
    {
        public ICollection<WorkspaceModel> Data { get; set; } = new List<WorkspaceModel>();
        /// <summary>
        /// Passed back to Workspace_GetWorkspaceModelsAsync together with the same workspace id.
        /// </summary>
        public string ContinuationToken { get; set; }
    }
}
