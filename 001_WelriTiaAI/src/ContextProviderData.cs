/*
 * Carries the model-summary flag saved and restored by the context provider.
 */
namespace WelriTia.AI;

internal sealed record ContextProviderData(bool IncludeModelSummary);
