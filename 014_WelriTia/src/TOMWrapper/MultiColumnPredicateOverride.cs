/*
 * Three-valued setting that Newtonsoft.Json writes and reads as member names, not numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelriTia.TOMWrapper{
    [JsonConverter(typeof(StringEnumConverter))]
    public enum MultiColumnPredicateOverride
    {
        Default,
        Always,
        Never
    }
}
