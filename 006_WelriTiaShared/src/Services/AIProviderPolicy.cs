#region Imports

using System.Text.Json;
using Microsoft.Win32;
using WelriTia.Shared.Services.AI;

#endregion

namespace WelriTia.Shared.Services;

/// <summary>Which registry hive a policy value was read from.</summary>
internal enum PolicyHive
{
    /// <summary>
    /// Machine is 0, so it is the default when no hive is set.
    /// </summary>
    Machine,
    User,
}

/// <summary>Which product's policy to read.</summary>
internal enum PolicyProduct
{
    GarvoTix,
    Cli,
}

/// <summary>
/// The administrator's AI provider policy: a pinned provider and values overlaid on the user's AI
/// preferences, and allow-lists for providers and endpoint hosts. Read by <see cref="Policies"/>.
/// </summary>
internal sealed class AiProviderPolicy
{
    /// <summary>No provider policy at all.</summary>
    public static AiProviderPolicy None { get; } = new AiProviderPolicy(null, false, null, null, null, null, null, null);

    public AiProviderPolicy(
        AIProvider? org,
        bool hasInvalidOrgValue,
        string endpointOverride,
        string modelOverride,
        string organizationId,
        string projectId,
        IReadOnlyList<string> allowedProviders,
        IReadOnlyList<string> allowedEndpointHosts)
    {
        Provider = org;
        ProviderMalformed = hasInvalidOrgValue;
        Endpoint = endpointOverride;
        Model = modelOverride;
        OrganizationId = organizationId;
        ProjectId = projectId;
        AllowedProviders = allowedProviders ?? Array.Empty<string>();
        AllowedEndpointHosts = allowedEndpointHosts ?? Array.Empty<string>();
    }

    /// <summary>The provider the administrator pinned, or null.</summary>
    public AIProvider? Provider { get; }
    /// <summary>True when a provider value is present but names no provider.</summary>
    public bool ProviderMalformed { get; }
    public string Endpoint { get; }
    public string Model { get; }
    public string OrganizationId { get; }
    public string ProjectId { get; }
    public IReadOnlyList<string> AllowedProviders { get; }
    public IReadOnlyList<string> AllowedEndpointHosts { get; }

    /// <summary>True when any part of the policy is set (a malformed provider counts).</summary>
    public bool HasAny =>
        Provider != null || ProviderMalformed || Endpoint != null || Model != null || OrganizationId != null
        || ProjectId != null || AllowedProviders.Count > 0 || AllowedEndpointHosts.Count > 0;
}
