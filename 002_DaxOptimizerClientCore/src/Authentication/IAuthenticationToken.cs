/*
 * Read-only view of an acquired credential: a ready HTTP authorization header, nullable identity
 * and expiry fields, and an expiry flag the strategies check to decide when to fetch a new token.
 */
namespace Dax.Optimizer.Client.Core.Authentication
{
    using System;
    using System.Net.Http.Headers;
    using System.Security.Claims;

    internal interface IAuthenticationToken
    {
        public AuthenticationHeaderValue? AuthorizationHeader { get; }

        public ClaimsPrincipal? User { get; }

        public string? AccessToken { get; }

        public string? TenantId { get; }

        public string? UserName { get; }

        public string? Identifier { get; }

        public DateTimeOffset? ExpiresOn { get; }

        public bool IsExpired { get; }
    }
}
