using SydeLor.Configuration;
using Microsoft.AnalysisServices.Tabular;
using System.Collections.Immutable;
using WelriTia.TOMWrapper;

namespace Dax.Debugger
{
    /// <summary>
    /// Information that must be provided by the host plugin or application,
    /// when calling the CreateDebugSession.
    /// </summary>
    internal class DebugSessionInitInfo
    {
        /// <summary>
        /// The settings for how the current active DAX should be formatted. This is important to
        /// provide as the sub-expressions and measures displayed in the debug tree will be formatted
        /// according to these settings.
        /// </summary>
        public IDaxFormattingOptions DaxFormattingOptions { get; set; }

        /// <summary>
        /// The handler to use when performing evaluations (running DAX).
        /// </summary>
        public ITabularModelHandler Handler { get; set; }

        /// <summary>
        /// (Optional) An entry point for the evaluation.
        /// </summary>
        public DebugEntryPoint EntryPoint { get; set; }
    }
}
