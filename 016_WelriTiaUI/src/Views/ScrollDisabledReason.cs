/*
 * Why scrolling is disabled: not at all, because of DirectQuery, or because there is no
 * pagination.
 */
namespace WelriTia.UI.Views
{
  public enum ScrollDisabledReason
  {
    None,
    DirectQuery,
    NoPagination,
  }
}
