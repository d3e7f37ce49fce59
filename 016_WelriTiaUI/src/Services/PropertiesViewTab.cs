/*
 * Selects between the basic and advanced tabs of a properties view.
 */
namespace WelriTia.UI.Services
{
  public enum PropertiesViewTab
  {
    Basic,
    Advanced
  }
}
