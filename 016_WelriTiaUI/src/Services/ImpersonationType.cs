/*
 * Impersonation choices passed when creating a new virtual data source.
 */
namespace WelriTia.UI.Services
{
  enum ImpersonationType
  {
    ServiceAccount,
    SpecificAccount,
    UnattendedAccount,
    Anonymous
  }
}
