/*
 * Outcome of a validation, returned together with a message by GetValidation.
 */
namespace WelriTia.UI.ViewModels
{
  enum ValidationStatus
  {
    Ok,
    Error,
    Information,
    Warning
  }
}
