using SydeLor.Configuration;
using WelriTia.TOMWrapper;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Syntax;

namespace Dax.Debugger
{
    /// <summary>
    /// Information required to initiate a debug session
    /// </summary>
    internal record DaxInfo(Model Model, SemanticEngineFeatures EngineFeatures, DaxBaseNode Root, DebugScript Script, DebugEntryPoint EntryPoint, IAutoFormatSettings? AutoFormatSettings, QueryOverrides? Overrides);
}
