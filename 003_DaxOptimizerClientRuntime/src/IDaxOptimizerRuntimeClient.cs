/*
 * Declares what a runtime client exposes: nine operation-group properties that share one
 * connection, plus calls to connect to an environment, disconnect, and switch impersonation on or
 * off. Callers connect first and then reach each group through its property.
 */
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Runtime.Operations;

namespace Dax.Optimizer.Client.Runtime
{
    /// <summary>
    /// The runtime client's surface: the operation groups over one connection.
    /// </summary>
    public interface IDaxOptimizerRuntimeClient
    {
        IAccountOperations Account { get; }

        IContractOperations Contract { get; }

        IJobOperations Job { get; }

        ILicenseOperations License { get; }

        IModelOperations Model { get; }

        IRecommendationOperations Recommendation { get; }

        ISampleOperations Sample { get; }

        IVpaxOperations Vpax { get; }

        IWorkspaceOperations Workspace { get; }

        /// <summary>
        /// The cancellation token is optional here, while DisconnectAsync and the impersonation
        /// calls take none.
        /// </summary>
        Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken = default);

        Task DisconnectAsync();

        void Impersonate(string impersonationKey);

        void UndoImpersonate();
    }
}
