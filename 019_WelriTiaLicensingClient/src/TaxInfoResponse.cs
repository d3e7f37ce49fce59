/*
 * Reply to the tax-info update: whether the data was stored and, when it was not, an optional
 * error category with a message.
 */
namespace WelriTia.Licensing.Client
{
    public class TaxInfoResponse
    {
        public bool TaxInfoAdded { get; set; }
        public TaxInfoValidationErrorType? TaxInfoValidationError { get; set; }
        public string TaxInfoValidationErrorMessage { get; set; }
    }

    public enum TaxInfoValidationErrorType
    {
        InvalidCountry,
        InvalidState,
        InvalidZipCode,
        Other
    }
}
