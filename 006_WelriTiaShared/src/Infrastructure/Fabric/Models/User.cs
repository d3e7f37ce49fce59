/*
 * Immutable record of a user's names, email address and principal name.
 */
namespace WelriTia.Shared.Infrastructure.Fabric.Models;

record User
    (
    string GivenName,
    string FamilyName,
    string EmailAddress,
    string UserPrincipalName
    );
