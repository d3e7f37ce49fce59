/*
 * Base type whose version number is serialized under JSON key "v".
 */
using Newtonsoft.Json;
using System;

namespace WelriTia.Licensing.Client
{
    public class ActivationInfoBase
    {
        [JsonProperty("v")]
        public int Version { get; set; }
    }
}
