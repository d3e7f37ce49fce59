/*
 * Names the ways AI provider or endpoint settings can break policy.
 */
namespace WelriTia.Shared.Services.AI
{
    internal enum AiPolicyViolationKind
    {
        ProviderNotAllowed,
        EndpointHostNotAllowed,
        EndpointNotAUrl,
        EndpointMissing,
        ProviderPolicyMalformed,
    }
}
