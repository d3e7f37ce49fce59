/*
 * Explicit numbering: None 0, UserOAuth 1, ServicePrincipalSecret 3, PersonalAccessToken 5.
 */
namespace Dax.Optimizer.Client.Core.Authentication
{
    public enum AuthenticationType
    {
        None,

        UserOAuth,

        ServicePrincipalSecret = 3,

        PersonalAccessToken = 5
    }
}
