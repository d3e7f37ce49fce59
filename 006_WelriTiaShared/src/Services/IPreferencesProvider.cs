/*
 * Exposes the current Preferences object through one read-only property.
 */
namespace WelriTia.Shared.Services
{
    internal interface IPreferencesProvider
    {
        Preferences Current { get; }
    }
}
