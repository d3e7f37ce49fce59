/*
 * Reads license capabilities from the custom data string attached to a license, a
 * semicolon-separated list of tokens, combined in some cases with the license type. Each check
 * splits the list, trims every token and looks for an exact token match, so the keys in
 * CustomDataKeys are matched whole, never as substrings.
 */
using System;
using System.Linq;

namespace WelriTia.Licensing.Client
{
    internal static class CustomDataKeys
    {
        public const string DaxOptimizerCustomDataPromo = "DAXO-P";
        public const string DaxOptimizerCustomData = "DAXO";
        public const string DaxOptimizerCustomDataNoAccess = "NO-DAXO";
        public const string AllowAnyXmlaEndpoint = "ANYXMLA";
        public const string NGO = "X001";
        public const string Educational = "X002";
        public const string NonProfit = "X003";
        public const string CustomTitle = "X004:";
    }

    public static class LicenseHelper
    {
        /// <summary>
        /// Matching ignores case, and a null customData yields false; for example " x001 ; ANYXMLA"
        /// contains both X001 and ANYXMLA, while "X0011" matches neither.
        /// </summary>
        private static bool ContainsKey(this string customData, string key) => customData?.Split(";", StringSplitOptions.TrimEntries)
            .Contains(key, StringComparer.OrdinalIgnoreCase) ?? false;
        public static ThirdPartyServiceEligibility GetDaxOptimizerEligibility(LicenseType type, string customData)
        {
            // The branches are ordered: the NoAccess token wins over every other token, then the
            // Promo token, then the Enterprise type or the plain token; a list holding both the
            // NoAccess and Promo tokens therefore gives Never.
            if(customData.ContainsKey(CustomDataKeys.DaxOptimizerCustomDataNoAccess))
            {
                // Explicitly denied DAX Optimizer access
                return ThirdPartyServiceEligibility.Never;
            }
            else if (customData.ContainsKey(CustomDataKeys.DaxOptimizerCustomDataPromo))
            {
                return ThirdPartyServiceEligibility.Always; // Full access for everyone, regardless of license status, for promotional purpose
            }
            else if (
                type == LicenseType.Enterprise || customData.ContainsKey(CustomDataKeys.DaxOptimizerCustomData)
            ){
                return ThirdPartyServiceEligibility.WhenPaid; // Enterprise license always gets DAX Optimizer access
            }
            else
            {
                return ThirdPartyServiceEligibility.Never; // Standard/Consultancy licenses and Trial users get no access to DAX Optimizer
            }
        }

        public static bool GetAllowAnyXmlaEndpoint(LicenseType type, string customData)
        {
            // Enterprise, Consultancy and both trial types allow any endpoint regardless of custom
            // data; every other type, including Null, needs the ANYXMLA token.
            switch (type)
            {
                case LicenseType.Enterprise:
                case LicenseType.Consultancy:
                case LicenseType.Trial90:
                case LicenseType.Trial30:
                    return true;
                default:
                    return customData.ContainsKey(CustomDataKeys.AllowAnyXmlaEndpoint);
            }
        }

        public static bool IsNGO(string customData) => customData.ContainsKey(CustomDataKeys.NGO);
        public static bool IsEducational(string customData) => customData.ContainsKey(CustomDataKeys.Educational);
        public static bool IsNonProfit(string customData) => customData.ContainsKey(CustomDataKeys.NonProfit);

        /// <summary>
        /// Unlike the other checks, this one matches by prefix with a case-sensitive StartsWith and
        /// returns the first match; "X004:My Title" yields "My Title", and a bare "X004:" returns
        /// true with an empty title. On false the out value is the empty string.
        /// </summary>
        public static bool IsCustomTitle(string customData, out string customTitle)
        {
            customTitle = String.Empty;
            if (String.IsNullOrEmpty(customData)) return false;
            var datacustom = customData.Split(";", StringSplitOptions.TrimEntries);
            foreach (var custom in datacustom)
            {
                if (custom.StartsWith(CustomDataKeys.CustomTitle))
                {
                    customTitle = custom[CustomDataKeys.CustomTitle.Length..];
                    return true;
                }
            }
            return false;
        }
    }
}
