/*
 * Declares a three-valued eligibility setting with fixed integer values zero through two.
 */
namespace WelriTia.Licensing.Client
{
    public enum ThirdPartyServiceEligibility
    {
        Never = 0,
        WhenPaid = 1,
        Always = 2
    }
}
