/*
 * Fetches a named resource as an Image; a resource of another type fails the cast.
 */
using System.ComponentModel;
using System.Resources;

namespace WelriTia.Utils
{
    internal static class ResourceManagerExtension
    {
        [Localizable(false)]
        public static Image GetImage(this ResourceManager value, string imageName)
        {
            return (Image)value.GetObject(imageName);
        }
    }
}
