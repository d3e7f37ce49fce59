using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Text.Json.Serialization;

namespace WelriTia.Licensing.Client
{
    /// <summary>
    /// Indicates the detailed reason why a license activation succeeded or failed.
    /// </summary>
    public enum ActivationReason
    {
        // -- Error codes --
        /// <summary>
        /// The user-provided activation key is invalid.
        /// </summary>
        InvalidLicenseKey,

        /// <summary>
        /// Something is wrong with this installation. This is an internal error that should not happen, and indicates a bug (if it does happen). The user should contact support.
        /// </summary>
        InvalidInstallationKey,

        /// <summary>
        /// The user has provided a license key that requires a specified user mail, and the user has not provided it.
        /// </summary>
        UserMailNotSpecified,

        /// <summary>
        /// All seats are taken for the license, and the maximum number of installations has been reached.
        /// </summary>
        MaxInstallationsReached,

        /// <summary>
        /// All seats are taken for the license.
        /// </summary>
        MaxUsersReached,

        /// <summary>
        /// The license has expired.
        /// </summary>
        LicenseExpired,

        // -- Success codes --

        /// <summary>
        /// The installation was previously activated.
        /// </summary>
        AlreadyActive,

        /// <summary>
        /// The user either doesn't qualify for a trial, or has already used a trial.
        /// </summary>
        TrialNotAvailable,

        /// <summary>
        /// This was a new activation.
        /// </summary>
        Activated,

        /// <summary>
        /// A valid license key was provided, but the user mail was not associated with that license. This is considered 
        /// an error, but it's a special error where the user can potentially take action to fix it. A dialog box will be 
        /// displayed, asking the user to reenter their credentials.
        /// </summary>
        UnknownUser
    }

    /// <summary>
    /// Specifies the result of the activation attempt.
    /// </summary>
    public enum ActivationStatus
    {
        /// <summary>
        /// Something went wrong.
        /// </summary>
        Error,
        /// <summary>
        /// Activation succeeded.
        /// </summary>
        Success
    }

    /// <summary>
    /// The license type of a license.
    /// </summary>
    [Newtonsoft.Json.JsonConverter(typeof(StringEnumConverter))]
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverter))]
    public enum LicenseType
    {
        // DO NOT CHANGE THE NUMBERS !!

        /// <summary>
        /// Indicates that the license is for a Test user (internal employees).
        /// </summary>
        Test = 0,

        /// <summary>
        /// Indicates that the license is for a BetaUser (expires 60 days after build date of Beta Preview)
        /// </summary>
        BetaPreview = 1,

        /// <summary>
        /// Indicates that the license is for a Trial user (30 days).
        /// </summary>
        Trial30 = 2,

        /// <summary>
        /// Indicates that the license is for a Trial user (90 days).
        /// </summary>
        Trial90 = 3,

        /// <summary>
        /// Indicates that the license is for a PbiDesktop user (a special free license with some limitations).
        /// </summary>
        PbiDesktop = 4,

        /// <summary>
        /// Indicates that the license is for a Standard user.
        /// </summary>
        Standard = 5,

        /// <summary>
        /// Indicates that the license is for an Enterprise user.
        /// </summary>
        Enterprise = 6,

        /// <summary>
        /// Indicates that the license is for a Consultancy user.
        /// </summary>
        Consultancy = 8,

        /// <summary>
        /// An activation without a license type; it always requires reactivation.
        /// </summary>
        Null = -1,

        /// <summary>
        /// Indicates that the license is for a Developer user.
        /// </summary>
        Developer = 7,

        /// <summary>
        /// Indicates that the license is a Free license.
        /// </summary>
        Free = 9
    }

    /// <summary>
    /// Indicates whether a user has already activated or activation required
    /// </summary>
    public enum ActivationState
    {
        /// <summary>
        /// A license state has not been determinted yet.
        /// </summary>
        NotChecked,
        /// <summary>
        /// The user must go through a manual activation flow, generating an activation/installation key.
        /// </summary>
        ManualActivationRequired,
        /// <summary>
        /// The remaining states have no doc comments; names follow ActivationReason where they
        /// overlap.
        /// </summary>
        NeedsLicenseKey,
        NeedsUserMail,
        LicenseInvalid,
        MaxUsersReached,
        MaxInstallationsReached,
        Expired,
        Activated,
        UpgradeNeeded, // When the supplied license does not support a newer version of the application
        SeatReservationExpired // If using named user licensing, and the named user activation is not done in time, the reservation expires and the installation reverts to requiring the license key to be re-entered
    }

    /// <summary>
    /// Indicates whether a license has explicitly disallowed use of a third party service, and/or whether use of the service
    /// is automatically activated without further opt-in, when a paid (Enterprise or Consultancy) license is in use.
    /// </summary>
    public enum ThirdPartyServiceEligibility
    {
        /// <summary>
        /// Indicates that the user is not eligible to use the service, and is not allowed to use it even if they opt in.
        /// </summary>
        Never,
        /// <summary>
        /// Indicates that the user is eligible to use the service, but not automatically opted in.
        /// </summary>
        WhenPaid,
        /// <summary>
        /// Indicates that the user is eligible to use the service, and when using a paid (Enterprise or Consultancy) license,
        /// the user is automatically opted in, and the user must explicitly opt out, if they don't want to use the service.
        /// </summary>
        Always
    }

    /// <summary>
    /// Specifies the reason for failure to obtain a redemption code.
    /// </summary>
    public enum RedemptionCodeReason
    {
        /// <summary>
        /// Success sits at zero, so a missing or default Reason reads as Success; check Status as
        /// well.
        /// </summary>
        Success,
        AlreadyRedeemed,
        UnknownService,
        ServiceUnavailable,
        InvalidLicenseKey,
        InvalidLicenseType,
        InvalidLicenseUser,
        InvalidLicenseStatus
    }
    /// <summary>
    /// Status of the redemption code request
    /// </summary>
    public enum RedemptionCodeStatus
    {
        /// <summary>
        /// Error is the default (zero) value, so an unset status counts as failure.
        /// </summary>
        Error,
        Success
    }
    
}
