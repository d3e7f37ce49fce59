/*
 * Activation response that also carries a trial license key.
 */
namespace WelriTia.Licensing.Client
{
    public class TrialActivationResponse : ActivationResponse
    {
        public string TrialLicenseKey { get; set; }
    }
}
