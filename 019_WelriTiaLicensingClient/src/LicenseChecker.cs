/*
 * Holds an offline checksum for license keys, the exception used to signal an incompatible
 * license, and extension methods. The extension methods derive feature eligibility, edition names
 * and window title suffixes from an ActivationInfo.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public static class LicenseChecker
    {
        /// <summary>
        /// Removes dashes, requires exactly 25 characters, and hashes the first 23. The last two
        /// characters must be letters derived from that hash. Example: a hash of 28 gives 28 % 26 =
        /// 2, plus 65 = 'C' at position 23, and 28 / 26 = 1, then 1 % 26 = 1, plus 65 = 'B' at
        /// position 24.
        /// </summary>
        public static bool ValidateKeyHash(string key)
        {
            if (String.IsNullOrEmpty(key))
                return false;
            key = key.Replace("-", "");
            if (key.Length != 25)
                return false;
            var hash = StringCipher.GetDeterministicHashCode(key.Substring(0, 23));
            return key[23] == (char)(hash % 26 + 65) &&
                   key[24] == (char)(hash / 26 % 26 + 65);
        }
    }

    public class UpgradeNeededException : LicensingException
    {
        public UpgradeNeededException(string message) : base(message)
        {
        }
    }

    public static class ActivationInfoExtension
    {
		public static ThirdPartyServiceEligibility GetDaxOptimizerEligibility(this ActivationInfo info)
		{
            // A null activation returns Never, so callers can pass an absent activation.
            if (info == null) return ThirdPartyServiceEligibility.Never;
			return LicenseHelper.GetDaxOptimizerEligibility(info.Type, info.CustomData);
		}

        public static bool GetAllowAnyXmlaEndpoint(this ActivationInfo info)
        {
            if (info == null) return false;
            return LicenseHelper.GetAllowAnyXmlaEndpoint(info.Type, info.CustomData);
		}

        public static string GetEdition(this ActivationInfo activationInfo)
        {
            // Does not check for null. Any type not listed, such as LicenseType.Null, throws
            // NotSupportedException, and GetTitleSuffix's default branch reaches this method too.
            switch (activationInfo.Type)
            {
                case LicenseType.PbiDesktop:
                    return "Desktop Edition";
                case LicenseType.Standard:
                    return "Business Edition";
                case LicenseType.Enterprise:
                    return "Enterprise Edition";
                case LicenseType.Consultancy:
                    return "Consultancy Edition";
                case LicenseType.BetaPreview:
                    return "Preview Edition";
                case LicenseType.Trial30:
                case LicenseType.Trial90:
                    return "Evaluation Edition";
                case LicenseType.Test:
                    return "AUTOMATED TESTING ONLY";
                default:
                    throw new NotSupportedException();
            }
        }

        public static string GetTitleSuffix(this ActivationInfo info)
        {
            if (info == null) return "";

            // CustomData markers take precedence over the type-based suffix. They are checked in
            // the order NGO, Educational, Non-profit, then custom title, and the first match wins.
            if (info.CustomData != null)
            {
                if (LicenseHelper.IsNGO(info.CustomData)) return $"{info.Organization} (NGO)";
                if (LicenseHelper.IsEducational(info.CustomData)) return $"{info.Organization} (Educational)";
                if (LicenseHelper.IsNonProfit(info.CustomData)) return $"{info.Organization} (Non-profit)";
                if (LicenseHelper.IsCustomTitle(info.CustomData, out var customtitle)) return customtitle;
            }

            var type = info.Type;

            // The cast truncates toward zero, and a missing Expiry gives -1. Example: an expiry
            // 1.5 days ahead gives 1 with "day", and 2.7 days ahead gives 2 with "days".
            var days = (int?)(info.Expiry.HasValue ? (info.Expiry.Value - Dating.Now).TotalDays : -1.0);
            var dayplural = (days == 1) ? "day" : "days";

            switch (type)
            {
                case LicenseType.BetaPreview:
                    return $"PREVIEW - {days} {dayplural} remaining";
                case LicenseType.Trial90:
                case LicenseType.Trial30:
                    return $"EVALUATION - {days} {dayplural} remaining";
                default:
                    return GetEdition(info);
            }
        }
    }
}
