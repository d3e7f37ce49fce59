// Stand-in for the Dax.Metadata.DirectLake namespace of Dax.Metadata, which the callers import.
// None of its types is called; this holds the names of the Direct Lake extraction modes as the
// statistics store them.
namespace Dax.Metadata.DirectLake
{
    internal static class DirectLakeModeNames
    {
        public static string Of(DirectLakeExtractionMode mode) => mode.ToString();
    }
}
