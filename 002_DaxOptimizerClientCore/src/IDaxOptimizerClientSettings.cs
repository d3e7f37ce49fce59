/*
 * Client configuration contract: fixed authentication type and credentials, plus the browser
 * choice and UI synchronization context for interactive sign-in.
 */
namespace Dax.Optimizer.Client.Core;

using Dax.Optimizer.Client.Core.Authentication;
using System.Threading;

public interface IDaxOptimizerClientSettings
{
    AuthenticationType AuthenticationType { get; }

    string? ClientId { get; }

    string? ClientSecret { get; }

    bool UseSystemBrowserForAuthentication { get; set; }

    SynchronizationContext SynchronizationContext { get; set; }
}
