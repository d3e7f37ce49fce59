using System.IO;
using System.Linq;

namespace WelriTia.Utils
{
    public static class FileHelper
    {
        /// <summary>
        /// Makes a name usable in a file path: each character that a file name may not hold becomes
        /// '_'. With includeFolders, '\' and '/' are kept, so the name may span folders.
        /// </summary>
        public static string Sanitize(string name, bool includeFolders = true)
        {
            if (string.IsNullOrEmpty(name)) return name;
            var invalid = Path.GetInvalidFileNameChars().Concat(new[] { '<', '>', ':', '"', '|', '?', '*', '\\', '/' });
            if (includeFolders) invalid = invalid.Where(c => c != '\\' && c != '/');
            var set = invalid.ToArray();
            return new string(name.Select(c => set.Contains(c) ? '_' : c).ToArray());
        }
    }
}
