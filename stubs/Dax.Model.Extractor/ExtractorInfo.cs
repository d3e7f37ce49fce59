// Stand-in for the Dax.Metadata.Extractor namespace of the extractor library, which the callers
// import; none of its types is called. It holds the name and version that the extractor writes
// into the statistics it makes.
namespace Dax.Metadata.Extractor
{
    internal static class ExtractorInfo
    {
        public const string Name = "Dax.Model.Extractor";
        public static string Version => typeof(ExtractorInfo).Assembly.GetName().Version.ToString();
    }
}
