/*
 * Server reply to an activation request, with Status and Reason serialized as enum names rather
 * than numbers.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace WelriTia.Licensing.Client
{
    public enum ActivationStatus { Error, Success }

    public class ActivationResponse
    {
        [JsonConverter(typeof(StringEnumConverter))]
        public ActivationStatus Status { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public ActivationReason Reason { get; set; }
        public string ActivationKey { get; set; }

        /// <summary>
        /// Json.NET calls this to leave ActivationKey out of the output when it is null or empty.
        /// </summary>
        public bool ShouldSerializeActivationKey() => !string.IsNullOrEmpty(ActivationKey);

        protected ActivationResponse()
        { }
    }
}
