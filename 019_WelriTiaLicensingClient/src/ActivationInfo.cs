using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace WelriTia.Licensing.Client
{
    /// <summary>
    /// Only the version field, used as a fallback when the full info cannot be deserialized.
    /// </summary>
    public class ActivationInfoBase
    {
        ///<summary>
        ///Version
        ///</summary>
        [JsonProperty("v")]
        public int Version { get; set; }
    }

    /// <summary>
    /// Payload of a signed activation key. Single-letter JSON names keep the key short; renaming
    /// one breaks parsing of existing keys.
    /// </summary>
    public class ActivationInfo : ActivationInfoBase
    {
        /// <summary>
        /// The minimum version of the application that the activation instructions is valid for.
        /// If null, the activation is valid for all versions.
        /// </summary>
        [JsonProperty("b")]
        [JsonConverter(typeof(VersionConverter))]
        public Version WelriTiaVersion { get; set; }

        [JsonProperty("e")]
        public string Email { get; set; }
        /// <summary>
        /// ShouldSerialize methods are honoured by Newtonsoft.Json: empty or whitespace values are
        /// left out of the JSON, which keeps keys short.
        /// </summary>
        public bool ShouldSerializeEmail() => !String.IsNullOrWhiteSpace(Email);
        [JsonProperty("n")]
        public string Name { get; set; }
        public bool ShouldSerializeName() => !String.IsNullOrWhiteSpace(Name);
        [JsonProperty("o")]
        public string Organization { get; set; }
        public bool ShouldSerializeOrganization() => !String.IsNullOrWhiteSpace(Organization);

        /// <summary>
        /// Note that this is in UTC, since server and clients may be in different timezones
        /// </summary>
        [JsonProperty("x")]
        public DateTime? Expiry { get; set; }
        /// <summary>
        /// A null expiry is omitted from the JSON rather than written as null.
        /// </summary>
        public bool ShouldSerializeExpiry() => Expiry.HasValue;

        /// <summary>
        /// This is when the next validation check should be performed to check whether the license has been invalidated. Note that this is in UTC, since server and clients may be in different timezones
        /// </summary>
        [JsonProperty("c")]
        public DateTime? NextValidation { get; set; }
        public bool ShouldSerializeNextValidation() => NextValidation.HasValue;
        /// <summary>
        /// Description, type, support flag and installation counts are always serialized, even when
        /// default.
        /// </summary>
        [JsonProperty("l")]
        public string LicenseDescription { get; set; }
        [JsonProperty("t")]
        public LicenseType Type { get; set; }
        [JsonProperty("ds")]
        public bool DedicatedSupport { get; set; }
        [JsonProperty("d")]
        public string CustomData { get; set; }
        [JsonProperty("i")]
        public int InstallationsInUse { get; set; }
        [JsonProperty("s")]
        public int MaxInstallations { get; set; }
        /// <summary>
        /// Hash of the machine the activation was issued for.
        /// </summary>
        [JsonProperty("z")]
        public string MachineHash { get; set; }
        [JsonProperty("do")]
        public string DaxOptimizerRedemptionCode { get; set; }
        /// <summary>
        /// Empty string and null are both omitted here, unlike Email, where whitespace is also
        /// omitted.
        /// </summary>
        public bool ShouldSerializeDaxOptimizerRedemptionCode() => !String.IsNullOrEmpty(DaxOptimizerRedemptionCode);
        public bool ShouldSerializeCustomData() => !String.IsNullOrEmpty(CustomData);
    }
}
