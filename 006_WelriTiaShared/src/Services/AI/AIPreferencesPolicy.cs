using System;
using System.Collections.Generic;
using System.Linq;

#nullable enable

namespace WelriTia.Shared.Services.AI
{
    /// <summary>What <see cref="IAIPreferencesPolicy.Resolve"/> decided, and what the UI must reflect.</summary>
    internal sealed class EffectiveAIPreferences
    {
        public EffectiveAIPreferences(
            AIPreferences value,
            IReadOnlySet<string> lockedFields,
            IReadOnlyList<AiPolicyViolation> violations,
            bool providerLockedToNone)
        {
            Value = value;
            LockedFields = lockedFields;
            Violations = violations;
            _providerLockedToNone = providerLockedToNone;
        }

        /// <summary>
        /// Whether the policy pins the provider to <c>None</c>. Disabling AI entirely is a
        /// satisfied policy, not a failed one, so <see cref="BlockedReason"/> says so separately.
        /// </summary>
        private readonly bool _providerLockedToNone;

        /// <summary>The preferences with the policy applied.</summary>
        public AIPreferences Value { get; }

        /// <summary>The policy-supplied fields — the UI disables exactly these.</summary>
        public IReadOnlySet<string> LockedFields { get; }

        /// <summary>The policy violations found while resolving.</summary>
        public IReadOnlyList<AiPolicyViolation> Violations { get; }

        /// <summary>
        /// Field names are matched by nameof with ordinal comparison, so entries in LockedFields
        /// must spell the AIPreferences property names exactly.
        /// </summary>
        public bool IsProviderLocked => LockedFields.Contains(nameof(AIPreferences.Provider));
        public bool IsEndpointLocked => LockedFields.Contains(nameof(AIPreferences.Endpoint));
        public bool IsModelLocked => LockedFields.Contains(nameof(AIPreferences.Model));
        public bool IsOrganizationIdLocked => LockedFields.Contains(nameof(AIPreferences.OrganizationId));
        public bool IsProjectIdLocked => LockedFields.Contains(nameof(AIPreferences.ProjectId));

        /// <summary>
        /// Any single violation blocks. Resolve has already forced Provider to None in that case.
        /// </summary>
        public bool IsBlocked => Violations.Count > 0;

        /// <summary>
        /// The violation messages when blocked; otherwise a dedicated sentence when the policy
        /// disables AI entirely, or <see langword="null"/>.
        /// </summary>
        public string? BlockedReason => IsBlocked
            ? string.Join(" ", Violations.Select(v => v.Message))
            // Disabling AI entirely is a satisfied policy, not a failed one, so it gets its own
            // sentence rather than the generic explanation.
            : _providerLockedToNone ? Localization.Strings.PolicyProviderDisabled : null;
    }

    /// <summary>
    /// The single place that decides what a managed AI Provider Settings policy means for
    /// the values the machine is about to use. It overlays values rather than disabling
    /// features: a managed policy may constrain and may pin, and every resulting value is
    /// checked against the constraints.
    /// </summary>
    internal sealed class AIPreferencesPolicy : IAIPreferencesPolicy
    {
        private readonly IPolicies _policies;

        public AIPreferencesPolicy(IPolicies policies)
        {
            _policies = policies;
        }

        /// <summary>
        /// The steps run in this order: copy, pin provider, overlay fields, validate, fail closed.
        /// Validation runs on the overlaid values, so a policy-supplied endpoint is checked against
        /// the allowed hosts too.
        /// </summary>
        public EffectiveAIPreferences Resolve(AIPreferences user)
        {
            var policy = _policies.AiProviderPolicy;
            // Changes here never reach the caller's saved preferences.
            var value = Clone(user);
            var locked = new HashSet<string>(StringComparer.Ordinal);
            var violations = new List<AiPolicyViolation>();

            // A malformed provider value pins nothing. The violation then forces Provider to None
            // below.
            if (policy.ProviderMalformed)
            {
                violations.Add(new(AiPolicyViolationKind.ProviderPolicyMalformed, Localization.Strings.PolicyProviderValueInvalid));
                // Malformed is managed: the reason is machine-caused and not clearable.
                locked.Add(nameof(AIPreferences.Provider));
            }
            else if (policy.Provider is { } provider)
            {
                value.Provider = provider;
                locked.Add(nameof(AIPreferences.Provider));
            }

            // A null policy value means the field is unmanaged. An empty string is still applied
            // and locked.
            Overlay(policy.Endpoint, nameof(AIPreferences.Endpoint), v => value.Endpoint = v, locked);
            Overlay(policy.Model, nameof(AIPreferences.Model), v => value.Model = v, locked);

            Overlay(policy.OrganizationId, nameof(AIPreferences.OrganizationId), v => value.OrganizationId = v, locked);
            Overlay(policy.ProjectId, nameof(AIPreferences.ProjectId), v => value.ProjectId = v, locked);

            // Checks are skipped when the provider is None, so a disabled chat never reports a
            // violation.
            if (value.Provider != AIProvider.None)
            {
                CheckProviderAllowed(policy, value.Provider, violations);
                CheckEndpointAllowed(policy, value.Endpoint, violations);
                CheckEndpointPresent(policy, value, violations);
            }

            // Only Provider is reset. The other overlaid values and the locks stay as resolved.
            if (violations.Count > 0)
            {
                // Fail closed: the chat is disabled while the policy is violated.
                value.Provider = AIProvider.None;
            }

            // True only when the policy itself pins None. A user who picks None gets a null
            // BlockedReason.
            return new EffectiveAIPreferences(
                value,
                locked,
                violations,
                providerLockedToNone: policy.Provider == AIProvider.None);
        }

        private static void Overlay(string? policyValue, string fieldName, System.Action<string?> apply, HashSet<string> locked)
        {
            if (policyValue is null) return;
            apply(policyValue);
            locked.Add(fieldName);
        }

        /// <summary>
        /// The check compares enum names such as "AzureOpenAI" against the allowed list.
        /// </summary>
        private static void CheckProviderAllowed(AiProviderPolicy policy, AIProvider provider, List<AiPolicyViolation> violations)
        {
            // An empty list constrains nothing.
            if (policy.AllowedProviders.Count == 0) return;

            // A provider pinned by the policy itself is always permitted.
            if (policy.Provider == provider) return;

            // The provider names are compared case-insensitively.
            if (!policy.AllowedProviders.Any(name => string.Equals(name, provider.ToString(), StringComparison.OrdinalIgnoreCase)))
            {
                violations.Add(new(
                    AiPolicyViolationKind.ProviderNotAllowed,
                    string.Format(Localization.Strings.PolicyProviderNotAllowed, provider.GetDisplayName())));
            }
        }

        private static void CheckEndpointAllowed(AiProviderPolicy policy, string? endpoint, List<AiPolicyViolation> violations)
        {
            // With no host list there is nothing to check. A blank endpoint is not checked here:
            // its absence is a CheckEndpointPresent or IsConfigured matter.
            if (policy.AllowedEndpointHosts.Count == 0 || string.IsNullOrWhiteSpace(endpoint)) return;

            // The endpoint must parse as an absolute URI whose host type is recognised.
            if (!Uri.TryCreate(endpoint.Trim(), UriKind.Absolute, out var uri) || uri.HostNameType == UriHostNameType.Unknown)
            {
                violations.Add(new(
                    AiPolicyViolationKind.EndpointNotAUrl,
                    string.Format(Localization.Strings.PolicyProviderEndpointInvalid, endpoint.Trim())));
                // Returning here keeps an unparsable endpoint to a single violation and skips the
                // host check.
                return;
            }

            if (!IsHostAllowed(uri, policy.AllowedEndpointHosts))
            {
                violations.Add(new(
                    AiPolicyViolationKind.EndpointHostNotAllowed,
                    string.Format(Localization.Strings.PolicyProviderEndpointHostNotAllowed, uri.Host)));
            }
        }

        /// <summary>
        /// This applies only when the policy pins the provider. A user-chosen AzureOpenAI without
        /// an endpoint just stays unconfigured. A policy-supplied endpoint satisfies the check
        /// because it runs on the overlaid value.
        /// </summary>
        private static void CheckEndpointPresent(AiProviderPolicy policy, AIPreferences value, List<AiPolicyViolation> violations)
        {
            // Azure and Custom both build their request URL from Endpoint, so a policy that
            // pins either provider without an endpoint is unusable.
            if (policy.Provider is not (AIProvider.AzureOpenAI or AIProvider.Custom)) return;
            if (!string.IsNullOrWhiteSpace(value.Endpoint)) return;

            violations.Add(new(
                AiPolicyViolationKind.EndpointMissing,
                string.Format(Localization.Strings.PolicyProviderEndpointMissing, policy.Provider.Value.GetDisplayName())));
        }

        /// <summary>
        /// Exact host (case-insensitive), with both the <c>Host</c> and <c>IdnHost</c> spellings
        /// of the URI accepted, and <c>*.suffix</c> for subdomains. A wildcard does not match
        /// its bare suffix: <c>*.openai.com</c> is not <c>openai.com</c>.
        /// </summary>
        private static bool IsHostAllowed(Uri uri, IReadOnlyList<string> allowedHosts)
        {
            // IdnHost is the ASCII (punycode) form of an internationalised host. When it equals
            // Host, that one spelling is tested once.
            var candidates = string.Equals(uri.Host, uri.IdnHost, StringComparison.OrdinalIgnoreCase)
                ? new[] { uri.Host }
                : new[] { uri.Host, uri.IdnHost };

            foreach (var entry in allowedHosts)
            {
                // A trailing FQDN dot names the same host, so it is trimmed from the entry.
                var trimmed = entry.Trim().TrimEnd('.');
                // Blank entries, including a lone ".", are skipped rather than matching anything.
                if (trimmed.Length == 0) continue;

                if (trimmed.StartsWith("*.", StringComparison.Ordinal))
                {
                    // The suffix keeps its leading dot. For example, "*.openai.com" gives
                    // ".openai.com", which matches "api.openai.com" but not "openai.com" or
                    // "evilopenai.com".
                    var suffix = trimmed[1..];
                    // The suffix must hold more than the leading dot.
                    if (suffix.Length > 1 && candidates.Any(h => h.EndsWith(suffix, StringComparison.OrdinalIgnoreCase)))
                        return true;
                }
                else if (candidates.Any(h => string.Equals(h, trimmed, StringComparison.OrdinalIgnoreCase)))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The user preferences are copied, never mutated.
        /// </summary>
        private static AIPreferences Clone(AIPreferences user)
        {
            var clone = new AIPreferences();
            // This is a shallow copy of every public read/write property, so a property added
            // later is copied without editing this method. Get-only members such as EffectiveModel
            // are skipped.
            foreach (var p in typeof(AIPreferences).GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
            {
                // Indexers are excluded because GetValue would need index arguments.
                if (p.CanRead && p.CanWrite && p.GetIndexParameters().Length == 0)
                    p.SetValue(clone, p.GetValue(user));
            }
            return clone;
        }
    }
}
