#pragma warning disable 1591

namespace Dax.Optimizer.Client.Runtime.Api
{
    using Dax.Optimizer.Client.Core;
    using Dax.Optimizer.Client.Core.Authentication;
    using System.Threading;
    using System = global::System;

    internal interface IApiClientFactory
    {
        IApiClient CreateClient(IAuthenticationFactory authenticationFactory, IDaxOptimizerClientSettings clientSettings, System.Net.Http.HttpMessageHandler httpMessageHandler);
    }

    [System.CodeDom.Compiler.GeneratedCode("NSwag", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    internal interface IApiClient
    {
        string ImpersonationKey { get; set; }

        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken);

        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task DisconnectAsync();

        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<T> GetResponseObject<T>(System.Net.Http.HttpRequestMessage request, string relativeUri, CancellationToken cancellationToken);

        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.IO.Stream> GetResponseStream(System.Net.Http.HttpRequestMessage request, string relativeUri, bool allowAsyncAccepted, CancellationToken cancellationToken);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<PersonalAccessToken> Account_CreatePersonalAccessTokenAsync(CreatePersonalAccessTokenRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Account_DeletePersonalAccessTokenAsync(DeletePersonalAccessTokenRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<PersonalAccessToken>> Account_GetPersonalAccessTokensAsync(CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Account> Account_GetAccountAsync(CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VirtualMembershipPage> Account_GetVirtualMembershipsAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Contract> Contract_GetContractAsync(string contractId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Contract> Contract_UpdateContractAsync(string contractId, UpdateContractRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ContractJobSummary> Contract_GetContractJobSummaryAsync(string contractId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ContractPage> Contract_GetContractsAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Job> Job_CreateJobAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<JobPage> Job_GetJobsAsync(string workspaceId, string workspaceModelId, string vpaxId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Job> Job_GetJobAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> Job_GetJobFileAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, string fileType = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<License>> License_GetContractLicensesAsync(string contractId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<License>> License_GetLicensesAsync(CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<LicenseUsage> License_GetLicenseUsageAsync(string contractId, string licenseId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Model> Model_CreateModelAsync(string contractId, CreateModelRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ModelPage> Model_GetModelsAsync(string contractId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Model_DeleteModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Model> Model_GetModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Model> Model_UpdateModelAsync(string contractId, string modelId, UpdateModelRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<ModelJobSummary> Model_GetModelJobSummaryAsync(string contractId, string modelId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Recommendation> Recommendation_CreateRecommendationAsync(string workspaceId, string workspaceModelId, CreateRecommendationRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Recommendation_DeleteRecommendationAsync(string workspaceId, string workspaceModelId, DeleteRecommendationRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<RecommendationPage> Recommendation_GetRecommendationsAsync(string workspaceId, string workspaceModelId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Recommendation> Recommendation_UpdateRecommendationAsync(string workspaceId, string workspaceModelId, UpdateRecommendationRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Recommendation> Recommendation_GetRecommendationAsync(string workspaceId, string workspaceModelId, string fingerprint, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Workspace> Sample_DisableSampleWorkspaceAsync(DisableSampleWorkspaceRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Workspace> Sample_EnableSampleWorkspaceAsync(EnableSampleWorkspaceRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<System.Collections.Generic.ICollection<SampleWorkspace>> Sample_GetSampleWorkspacesAsync(CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Vpax> Vpax_CreateVpaxAsync(string workspaceId, string workspaceModelId, System.IO.Stream body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<VpaxPage> Vpax_GetVpaxsAsync(string workspaceId, string workspaceModelId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Vpax_DeleteVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Vpax> Vpax_GetVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Vpax> Vpax_UpdateVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, UpdateVpaxRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<FileResponse> Vpax_GetVpaxFileAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Workspace> Workspace_CreateWorkspaceAsync(CreateWorkspaceRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspacePage> Workspace_GetWorkspacesAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspaceShare> Workspace_CreateWorkspaceShareAsync(string workspaceId, CreateWorkspaceShareRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspaceSharePage> Workspace_GetWorkspaceSharesAsync(string workspaceId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Workspace_DeleteWorkspaceAsync(string workspaceId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<Workspace> Workspace_UpdateWorkspaceAsync(string workspaceId, UpdateWorkspaceRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A success response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task Workspace_DeleteWorkspaceShareAsync(string workspaceId, string workspaceShareId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspaceModel> Workspace_GetWorkspaceModelAsync(string workspaceId, string workspaceModelId, CancellationToken cancellationToken = default);

        /// <returns>
        /// A response object was returned.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspaceModel> Workspace_UpdateWorkspaceModelAsync(string workspaceId, string workspaceModelId, UpdateWorkspaceModelRequest body, CancellationToken cancellationToken = default);

        /// <returns>
        /// A successful response.
        /// </returns>
        /// <exception cref="ClientApiException">A server side error occurred.</exception>
        System.Threading.Tasks.Task<WorkspaceModelPage> Workspace_GetWorkspaceModelsAsync(string workspaceId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default);

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum JobOptimizerResult
    {

        [System.Runtime.Serialization.EnumMember(Value = @"NotAvailable")]
        NotAvailable = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Succeeded")]
        Succeeded = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"SucceededWithWarnings")]
        SucceededWithWarnings = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"SucceededWithErrors")]
        SucceededWithErrors = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"SucceededWithWarningsAndErrors")]
        SucceededWithWarningsAndErrors = 4,

        [System.Runtime.Serialization.EnumMember(Value = @"DiscardedWithModelErrors")]
        DiscardedWithModelErrors = 5,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum JobStatus
    {

        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Queued")]
        Queued = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Completed")]
        Completed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Discarded")]
        Discarded = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"Failed")]
        Failed = 4,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LicenseContractPlan
    {

        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ConsumptionDefault")]
        ConsumptionDefault = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"IndividualDefault")]
        IndividualDefault = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"IndividualPowerBIDesktop")]
        IndividualPowerBIDesktop = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"EnterpriseDefault")]
        EnterpriseDefault = 4,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LicenseContractType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Consumption")]
        Consumption = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Individual")]
        Individual = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Enterprise")]
        Enterprise = 3,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum LicenseJobUsageStatus
    {

        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Queued")]
        Queued = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Completed")]
        Completed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Discarded")]
        Discarded = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"Failed")]
        Failed = 4,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum VpaxCompatibility
    {

        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Invalid")]
        Invalid = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Unsupported")]
        Unsupported = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Partial")]
        Partial = 3,

        [System.Runtime.Serialization.EnumMember(Value = @"Full")]
        Full = 4,

    }

    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.19.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v13.0.0.0))")]
    public enum WorkspaceType
    {

        [System.Runtime.Serialization.EnumMember(Value = @"Personal")]
        Personal = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Workspace")]
        Workspace = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Share")]
        Share = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Standard")]
        Standard = 3,

    }

}

#pragma warning restore 1591
