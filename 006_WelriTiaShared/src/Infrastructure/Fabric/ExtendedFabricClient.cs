/*
 * Extends the Fabric REST client with a Datahub client that uses the same credential and scopes.
 * It also gives that Datahub client a resolver that finds the Power BI backend cluster URL. The
 * resolver sends one authenticated GET to a fixed metadata endpoint, keeps the backend URL from
 * the reply, and returns that stored value on every later call.
 */
using System;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Azure;
using Azure.Core;
using Azure.Core.Pipeline;
using Microsoft.Fabric.Api;
using WelriTia.Shared.Infrastructure.Fabric.Datahub;
using WelriTia.Shared.Infrastructure.Fabric.Models;

namespace WelriTia.Shared.Infrastructure.Fabric;

/// <summary>
/// Extended Fabric client that adds Datahub and cluster resolution functionality.
/// </summary>
internal class ExtendedFabricClient : FabricClient
{
    private readonly PowerBIDatahubClient _datahubClient;

    /// <summary>
    /// Gets the Datahub client for querying semantic model metadata.
    /// </summary>
    public PowerBIDatahubClient Datahub => _datahubClient;

    /// <summary>
    /// The baseUrl and private-link flag go only to the base FabricClient. The scopes go only to
    /// the resolver and the Datahub client, so they must be the scopes of the service those two
    /// call.
    /// </summary>
    public ExtendedFabricClient(TokenCredential credential, string[] scopes, Uri? baseUrl = null, bool useWorkspacePrivateLinksBaseUrls = false)
        : base(credential, baseUrl, useWorkspacePrivateLinksBaseUrls)
    {
        // Each client instance makes its own resolver, so the resolved cluster URL is kept only as
        // long as this client lives.
        var clusterResolver = new PowerBIClusterResolver(credential, scopes);
        _datahubClient = new PowerBIDatahubClient(credential, clusterResolver, scopes);
    }
}

/// <summary>
/// Resolves Power BI cluster URLs from the metadata endpoint.
/// </summary>
internal class PowerBIClusterResolver : IClusterResolver
{
    private readonly HttpPipeline _pipeline;
    /// <summary>
    /// This endpoint is fixed and does not come from the baseUrl or scopes given to the
    /// constructor.
    /// </summary>
    private static readonly Uri ClusterInfoEndpoint = new("https://api.powerbi.com/metadata/cluster");

    /// <summary>
    /// Every request sent through this pipeline gets a bearer token for the given scopes from the
    /// credential.
    /// </summary>
    public PowerBIClusterResolver(TokenCredential credential, string[] scopes)
    {
        // Build a simple HTTP pipeline with authentication
        _pipeline = HttpPipelineBuilder.Build(
            ClientOptions.Default,
            new BearerTokenAuthenticationPolicy(credential, scopes)
        );
    }

    public Uri? ResolvedUri { get; private set; }

    public async Task<Uri?> ResolveClusterUriAsync(CancellationToken cancellationToken = default)
    {
        // Nothing resets or expires the stored URL, and only this method sets it. After the first
        // success, no further request is sent.
        if (ResolvedUri != null)
        {
            return ResolvedUri;
        }

        var request = _pipeline.CreateRequest();
        request.Method = RequestMethod.Get;
        request.Uri.Reset(ClusterInfoEndpoint);
        request.Headers.Add("Accept", "application/json");

        var response = await _pipeline.SendRequestAsync(request, cancellationToken);

        // Any status other than 200 throws RequestFailedException below, for example 401 or 404.
        // On success, BackendUrl must be an absolute URI or the Uri constructor throws.
        if (response.ContentStream != null && response.Status == 200)
        {
            var clusterResponse = JsonSerializer.Deserialize<ClusterResponse>(response.ContentStream, JsonHelper.DefaultSerializerOptions)!;
            ResolvedUri = new Uri(clusterResponse.BackendUrl);
            return ResolvedUri;
        }

        throw new RequestFailedException(response);
    }
}
