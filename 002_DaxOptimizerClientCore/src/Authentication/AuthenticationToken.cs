/*
 * Wraps either an MSAL authentication result or a raw authorization header string as a token; only
 * the MSAL form carries user, account and expiry data.
 */
namespace Dax.Optimizer.Client.Core.Authentication
{
    using Microsoft.Identity.Client;
    using System;
    using System.Net.Http.Headers;
    using System.Security.Claims;

    internal class AuthenticationToken : IAuthenticationToken
    {
        private static readonly TimeSpan AccessTokenExpirationBuffer = TimeSpan.FromMinutes(1);

        public AuthenticationToken(AuthenticationResult authenticationResult)
            : this(authenticationResult.CreateAuthorizationHeader())
        {
            User = authenticationResult.ClaimsPrincipal;
            AccessToken = authenticationResult.AccessToken;
            TenantId = authenticationResult.TenantId;
            UserName = authenticationResult.Account?.Username;
            Identifier = authenticationResult.Account?.HomeAccountId?.Identifier;
            ExpiresOn = authenticationResult.ExpiresOn;
        }

        /// <summary>
        /// Splits the header into scheme and parameter; AuthenticationHeaderValue.Parse throws
        /// FormatException on a malformed string.
        /// </summary>
        public AuthenticationToken(string authorizationHeader)
        {
            AuthorizationHeader = AuthenticationHeaderValue.Parse(authorizationHeader);
        }

        public AuthenticationHeaderValue? AuthorizationHeader { get; }

        public ClaimsPrincipal? User { get; }

        public string? AccessToken { get; }

        public string? TenantId { get; }

        public string? UserName { get; }

        public string? Identifier { get; }

        public DateTimeOffset? ExpiresOn { get; }

        /// <summary>
        /// A token without ExpiresOn, such as one built from a header alone, never expires;
        /// otherwise, one that expires within a minute already counts as expired, e.g. 30 seconds
        /// left is expired and 90 seconds is not.
        /// </summary>
        public bool IsExpired => (ExpiresOn != null) && (ExpiresOn < DateTimeOffset.UtcNow.Add(AccessTokenExpirationBuffer));
    }
}
