// Stand-in for Dax.Formatter.Models: the requests sent to the DAX formatting service and its
// responses.
using System.Collections.Generic;
using Dax.Formatter.AnalysisServices;

namespace Dax.Formatter.Models
{
    public enum DaxFormatterSpacingStyle
    {
        /// <summary>A space after each function name: "SUM ( T[C] )".</summary>
        No = 0,
        /// <summary>No space after function names: "SUM( T[C] )".</summary>
        Yes = 1,
    }

    public enum DaxFormatterLineStyle
    {
        LongLine = 0,
        ShortLine = 1,
    }

    public abstract class DaxFormatterRequest
    {
        public string CallerApp { get; set; }
        public string CallerVersion { get; set; }
        public string ServerName { get; set; }
        public string ServerVersion { get; set; }
        public ServerEdition? ServerEdition { get; set; }
        public ServerType? ServerType { get; set; }
        public ServerMode? ServerMode { get; set; }
        public ServerLocation? ServerLocation { get; set; }
        public string DatabaseName { get; set; }
        public string DatabaseCompatibilityLevel { get; set; }
        public char ListSeparator { get; set; } = ',';
        public char DecimalSeparator { get; set; } = '.';
        public DaxFormatterSpacingStyle SkipSpaceAfterFunctionName { get; set; }
        public DaxFormatterLineStyle MaxLineLength { get; set; }
    }

    public class DaxFormatterSingleRequest : DaxFormatterRequest
    {
        public string Dax { get; set; }
    }

    public class DaxFormatterMultipleRequest : DaxFormatterRequest
    {
        public List<string> Dax { get; set; } = new List<string>();
    }

    public class DaxFormatterError
    {
        public int Line { get; set; }
        public int Column { get; set; }
        public string Message { get; set; }
    }

    public class DaxFormatterResponse
    {
        /// <summary>The formatted expression; null when it could not be formatted (see Errors).</summary>
        public string Formatted { get; set; }
        public List<DaxFormatterError> Errors { get; set; } = new List<DaxFormatterError>();
    }
}
