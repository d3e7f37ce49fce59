/*
 * Turns an activation key, or a JSON activation response that wraps one, into activation info.
 * GetActivationKey unwraps the response if it parses. GetActivationInfo then splits the key,
 * decodes its Base64 UTF-16 tail, checks that text against the leading part with
 * StringCipher.VerifyData, and deserializes it.
 */
using Newtonsoft.Json;
using System;
using System.Text;

namespace WelriTia.Licensing.Client
{
    public static class ActivationManager
    {
        public static ActivationInfoBase GetActivationInfo(string activationKeyOrJson)
        {
            var activationKey = GetActivationKey(activationKeyOrJson);
            // The first 172 characters are the part checked against; a shorter key makes Substring
            // throw.
            var licenseKey = activationKey.Substring(0, 172);
            var data = activationKey.Substring(172);
            var json = Encoding.Unicode.GetString(Convert.FromBase64String(data));
            if (!StringCipher.VerifyData(json, licenseKey))
                throw new ActivationFailedException();

            // If parsing as ActivationInfo throws, the text is parsed as the base type instead.
            try { return JsonConvert.DeserializeObject<ActivationInfo>(json); }
            catch { }
            return JsonConvert.DeserializeObject<ActivationInfoBase>(json);
        }

        public static string GetActivationKey(string activationKeyOrJson)
        {
            var settings = new JsonSerializerSettings { ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor };
            // Any parse failure, or a null result whose ActivationKey read throws, lands in the
            // catch, so the input is returned as a raw key.
            try { return JsonConvert.DeserializeObject<ActivationResponse>(activationKeyOrJson, settings).ActivationKey; }
            catch { }
            return activationKeyOrJson;
        }
    }
}
