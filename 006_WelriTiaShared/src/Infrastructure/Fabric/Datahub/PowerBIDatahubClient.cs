/*
 * Pages through the Power BI datahub artifact listing and streams each result as a FabricArtifact.
 * Each page is a separate POST to a cluster URI resolved just for that page. The pipeline attaches
 * a bearer token for the given scopes to every request. Paging stops when a page comes back null
 * or empty, and any non-200 status or missing body throws RequestFailedException.
 */
#region

using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;
using Azure;
using Azure.Core;
using Azure.Core.Pipeline;
using Azure.Core.Serialization;
using WelriTia.Shared.Infrastructure.Fabric.Models;
using WelriTia.Shared.Infrastructure.Fabric.Transformers;

#endregion

namespace WelriTia.Shared.Infrastructure.Fabric.Datahub;

internal class PowerBIDatahubClient
{
    private readonly HttpPipeline _pipeline;
    private IClusterResolver _clusterResolver;

    public PowerBIDatahubClient(TokenCredential credential, IClusterResolver clusterResolver, string[] scopes)
    {
        _clusterResolver = clusterResolver;

        _pipeline = HttpPipelineBuilder.Build(ClientOptions.Default, new BearerTokenAuthenticationPolicy(
            credential, scopes));
    }

    public async IAsyncEnumerable<FabricArtifact> GetArtifactsAsync(IList<string>? supportedTypes = null,
        [EnumeratorCancellation] CancellationToken cancellationToken = default)
    {
        // The page number starts at 1 and advances only after a page has yielded its items.
        var page = 1;

        while (true)
        {
            var message = _pipeline.CreateRequest();
            message.Method = RequestMethod.Post;

            var uriBuilder = new RequestUriBuilder();
            FabricArtifact? emittedArtifact = null;
            
            
            // The cluster is resolved again on each loop pass rather than cached.
            var destination = await _clusterResolver.ResolveClusterUriAsync(cancellationToken).ConfigureAwait(false);
            uriBuilder.Reset(destination);
			uriBuilder.AppendPath("/metadata/datahub/V2/artifacts", false);
            message.Uri = uriBuilder;

            message.Headers.Add("Content-Type", "application/json");
            message.Headers.Add("x-powerbi-hostenv", "Power BI Web App");

            // The page size is 100, and the remaining positional arguments are passed unchanged on
            // every page.
            var request = new ArtifactRequest(supportedTypes, null, page, 100, new List<object>(), "Default", "", 8, 0);

            // Nulls are omitted, so a null supportedTypes is left out of the request body.
            message.Content = RequestContent.Create(
                request,
                new JsonObjectSerializer(new JsonSerializerOptions
                {
                    PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                    PropertyNameCaseInsensitive = true,
                    DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
                })
            );

            var response = await _pipeline.SendRequestAsync(message, cancellationToken).ConfigureAwait(false);

            if (response.ContentStream is not null && response.Status == 200)
            {
                var artifacts = await JsonSerializer.DeserializeAsync<List<ArtifactResponse>>(
                    response.ContentStream, JsonHelper.DefaultSerializerOptions, cancellationToken).ConfigureAwait(false);

                // After any nonempty page, the loop asks for the next page. With 250 artifacts,
                // pages of 100, 100 and 50 are yielded, and the empty fourth page ends the loop.
                if (artifacts is null || artifacts.Count == 0) 
                    break;

                foreach (var artifact in artifacts)
                {
                    emittedArtifact = ArtifactTransformer.ToFabricArtifact(artifact);
                    yield return emittedArtifact;
                }

                page++;
            }
            else
            {
                // Because items are streamed, this can throw after earlier pages were already
                // yielded.
                throw new RequestFailedException(response);
            }
        }
    }
}
