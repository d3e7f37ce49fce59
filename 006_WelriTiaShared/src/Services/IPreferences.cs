/*
 * Told after loading whether preferences came from an existing file.
 */
namespace WelriTia.Shared.Services
{
    internal interface IPreferences
    {
        void Loaded(bool fromExistingFile);
    }
}
