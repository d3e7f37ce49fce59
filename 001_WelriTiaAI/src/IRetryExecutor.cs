/*
 * Declares running a value-producing async operation under a cancellation token and returning its
 * result.
 */
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.AI
{
    internal interface IRetryExecutor
    {
        Task<T> ExecuteAsync<T>(System.Func<Task<T>> operation, CancellationToken cancellationToken);
    }
}
