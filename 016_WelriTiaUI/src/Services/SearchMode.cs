/*
 * How search text is read: plain text, a regular expression, or Dynamic LINQ.
 */
namespace WelriTia.UI.Services
{
  public enum SearchMode
  {
    Text,
    RegEx,
    DynamicLinq
  }
}
