/*
 * Declares the licensing client: four operation groups exposed as properties, plus connection and
 * impersonation controls. ConnectAsync comes with and without an explicit environment.
 */
using System.Threading;
using System.Threading.Tasks;
using Dax.Optimizer.Client.Core;
using Dax.Optimizer.Client.Licensing.Operations;

namespace Dax.Optimizer.Client.Licensing;

/// <summary>
/// The licensing client's surface: the operation groups over one connection.
/// </summary>
public interface IDaxOptimizerLicensingClient
{
    IAccountOperations Account { get; }

    IDiscoverOperations Discover { get; }

    IEnvironmentOperations Environment { get; }

    IOrganizationOperations Organization { get; }

    Task ConnectAsync(CancellationToken cancellationToken = default);

    Task ConnectAsync(IDaxOptimizerEnvironment environment, CancellationToken cancellationToken = default);

    Task DisconnectAsync();

    /// <summary>
    /// Impersonate and UndoImpersonate are synchronous and take no cancellation token.
    /// UndoImpersonate needs no key.
    /// </summary>
    void Impersonate(string impersonationKey);

    void UndoImpersonate();
}
