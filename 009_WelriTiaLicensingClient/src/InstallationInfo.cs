/*
 * Gathers a snapshot of the machine and the installed build into a record with one-letter JSON
 * keys, and can turn that record into an encrypted string. Collect takes the machine hash and name
 * from TestEnvironment when they are set, and otherwise from the real machine. Encrypt serializes
 * the record with Json.NET and hands the text to StringCipher.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Text;

namespace WelriTia.Licensing.Client
{
    public class InstallationInfo
    {
        public static InstallationInfo Collect(Version welriTiaBuild, ILicenseRegistryService licenseRegistryService)
        {
            return new InstallationInfo
            {
                // Machine:
                MachineHash = TestEnvironment.MachineHash ?? MachineInfo.GetMachineHash(),
                MachineName = TestEnvironment.MachineName ?? Environment.MachineName,
                MachineOS = Environment.OSVersion.ToString(),
                // WelriTia:
                WelriTiaBuild = welriTiaBuild,
                WelriTiaInstalled = licenseRegistryService.InstallationDate,
            };
        }

        [JsonProperty("h")]
        public string MachineHash { get; set; }

        [JsonProperty("m")]
        public string MachineName { get; set; }

        [JsonProperty("o")]
        public string MachineOS { get; set; }

        [JsonProperty("t")]
        [JsonConverter(typeof(VersionConverter))]
        public Version WelriTiaBuild { get; set; }

        /// <summary>
        /// Read back as DateTime binary form by WelriTiaInstalledDate through DateTime.FromBinary.
        /// </summary>
        [JsonProperty("d")]
        public long WelriTiaInstalled { get; set; }

        [JsonIgnore]
        public System.DateTime WelriTiaInstalledDate => System.DateTime.FromBinary(WelriTiaInstalled);

        internal static string Encrypt(InstallationInfo installation)
        {
            // The JSON keeps the short JsonProperty names "h", "m", "o", "t" and "d" before
            // encryption.
            return StringCipher.Encrypt(JsonConvert.SerializeObject(installation), Encoding.ASCII.GetString(InstallationInfo.HashBytes.GetHashBytes()));
        }

        private class HashBytes
        {
            public static byte[] GetHashBytes()
            {
                return new byte[32];
            }
        }
    }
}
