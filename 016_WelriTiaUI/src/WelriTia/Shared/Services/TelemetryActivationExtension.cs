/*
 * Tags telemetry with the activated user and the product's version and edition, all taken from the
 * activation flow.
 */
using System.ComponentModel;
using WelriTia.Licensing.Client;

namespace WelriTia.Shared.Services;

[Localizable(false)]
public static class TelemetryActivationExtension
{
    public static void SetProductDetails(this ITelemetry telemetry, IActivationFlow activationFlow)
    {
        telemetry.SetUserDetails(activationFlow.LicenseKey, activationFlow.UserMail);
        telemetry.GlobalProperties["TE3_Version"] = Application.ProductVersion;
        // The edition is "Unknown" while activation info is null.
        telemetry.GlobalProperties["TE3_Edition"] = activationFlow.ActivationInfo?.GetEdition() ?? "Unknown";
    }
}
