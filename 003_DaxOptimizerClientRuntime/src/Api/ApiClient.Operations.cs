/*
 * Maps each service endpoint to one method that picks an HTTP verb, builds the relative path and
 * query, and hands off to the shared helpers in the other part of this class. JSON calls go
 * through SendJsonAsync and the two file downloads through GetFileAsync. The vpax upload builds
 * its own multipart request and passes it to GetResponseObject. List endpoints take maxRows and a
 * continuationToken and return a page whose token feeds the next call. Every method therefore
 * inherits SendAsync's connect-first requirement, token renewal and mapping of errors to
 * exceptions.
 */
#pragma warning disable 1591

namespace Dax.Optimizer.Client.Runtime.Api
{
    using System.Net.Http.Headers;

    /// <summary>
    /// The runtime API's operations, one method per path of the service.
    /// </summary>
    internal sealed partial class ApiClient
    {
        /// <summary>
        /// One shared instance used by every PATCH call in this class.
        /// </summary>
        private static readonly HttpMethod Patch = new("PATCH");

        /// <summary>
        /// Sends the name and optional expiry as JSON; a null ExpiresOn is left out of the body.
        /// </summary>
        public Task<PersonalAccessToken> Account_CreatePersonalAccessTokenAsync(CreatePersonalAccessTokenRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<PersonalAccessToken>(HttpMethod.Post, "/v1/account/pat", body, cancellationToken);

        /// <summary>
        /// A DELETE that carries a JSON body holding the token id, unlike most deletes here, which
        /// name the item in the path; the response body is not read.
        /// </summary>
        public Task Account_DeletePersonalAccessTokenAsync(DeletePersonalAccessTokenRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, "/v1/account/pat", body, cancellationToken);

        /// <summary>
        /// Returns the whole collection in one call, with no paging parameters.
        /// </summary>
        public Task<ICollection<PersonalAccessToken>> Account_GetPersonalAccessTokensAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<PersonalAccessToken>>(HttpMethod.Get, "/v1/account/pat", null, cancellationToken);

        public Task<Account> Account_GetAccountAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<Account>(HttpMethod.Get, "/v1/account", null, cancellationToken);

        /// <summary>
        /// For the first page pass null for both arguments. For each later page pass the previous
        /// page's ContinuationToken, until it comes back null or empty. A null maxRows sends no
        /// maxRows parameter at all.
        /// </summary>
        public Task<VirtualMembershipPage> Account_GetVirtualMembershipsAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<VirtualMembershipPage>(HttpMethod.Get, Query("/v1/account/membership", ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// contractId is escaped into the path; a null id throws ArgumentNullException before any
        /// request is sent.
        /// </summary>
        public Task<Contract> Contract_GetContractAsync(string contractId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Contract>(HttpMethod.Get, Path("/v1/contract/{0}", contractId), null, cancellationToken);

        /// <summary>
        /// PATCH with the request body; the body's ETag and Name are omitted from the JSON when
        /// null.
        /// </summary>
        public Task<Contract> Contract_UpdateContractAsync(string contractId, UpdateContractRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Contract>(Patch, Path("/v1/contract/{0}", contractId), body, cancellationToken);

        public Task<ContractJobSummary> Contract_GetContractJobSummaryAsync(string contractId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ContractJobSummary>(HttpMethod.Get, Path("/v1/contract/{0}/jobsummary", contractId), null, cancellationToken);

        /// <summary>
        /// Pages like Account_GetVirtualMembershipsAsync: the query holds whichever of maxRows and
        /// continuationToken are non-null.
        /// </summary>
        public Task<ContractPage> Contract_GetContractsAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<ContractPage>(HttpMethod.Get, Query("/v1/contract", ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// POST with no body: the three ids in the path are all the input, so ids w1, m1 and v1
        /// give /v1/job/w1/m1/v1.
        /// </summary>
        public Task<Job> Job_CreateJobAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Job>(HttpMethod.Post, Path("/v1/job/{0}/{1}/{2}", workspaceId, workspaceModelId, vpaxId), null, cancellationToken);

        /// <summary>
        /// Path escapes the ids first and Query appends afterwards, so maxRows 10 with no token
        /// gives /v1/job/w1/m1/v1?maxRows=10.
        /// </summary>
        public Task<JobPage> Job_GetJobsAsync(string workspaceId, string workspaceModelId, string vpaxId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<JobPage>(HttpMethod.Get, Query(Path("/v1/job/{0}/{1}/{2}", workspaceId, workspaceModelId, vpaxId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        public Task<Job> Job_GetJobAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Job>(HttpMethod.Get, Path("/v1/job/{0}/{1}/{2}/{3}", workspaceId, workspaceModelId, vpaxId, jobId), null, cancellationToken);

        /// <summary>
        /// Downloads through GetFileAsync, which asks for application/octet-stream and returns the
        /// response's content stream. A null fileType omits the query, so only the path is
        /// requested.
        /// </summary>
        public Task<FileResponse> Job_GetJobFileAsync(string workspaceId, string workspaceModelId, string vpaxId, string jobId, string fileType = default, CancellationToken cancellationToken = default)
            => GetFileAsync(Query(Path("/v1/job/{0}/{1}/{2}/{3}/file", workspaceId, workspaceModelId, vpaxId, jobId), ("fileType", fileType)), cancellationToken);

        /// <summary>
        /// Licenses of one contract, as a plain collection with no paging.
        /// </summary>
        public Task<ICollection<License>> License_GetContractLicensesAsync(string contractId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<License>>(HttpMethod.Get, Path("/v1/license/{0}", contractId), null, cancellationToken);

        public Task<ICollection<License>> License_GetLicensesAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<License>>(HttpMethod.Get, "/v1/license", null, cancellationToken);

        /// <summary>
        /// Both ids go into the path in the order contract then license.
        /// </summary>
        public Task<LicenseUsage> License_GetLicenseUsageAsync(string contractId, string licenseId, CancellationToken cancellationToken = default)
            => SendJsonAsync<LicenseUsage>(HttpMethod.Get, Path("/v1/license/{0}/{1}/usage", contractId, licenseId), null, cancellationToken);

        /// <summary>
        /// Creates the model under the contract named in the path; the body carries only name and
        /// description.
        /// </summary>
        public Task<Model> Model_CreateModelAsync(string contractId, CreateModelRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Model>(HttpMethod.Post, Path("/v1/model/{0}", contractId), body, cancellationToken);

        public Task<ModelPage> Model_GetModelsAsync(string contractId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<ModelPage>(HttpMethod.Get, Query(Path("/v1/model/{0}", contractId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// Nothing is read back; a non-success status still throws from SendAsync.
        /// </summary>
        public Task Model_DeleteModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/model/{0}/{1}", contractId, modelId), null, cancellationToken);

        public Task<Model> Model_GetModelAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Model>(HttpMethod.Get, Path("/v1/model/{0}/{1}", contractId, modelId), null, cancellationToken);

        /// <summary>
        /// Same path as Model_GetModelAsync, but with PATCH; null fields of the body are left out
        /// of the JSON.
        /// </summary>
        public Task<Model> Model_UpdateModelAsync(string contractId, string modelId, UpdateModelRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Model>(Patch, Path("/v1/model/{0}/{1}", contractId, modelId), body, cancellationToken);

        public Task<ModelJobSummary> Model_GetModelJobSummaryAsync(string contractId, string modelId, CancellationToken cancellationToken = default)
            => SendJsonAsync<ModelJobSummary>(HttpMethod.Get, Path("/v1/model/{0}/{1}/jobsummary", contractId, modelId), null, cancellationToken);

        /// <summary>
        /// The fingerprint travels in the body, not in the path, unlike
        /// Recommendation_GetRecommendationAsync.
        /// </summary>
        public Task<Recommendation> Recommendation_CreateRecommendationAsync(string workspaceId, string workspaceModelId, CreateRecommendationRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Recommendation>(HttpMethod.Post, Path("/v1/recommendation/{0}/{1}", workspaceId, workspaceModelId), body, cancellationToken);

        /// <summary>
        /// Like the token delete, this sends a JSON body with the fingerprint and ETag, while the
        /// path names only the workspace and its model.
        /// </summary>
        public Task Recommendation_DeleteRecommendationAsync(string workspaceId, string workspaceModelId, DeleteRecommendationRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/recommendation/{0}/{1}", workspaceId, workspaceModelId), body, cancellationToken);

        public Task<RecommendationPage> Recommendation_GetRecommendationsAsync(string workspaceId, string workspaceModelId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<RecommendationPage>(HttpMethod.Get, Query(Path("/v1/recommendation/{0}/{1}", workspaceId, workspaceModelId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// The PATCH path has no fingerprint segment; the fingerprint is sent only in the body.
        /// </summary>
        public Task<Recommendation> Recommendation_UpdateRecommendationAsync(string workspaceId, string workspaceModelId, UpdateRecommendationRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Recommendation>(Patch, Path("/v1/recommendation/{0}/{1}", workspaceId, workspaceModelId), body, cancellationToken);

        /// <summary>
        /// The fingerprint is escaped like the ids, so any slash or reserved character in it stays
        /// inside the last path segment.
        /// </summary>
        public Task<Recommendation> Recommendation_GetRecommendationAsync(string workspaceId, string workspaceModelId, string fingerprint, CancellationToken cancellationToken = default)
            => SendJsonAsync<Recommendation>(HttpMethod.Get, Path("/v1/recommendation/{0}/{1}/{2}", workspaceId, workspaceModelId, fingerprint), null, cancellationToken);

        /// <summary>
        /// Both sample calls POST a body holding only the sample's Id and read back a Workspace.
        /// </summary>
        public Task<Workspace> Sample_DisableSampleWorkspaceAsync(DisableSampleWorkspaceRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Workspace>(HttpMethod.Post, "/v1/sample/disable", body, cancellationToken);

        public Task<Workspace> Sample_EnableSampleWorkspaceAsync(EnableSampleWorkspaceRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Workspace>(HttpMethod.Post, "/v1/sample/enable", body, cancellationToken);

        /// <summary>
        /// Returns the whole collection in one call, with no paging parameters.
        /// </summary>
        public Task<ICollection<SampleWorkspace>> Sample_GetSampleWorkspacesAsync(CancellationToken cancellationToken = default)
            => SendJsonAsync<ICollection<SampleWorkspace>>(HttpMethod.Get, "/v1/sample", null, cancellationToken);

        /// <summary>
        /// Sends the stream as the multipart "file" part, the form that VpaxOperations.CreateVpaxAsync
        /// also sends to this path.
        /// </summary>
        public async Task<Vpax> Vpax_CreateVpaxAsync(string workspaceId, string workspaceModelId, Stream body, CancellationToken cancellationToken = default)
        {
            // Disposing the request at the end also disposes its multipart content and the
            // StreamContent inside it, which in turn disposes the caller's stream.
            using var request = new HttpRequestMessage { Method = HttpMethod.Post };
            request.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));
            var content = new MultipartFormDataContent();
            // StreamContent reads the stream from its current position as it is sent, so the
            // caller positions it at the data to upload.
            content.Add(new StreamContent(body), "file", "file");
            request.Content = content;
            // Goes to GetResponseObject directly, because SendJsonAsync builds its own request and
            // can only send a JSON body.
            return await GetResponseObject<Vpax>(request, Path("/v1/vpax/{0}/{1}", workspaceId, workspaceModelId), cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Pages like the other list calls; the two ids are escaped before the query is appended.
        /// </summary>
        public Task<VpaxPage> Vpax_GetVpaxsAsync(string workspaceId, string workspaceModelId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<VpaxPage>(HttpMethod.Get, Query(Path("/v1/vpax/{0}/{1}", workspaceId, workspaceModelId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// Deletes by the ids in the path; no body or ETag is sent.
        /// </summary>
        public Task Vpax_DeleteVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/vpax/{0}/{1}/{2}", workspaceId, workspaceModelId, vpaxId), null, cancellationToken);

        public Task<Vpax> Vpax_GetVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
            => SendJsonAsync<Vpax>(HttpMethod.Get, Path("/v1/vpax/{0}/{1}/{2}", workspaceId, workspaceModelId, vpaxId), null, cancellationToken);

        /// <summary>
        /// PATCH on the same path as Vpax_GetVpaxAsync; null fields of the body are left out of the
        /// JSON.
        /// </summary>
        public Task<Vpax> Vpax_UpdateVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, UpdateVpaxRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Vpax>(Patch, Path("/v1/vpax/{0}/{1}/{2}", workspaceId, workspaceModelId, vpaxId), body, cancellationToken);

        /// <summary>
        /// Unlike Job_GetJobFileAsync, this has no fileType query; the path alone selects the file.
        /// </summary>
        public Task<FileResponse> Vpax_GetVpaxFileAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
            => GetFileAsync(Path("/v1/vpax/{0}/{1}/{2}/file", workspaceId, workspaceModelId, vpaxId), cancellationToken);

        /// <summary>
        /// The new workspace's name and description go in the body; the path has no id.
        /// </summary>
        public Task<Workspace> Workspace_CreateWorkspaceAsync(CreateWorkspaceRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Workspace>(HttpMethod.Post, "/v1/workspace", body, cancellationToken);

        public Task<WorkspacePage> Workspace_GetWorkspacesAsync(int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspacePage>(HttpMethod.Get, Query("/v1/workspace", ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// Sends the username in the body, while the workspace id is the only path segment.
        /// </summary>
        public Task<WorkspaceShare> Workspace_CreateWorkspaceShareAsync(string workspaceId, CreateWorkspaceShareRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspaceShare>(HttpMethod.Post, Path("/v1/workspace/{0}/share", workspaceId), body, cancellationToken);

        public Task<WorkspaceSharePage> Workspace_GetWorkspaceSharesAsync(string workspaceId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspaceSharePage>(HttpMethod.Get, Query(Path("/v1/workspace/{0}/share", workspaceId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);

        /// <summary>
        /// Deletes the workspace named in the path, with no body and no ETag.
        /// </summary>
        public Task Workspace_DeleteWorkspaceAsync(string workspaceId, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/workspace/{0}", workspaceId), null, cancellationToken);

        public Task<Workspace> Workspace_UpdateWorkspaceAsync(string workspaceId, UpdateWorkspaceRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<Workspace>(Patch, Path("/v1/workspace/{0}", workspaceId), body, cancellationToken);

        /// <summary>
        /// Both ids in the path select one share; nothing is read back.
        /// </summary>
        public Task Workspace_DeleteWorkspaceShareAsync(string workspaceId, string workspaceShareId, CancellationToken cancellationToken = default)
            => SendJsonAsync(HttpMethod.Delete, Path("/v1/workspace/{0}/share/{1}", workspaceId, workspaceShareId), null, cancellationToken);

        public Task<WorkspaceModel> Workspace_GetWorkspaceModelAsync(string workspaceId, string workspaceModelId, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspaceModel>(HttpMethod.Get, Path("/v1/workspace/{0}/model/{1}", workspaceId, workspaceModelId), null, cancellationToken);

        /// <summary>
        /// The current workspace id stays in the path, while the request's WorkspaceIdNew travels
        /// in the body.
        /// </summary>
        public Task<WorkspaceModel> Workspace_UpdateWorkspaceModelAsync(string workspaceId, string workspaceModelId, UpdateWorkspaceModelRequest body, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspaceModel>(Patch, Path("/v1/workspace/{0}/model/{1}", workspaceId, workspaceModelId), body, cancellationToken);

        /// <summary>
        /// Pages like the other list calls, for the models under one workspace.
        /// </summary>
        public Task<WorkspaceModelPage> Workspace_GetWorkspaceModelsAsync(string workspaceId, int? maxRows = default, string continuationToken = default, CancellationToken cancellationToken = default)
            => SendJsonAsync<WorkspaceModelPage>(HttpMethod.Get, Query(Path("/v1/workspace/{0}/model", workspaceId), ("maxRows", maxRows), ("continuationToken", continuationToken)), null, cancellationToken);
    }
}
