/*
 * Resolves a cluster address as a Uri asynchronously; callers may omit the cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace WelriTia.Shared.Infrastructure.Fabric;

internal interface IClusterResolver
{
    Task<Uri> ResolveClusterUriAsync(CancellationToken cancellationToken = default);
}
