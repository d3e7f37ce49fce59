/*
 * Checks the activation's DAX Optimizer eligibility first. It then uses the code already held in
 * the activation info, or asks the licensing service for one and stores the answer back into that
 * info. Every path ends in a dialog: information when a code is shown or the licence is
 * ineligible, an error when the request throws a LicensingException, and a warning when the server
 * gives no code.
 */
using WelriTia.Licensing.Client;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Services;

/// <summary>Obtains the DAX Optimizer redemption code that comes with an eligible licence.</summary>
internal interface IDaxOptimizerRedemptionCodeService
{
    /// <summary>
    /// Shows the licence's redemption code, asking the licensing server for it when the activation holds
    /// none, or why there is none.
    /// </summary>
    Task ShowRedemptionCodeAsync();
}

/// <inheritdoc cref="IDaxOptimizerRedemptionCodeService"/>
internal class DaxOptimizerRedemptionCodeService(IActivationFlow activationFlow, ILicenseService licenseService, IMessageDialogService messageDialogs)
    : IDaxOptimizerRedemptionCodeService
{
    public async Task ShowRedemptionCodeAsync()
    {
        var info = activationFlow.ActivationInfo;
        // Only Never stops here; any other eligibility value goes on to the lookup.
        if (info.GetDaxOptimizerEligibility() == ThirdPartyServiceEligibility.Never)
        {
            messageDialogs.ShowInformation(Strings.DaxOptimizerRedemptionCode, Strings.DaxOptimizerRedemptionCodeNotEligibleDetails);
            return;
        }
        var code = info.DaxOptimizerRedemptionCode;
        if (string.IsNullOrEmpty(code))
        {
            RedemptionCodeResponse response;
            try
            {
                // The request is identified by the activation's licence key and user mail.
                response = await licenseService.GetRedemptionCode(activationFlow.LicenseKey, activationFlow.UserMail, ThirdPartyService.DaxOptimizer);
            }
            catch (LicensingException ex)
            {
                // Only LicensingException is caught; any other exception from the request
                // propagates to the caller.
                messageDialogs.ShowError(Strings.NoDaxOptimizerRedemptionCodeAvailable, ex.Message);
                return;
            }
            // Both a non-success status and a success with an empty code count as having no code;
            // the server's Reason is inserted into the message.
            if (response.Status != RedemptionCodeStatus.Success || string.IsNullOrEmpty(response.RedemptionCode))
            {
                messageDialogs.ShowWarning(Strings.NoDaxOptimizerRedemptionCodeAvailable,
                    string.Format(Strings.NoDaxOptimizerRedemptionCodeAvailableDetails, response.Reason));
                return;
            }
            // Stored in the activation info, so a later call on the same info shows the code
            // without another request.
            code = info.DaxOptimizerRedemptionCode = response.RedemptionCode;
        }
        messageDialogs.ShowInformation(Strings.DaxOptimizerRedemptionCode, string.Format(Strings.DaxOptimizerRedemptionCodeDetails, code));
    }
}
