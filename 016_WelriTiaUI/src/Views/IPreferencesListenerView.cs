/*
 * Views that PreferencesChanged notifies when preferences change.
 */
namespace WelriTia.UI.Views
{
  public interface IPreferencesListenerView
  {
    void PreferencesChanged();
  }
}
