/*
 * Holds a profile's override collections; ProfileName is excluded from JSON, so deserialization
 * leaves it null until a caller assigns it.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace WelriTia.Shared.AdvancedRefresh
{
    internal class RefreshOverrideProfile
    {
        public List<OverrideCollection> Overrides { get; set; } = new List<OverrideCollection>();

        [JsonIgnore]
        public string ProfileName { get; set; }
    }
}
