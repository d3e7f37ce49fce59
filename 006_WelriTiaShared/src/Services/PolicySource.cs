using System;
using System.Collections.Generic;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Process-wide policy-evaluation context.
    /// </summary>
    internal static class PolicyHost
    {
        /// <summary>
        /// The running product, or null when it has not been established.
        /// </summary>
        public static PolicyProduct? Product { get; set; }
    }

    /// <summary>
    /// One policy value exactly as read from a layer, BEFORE any validity interpretation
    /// (coercion, range checks, tool-name filtering). A consumer may ignore a raw value for its
    /// own reasons (wrong shape, out of range, unreadable) without the raw value ceasing to exist.
    /// </summary>
    internal readonly record struct PolicyRawValue(object Value, PolicyHive Hive, string KeyPath);

    /// <summary>One layer's full content (value name -> raw value).</summary>
    internal sealed record PolicyLayer(
        PolicyHive Hive,
        string KeyPath,
        IReadOnlyDictionary<string, object> Values)
    {
        /// <summary>Convenience constructor: value names are matched case-insensitively.</summary>
        public PolicyLayer(PolicyHive hive, string keyPath, params (string Name, object Value)[] values)
            : this(hive, keyPath, ToDictionary(values)) { }

        private static Dictionary<string, object> ToDictionary((string Name, object Value)[] values)
        {
            var dict = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // Names that differ only in case do not throw; the later one wins, so (McpPort, 1)
            // followed by (mcpport, 2) keeps 2.
            foreach (var (name, value) in values) dict[name] = value;
            return dict;
        }
    }

    /// <summary>
    /// A policy source over ordered layers of name→value.
    /// </summary>
    internal sealed class LayeredPolicySource : IPolicySource
    {
        private readonly IReadOnlyList<PolicyLayer> _layers;

        public LayeredPolicySource(IReadOnlyList<PolicyLayer> layers) { _layers = layers; }
        public LayeredPolicySource(params PolicyLayer[] layers) : this((IReadOnlyList<PolicyLayer>)layers) { }

        public PolicyRawValue? TryGet(string name)
        {
            foreach (var layer in _layers)
            {
                if (!TryGetIgnoreCase(layer.Values, name, out var value)) continue;
                // The FIRST layer holding the name wins, even when its value later
                // fails the consumer's validity checks.
                return new PolicyRawValue(value, layer.Hive, layer.KeyPath);
            }
            // Null means no layer holds the name, and callers treat that as no policy.
            return null;
        }

        private static bool TryGetIgnoreCase(IReadOnlyDictionary<string, object> values, string name, out object value)
        {
            // Exact lookup comes first, and the scan below only matters for dictionaries with a
            // case-sensitive comparer. If several keys differ only in case, the first one in
            // enumeration order wins.
            if (values.TryGetValue(name, out value)) return true;
            foreach (var (key, candidate) in values) // case fallback for foreign-cased sources
                if (string.Equals(key, name, StringComparison.OrdinalIgnoreCase))
                {
                    value = candidate;
                    return true;
                }
            value = null;
            return false;
        }

        /// <summary>Contributes nothing.</summary>
        public static LayeredPolicySource Empty { get; } = new LayeredPolicySource(Array.Empty<PolicyLayer>());
    }
}
