using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace WelriTia.Licensing.Client
{
    /// <summary>
    /// Server reply to GetRedemptionCode. Enums travel as names under both JSON libraries.
    /// </summary>
    public class RedemptionCodeResponse
    {
        /// <summary>
        /// The third party service that the redemption code is for
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public ThirdPartyService? ThirdPartyService { get; set; }
        /// <summary>
        /// The redemption code itself
        /// </summary>
        public string RedemptionCode { get; set; }
        /// <summary>
        /// Success or not. Use this property to check if the request was fulfilled. If not, check the <see cref="Reason"/>.
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public RedemptionCodeStatus Status { get; set; }
        /// <summary>
        /// Reason for success/failure
        /// </summary>
        [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
        [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
        public RedemptionCodeReason Reason { get; set; }
    }
}
