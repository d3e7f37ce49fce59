/*
 * Defines the scope and sign-in outcome enums and the contract for an Azure AD sign-in service
 * that reports its current token, username and authentication state.
 */
using System.Net.NetworkInformation;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Identity.Client;
using WelriTia.Shared.Services;

namespace WelriTia.Shared.Infrastructure
{
    internal enum AzureAdScope
    {
        /// <summary>
        /// This is the enum's zero value, so an uninitialised scope reads as Unspecified.
        /// </summary>
        Unspecified,
        PowerBI,
        Databricks
    }

    internal enum SignInStatus
    {
        Success,
        Cancelled,
        Failed
    }

    internal interface IAzureAdAuthenticationService
    {
        SignInResult SafeSignIn(string userPrincipalName);
        Task<SignInResult> SafeSignInAsync(string userPrincipalName, CancellationToken cancellationToken = default);
        AzureAdScope Scope { get; set; }
        string CurrentAccessToken { get; }
        string CurrentUsername { get; }
        bool IsAuthenticated { get; }
        string AuthenticationDialogTitle { get; set; }
    }
}
