/*
 * Adds an awaitable, cancellable open to the standard IDbConnection contract.
 */
using System.Data;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Services.Connectivity;

internal interface IAsyncDbConnection : IDbConnection
{
    Task OpenAsync(CancellationToken cancellationToken);
}
