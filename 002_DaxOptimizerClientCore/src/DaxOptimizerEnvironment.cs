/*
 * Describes a service endpoint and the identity-provider application settings MSAL uses to sign in
 * against it.
 */
namespace Dax.Optimizer.Client.Core;

public class DaxOptimizerEnvironment : IDaxOptimizerEnvironment
{
    public string? Name { get; set; }

    public string? Description { get; set; }

    public string? ServiceUri { get; set; }

    public string? ClientId { get; set; }

    public string? AuthorityUri { get; set; }

    public string? RedirectUri { get; set; }

    public string[]? Scopes { get; set; }

    /// <summary>
    /// One shared mutable instance: setting a property on it changes it for every holder, and the
    /// environment variable is read only once, when the type is initialized.
    /// </summary>
    public static readonly DaxOptimizerEnvironment Default = new()
    {
        ClientId = "00000000-0000-0000-0000-000000000000",
        AuthorityUri = "https://account.identity.example/tfp/00000000-0000-0000-0000-000000000000/b2c_1a_optsignupsignin",
        RedirectUri = "http://localhost",
        Scopes = new[] { "https://tenant.identity.example/00000000-0000-0000-0000-000000000000/Model.Optimize" },
        // The licensing API; the environment variable points it at another service, such as the
        // local stand-in.
        ServiceUri = System.Environment.GetEnvironmentVariable("DAX_OPTIMIZER_SERVICE_URI") ?? "https://licensing.api.service.example/api"
    };
}
