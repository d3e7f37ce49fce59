using System;
using System.Collections.Generic;
using System.Linq;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// A set of named feature switches. A switch that was never set reads as off.
    /// </summary>
    internal sealed class FeatureSwitches
    {
        private readonly Dictionary<string, bool> switches = new(StringComparer.Ordinal);

        public FeatureSwitches()
        {
        }

        /// <summary>Turns on each of <paramref name="enabled"/>.</summary>
        public FeatureSwitches(IEnumerable<string> enabled)
        {
            foreach (var name in enabled) switches[name] = true;
        }

        public bool this[string name]
        {
            get => switches.TryGetValue(name, out var on) && on;
            set => switches[name] = value;
        }

        /// <summary>The names of the switches that are on.</summary>
        public IEnumerable<string> Enabled => switches.Where(s => s.Value).Select(s => s.Key);
    }
}
