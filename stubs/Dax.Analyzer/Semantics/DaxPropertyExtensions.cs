// Stands in for the Dax.Analyzer library: reading a DAX property of a TOM object by its DaxProperty.
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Analyzer
{
    public static class DaxPropertyExtensions
    {
        /// <summary>
        /// The DAX text that the object holds in the given property; without one, in the object's own
        /// expression (a calculated column's expression, a table permission's filter).
        /// </summary>
        public static string GetText(this MetadataObject obj, DaxProperty property = DaxProperty.None)
            => new ReferencingObject(obj, property).Dax;
    }
}
