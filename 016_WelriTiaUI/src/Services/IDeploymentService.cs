namespace WelriTia.UI.Services;

using WelriTia.Shared.Services;

/// <summary>
/// Model deployment service.
/// Deploys the model held by an <see cref="IModelManagerService"/>.
/// </summary>
internal interface IDeploymentService
{
    /// <summary>
    /// The model to deploy comes only from the given model manager.
    /// </summary>
    void Deploy(IModelManagerService modelManager);
}
