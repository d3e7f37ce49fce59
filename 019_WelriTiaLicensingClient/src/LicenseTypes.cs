/*
 * Data types for licensing. CheckInConfigEventArgs carries a check-in Config to subscribers.
 * InstallationInfo describes the machine and build, is serialized to JSON with one-letter property
 * names, and is encrypted to form the installation key.
 */
using Newtonsoft.Json;
using System;

namespace WelriTia.Licensing.Client
{
    public class CheckInConfigEventArgs : EventArgs
    {
        public CheckInConfigEventArgs(CheckInConfig config)
        {
            Config = config;
        }

        public CheckInConfig Config { get; }
    }

    public class InstallationInfo
    {
        /// <summary>
        /// Non-null values from TestEnvironment replace the real machine hash and machine name.
        /// </summary>
        public static InstallationInfo Collect(Version welriTiaBuild, ILicenseRegistryService licenseRegistryService)
        {
            return new InstallationInfo
            {
                MachineHash = TestEnvironment.MachineHash ?? MachineInfo.GetMachineHash(),
                MachineName = TestEnvironment.MachineName ?? Environment.MachineName,
                MachineOS = Environment.OSVersion.ToString(),
                WelriTiaBuild = welriTiaBuild,
                WelriTiaInstalled = licenseRegistryService.InstallationDate
            };
        }

        private class HashBytes
        {
            public static byte[] GetHashBytes() => new byte[]
            {
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
                0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00,
            };
        }

        /// <summary>
        /// The JSON names are single letters, so the serialized payload contains h, m, o, t and d
        /// rather than the property names.
        /// </summary>
        [JsonProperty("h")]
        public string MachineHash { get; set; }
        [JsonProperty("m")]
        public string MachineName { get; set; }
        [JsonProperty("o")]
        public string MachineOS { get; set; }
        [JsonProperty("t"), JsonConverter(typeof(Newtonsoft.Json.Converters.VersionConverter))]
        public Version WelriTiaBuild { get; set; }
        [JsonProperty("d")]
        public long WelriTiaInstalled { get; set; }

        /// <summary>
        /// JsonIgnore keeps this derived date out of the serialized payload.
        /// </summary>
        [JsonIgnore]
        public DateTime WelriTiaInstalledDate => DateTime.FromBinary(WelriTiaInstalled);

        internal static string Encrypt(InstallationInfo installation)
        {
            // Serializes to JSON, then encrypts it with a key made from the HashBytes table read
            // as an ASCII string.
            return StringCipher.Encrypt(JsonConvert.SerializeObject(installation), System.Text.Encoding.ASCII.GetString(HashBytes.GetHashBytes()));
        }
    }
}
