using System.IO;

namespace M.Analyzer
{
    /// <summary>
    /// The JSON data the analyzer loads: the M library's constants and function names, embedded
    /// from the .json files beside this class.
    /// </summary>
    internal static class Resources
    {
        internal static byte[] PowerQueryConstants => Read("M.Analyzer.Resources.PowerQueryConstants.json");

        internal static byte[] PowerQueryFunctionNames => Read("M.Analyzer.Resources.PowerQueryFunctionNames.json");

        private static byte[] Read(string name)
        {
            using var stream = typeof(Resources).Assembly.GetManifestResourceStream(name);
            using var memory = new MemoryStream();
            stream.CopyTo(memory);
            return memory.ToArray();
        }
    }
}
