/*
 * Settable description of a target service and the identity application used to obtain its tokens.
 */
namespace Dax.Optimizer.Client.Core;

public interface IDaxOptimizerEnvironment
{
    string? Name { get; set; }

    string? Description { get; set; }

    string? ServiceUri { get; set; }

    string? ClientId { get; set; }

    string? AuthorityUri { get; set; }

    string? RedirectUri { get; set; }

    string[]? Scopes { get; set; }
}
