/*
 * Plain mutable data for one calltip variant. The tag properties are false when no parameter is
 * attached.
 */
using Dax.Analyzer.Util;

namespace SydeLor.Features.Calltips
{
    public class SyntaxAlternative
    {
        public string Syntax;
        public string Description;
        public int HighlightFrom;
        public int HighlightUntil;
        public ParameterMetadata Parameter;
        public bool IteratorTag => Parameter?.Iterator ?? false;
        public bool RowContextTag => Parameter?.RowContext ?? false;
    }
}
