using Newtonsoft.Json;
using System;
using System.Text;

namespace WelriTia.Licensing.Client
{
    /// <summary>
    /// Parses and verifies activation keys. A key is a 172-character base64 RSA signature followed
    /// by base64 of the UTF-16 JSON it signs.
    /// </summary>
    public static class ActivationManager
    {
        /// <summary>
        /// Gets the details of an activation key (contained in an activation response) or a raw activation JSON (such as contained in the
        /// auto-backup file). Throws an exception if the activation key has been tampered with or
        /// is otherwise invalid.
        /// </summary>
        /// <param name="activationKeyOrJson"></param>
        /// <returns></returns>
        public static ActivationInfoBase GetActivationInfo(string activationKeyOrJson)
        {
            var key = GetActivationKey(activationKeyOrJson);
            // 172 chars is the base64 length of a 1024-bit signature (128 bytes). Shorter input
            // throws ArgumentOutOfRangeException.
            var signature = key.Substring(0, 172);
            var json64 = key.Substring(172);

            // Decoded as UTF-16 because that is the encoding VerifyData signs over; using another
            // encoding makes every key fail verification.
            var activationJson = Encoding.Unicode.GetString(Convert.FromBase64String(json64));
            // The signature is checked before deserializing, so tampered JSON is never parsed.
            if (!StringCipher.VerifyData(activationJson, signature)) throw new ActivationFailedException();

            try
            {
                return JsonConvert.DeserializeObject<ActivationInfo>(activationJson);
            }
            catch
            {
                // If the full shape fails, e.g. an unknown LicenseType name, the caller still gets
                // at least the version.
                return JsonConvert.DeserializeObject<ActivationInfoBase>(activationJson);
            }
        }

        /// <summary>
        /// If the provided <paramref name="activationKeyOrJson"/> is the JSON of an activation response from the Licensing Server, this method will
        /// extract the Activation Key from it. If the provided input is the plain Activation Key, it will be returned as is.
        /// </summary>
        /// <param name="activationKeyOrJson"></param>
        /// <returns></returns>
        public static string GetActivationKey(string activationKeyOrJson)
        {
            try
            {
                // A plain key is not valid JSON and throws, falling through to return the input
                // unchanged.
                var activationResponse = JsonConvert.DeserializeObject<ActivationResponse>(activationKeyOrJson);
                // Valid JSON without an ActivationKey field returns null here instead of the
                // input.
                return activationResponse.ActivationKey;
            }
            catch { }
            return activationKeyOrJson;
        }
    }

    public class ActivationFailedException : Exception
    {
    }
}
