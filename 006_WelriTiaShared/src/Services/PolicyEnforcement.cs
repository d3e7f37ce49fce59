/*
 * Decides whether governed AI features and unsafe-script blocking are blocked on this machine.
 * Each is blocked when its enterprise policy names are present while the EnterprisePolicies
 * feature switch is off. Both flags are computed in the constructor and, when a change notifier is
 * supplied, recomputed on every switch change, raising Changed only if either flag flipped.
 */
using System;
using System.Linq;
using WelriTia.Shared.Localization;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Shared-layer implementation of IPolicyEnforcement. An unlicensed machine must
    /// fail CLOSED on governed AI administrator policy, not silently degrade to a user fallback.
    /// </summary>
    internal sealed class PolicyEnforcement : IPolicyEnforcement
    {
        private readonly IPolicies _policies;
        private readonly IFeatureSwitchService _featureSwitches;
        // Re-evaluated whenever the feature switches change.
        private bool _blocked;
        private bool _scriptsBlocked;

        /// <param name="changeNotifier">Re-evaluates when the feature switches change.</param>
        public PolicyEnforcement(IPolicies policies, IFeatureSwitchService featureSwitches,
            IFeatureSwitchChangeNotifier changeNotifier = null)
        {
            _policies = policies;
            _featureSwitches = featureSwitches;
            _blocked = Evaluate();
            _scriptsBlocked = EvaluateScripts();
            if (changeNotifier != null)
                changeNotifier.FeatureSwitchesChanged += (_, _) => Reevaluate();
        }

        public bool AiBlockedByUnlicensedPolicy => _blocked;
        public bool ScriptsBlockedByUnlicensedPolicy => _scriptsBlocked;
        public string BlockedMessage => Strings.AiPoliciesRequireEnterpriseEdition;

        public event EventHandler Changed;

        /// <summary>
        /// True when any enterprise policy name is in effect and the switch is off; for example, a
        /// present MaxBpaAccess with the switch off gives true.
        /// </summary>
        private bool Evaluate() => _policies.HasEnterprisePolicies && !_featureSwitches.EnterprisePolicies;

        /// <summary>
        /// Checks only whether the name BlockUnsafeScripts is in the list, not the value it holds.
        /// </summary>
        private bool EvaluateScripts() =>
            _policies.EnterprisePolicyNamesInEffect.Contains("BlockUnsafeScripts") &&
            !_featureSwitches.EnterprisePolicies;

        private void Reevaluate()
        {
            var blocked = Evaluate();
            var scriptsBlocked = EvaluateScripts();
            // Returning early here keeps Changed from firing when neither flag moved.
            if (blocked == _blocked && scriptsBlocked == _scriptsBlocked) return;
            _blocked = blocked;
            _scriptsBlocked = scriptsBlocked;
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }
}
