using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.AI;

/// <summary>
/// Resolves the model IDs to offer for a given provider.
/// </summary>
internal interface IModelCatalogService
{
    /// <summary>
    /// Returns the model IDs known for the given provider.
    /// </summary>
    IReadOnlyList<string> GetModelsForProvider(AIProvider provider);

    /// <summary>
    /// Returns the model IDs for the given provider, asynchronously.
    /// </summary>
    Task<IReadOnlyList<string>> GetModelsForProviderAsync(AIProvider provider, CancellationToken cancellationToken = default);

    /// <summary>
    /// Returns the cached model IDs for the given provider.
    /// </summary>
    Task<IReadOnlyList<string>> GetCachedModelsForProviderAsync(AIProvider provider, CancellationToken cancellationToken = default);

    /// <summary>
    /// Resolves the token limits for a model.
    /// </summary>
    ModelLimits GetModelLimits(AIProvider provider, string modelId);
}
