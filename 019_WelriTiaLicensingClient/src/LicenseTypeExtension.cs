/*
 * Maps each license type to display labels in a long and a short form, and tells whether a type is
 * one of the two timed evaluations.
 */
using System;

namespace WelriTia.Licensing.Client
{
    public static class LicenseTypeExtension
    {
        /// <summary>
        /// Returns the long label. Any value outside the eight listed cases, such as an undefined
        /// integer cast to the enum, throws NotSupportedException instead of getting a fallback
        /// label.
        /// </summary>
        public static string GetDescription(this LicenseType type)
        {
            switch (type)
            {
                case LicenseType.Test: return "Test";
                case LicenseType.BetaPreview: return "Limited Preview";
                case LicenseType.Trial30: return "30-day Evaluation";
                case LicenseType.Trial90: return "90-day Evaluation";
                case LicenseType.PbiDesktop: return "Desktop Edition";
                case LicenseType.Standard: return "Business Edition";
                case LicenseType.Enterprise: return "Enterprise Edition";
                case LicenseType.Consultancy: return "Consultancy Edition";
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Covers the same eight cases as GetDescription with shorter labels, so a new enum member
        /// must be added to both switches or it throws here.
        /// </summary>
        public static string GetShortDescription(this LicenseType type)
        {
            switch (type)
            {
                case LicenseType.Test: return "Test";
                case LicenseType.BetaPreview: return "Preview";
                case LicenseType.Trial30: return "30-day Trial";
                case LicenseType.Trial90: return "90-day Trial";
                case LicenseType.PbiDesktop: return "Desktop";
                case LicenseType.Standard: return "Business";
                case LicenseType.Enterprise: return "Enterprise";
                case LicenseType.Consultancy: return "Consultancy";
                default: throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only Trial30 and Trial90 count, so Test and BetaPreview return false. Unlike the label
        /// methods, this never throws.
        /// </summary>
        public static bool IsTrial(this LicenseType type)
        {
            return type == LicenseType.Trial30 || type == LicenseType.Trial90;
        }
    }
}
