/*
 * Manages VPAX entries of a workspace model through the shared API client. Most methods forward
 * directly. Upload and file download, however, build their own HTTP requests. Upload sends the
 * file bytes, with an optional name and description, as multipart form data and reads back a JSON
 * Vpax. Download asks for binary content and returns the response stream. Routes are built by
 * replacing placeholders with escaped ids.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Api;
using System.Net.Http.Headers;
using System.Text;

namespace Dax.Optimizer.Client.Runtime.Operations
{
    /// <summary>
    /// Manage operations used to control VPAX files.
    /// </summary>
    internal class VpaxOperations :
        OperationsBase,
        IVpaxOperations
    {
        public VpaxOperations(IApiClient apiClient) : base(apiClient)
        {
        }

        /// <inheritdoc />
        public async Task<Vpax> CreateVpaxAsync(string workspaceId, string workspaceModelId, CreateVpaxRequest request, CancellationToken cancellationToken = default)
        {
            // request.File must not be null, since the MemoryStream constructor throws on a null
            // array. All three using declarations dispose their objects when the method returns,
            // after the awaited send.
            using var fileStream = new MemoryStream(request.File);
            using var fileContent = new StreamContent(fileStream);
            using var multipartContent = new MultipartFormDataContent();
            
            // The form field is always named "file"; when FileName is null, "file" is also used as
            // the file name.
            multipartContent.Add(fileContent, "file", request.FileName ?? "file");

            // Name and Description are added only when they are non-null; an empty string still
            // counts as set and is sent.
            if (request.Name != null)
            {
                multipartContent.Add(new StringContent(request.Name), "Name");
            }

            if (request.Description != null)
            {
                multipartContent.Add(new StringContent(request.Description), "Description");
            }

            // RequestUri stays null because the client receives the path separately.
            using var apiRequest = new HttpRequestMessage();

            apiRequest.RequestUri = null;
            apiRequest.Method = HttpMethod.Post;

            apiRequest.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/json"));

            apiRequest.Content = multipartContent;

            // For example, workspace "w 1" and model "m" give "/v1/vpax/w%201/m".
            var path = new StringBuilder("/v1/vpax/{workspaceId}/{workspaceModelId}");
            path.Replace("{workspaceId}", Uri.EscapeDataString(workspaceId));
            path.Replace("{workspaceModelId}", Uri.EscapeDataString(workspaceModelId));

            return await ApiClient.GetResponseObject<Vpax>(apiRequest, path.ToString(), cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task DeleteVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
        {
            await ApiClient.Vpax_DeleteVpaxAsync(workspaceId, workspaceModelId, vpaxId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Vpax> GetVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
        {
            return await ApiClient.Vpax_GetVpaxAsync(workspaceId, workspaceModelId, vpaxId, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Stream> GetVpaxFileAsync(string workspaceId, string workspaceModelId, string vpaxId, CancellationToken cancellationToken = default)
        {
            using var apiRequest = new HttpRequestMessage();
            
            apiRequest.RequestUri = null;
            apiRequest.Method = HttpMethod.Get;

            apiRequest.Headers.Accept.Add(MediaTypeWithQualityHeaderValue.Parse("application/octet-stream"));

            var path = new StringBuilder("/v1/vpax/{workspaceId}/{workspaceModelId}/{vpaxId}/file");
            path.Replace("{workspaceId}", Uri.EscapeDataString(workspaceId));
            path.Replace("{workspaceModelId}", Uri.EscapeDataString(workspaceModelId));
            path.Replace("{vpaxId}", Uri.EscapeDataString(vpaxId));

            // false is passed in the position where JobOperations passes its exportVpax flag. A
            // null stream from the client becomes an InvalidOperationException, so callers receive
            // either a stream or an exception.
            return await ApiClient.GetResponseStream(apiRequest, path.ToString(), false, cancellationToken)
                .ConfigureAwait(false) ?? throw new InvalidOperationException("Response contains an unexpected null stream");
        }

        /// <inheritdoc />
        public async Task<VpaxPage> GetVpaxsAsync(string workspaceId, string workspaceModelId, PageFilter? pageFilter = null, CancellationToken cancellationToken = default)
        {
            // With a null filter, both paging values are sent as null.
            return await ApiClient.Vpax_GetVpaxsAsync(workspaceId, workspaceModelId, pageFilter?.MaxRows, pageFilter?.ContinuationToken, cancellationToken)
                .ConfigureAwait(false);
        }

        /// <inheritdoc />
        public async Task<Vpax> UpdateVpaxAsync(string workspaceId, string workspaceModelId, string vpaxId, UpdateVpaxRequest request, CancellationToken cancellationToken = default)
        {
            // Ids go in workspace, model, vpax order, followed by the request object.
            return await ApiClient.Vpax_UpdateVpaxAsync(workspaceId, workspaceModelId, vpaxId, request, cancellationToken)
                .ConfigureAwait(false);
        }
    }
}
