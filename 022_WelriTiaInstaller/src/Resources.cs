using System.IO;

namespace WelriTia.Installer
{
    /// <summary>
    /// Resources bundled in this assembly.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// The Power BI Desktop external-tool template (garvotix.pbitool.json, the same template the
        /// installer's console helper ships); its "path" is replaced at install time.
        /// </summary>
        internal static string PbiToolJson
        {
            get
            {
                using var stream = typeof(Resources).Assembly.GetManifestResourceStream("garvotix.pbitool.json");
                using var reader = new StreamReader(stream);
                return reader.ReadToEnd();
            }
        }
    }
}
