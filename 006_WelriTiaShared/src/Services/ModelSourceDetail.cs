/*
 * Shows a model's source as a full path, a name only, or not at all.
 */
namespace WelriTia.Shared.Services
{
    internal enum ModelSourceDetail
    {
        FullPath,
        NameOnly,
        Hidden
    }
}
