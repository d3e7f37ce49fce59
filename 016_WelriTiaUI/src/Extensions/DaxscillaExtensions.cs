using Dax.Analyzer;
using SydeLor;

namespace WelriTia.UI.Extensions
{
    internal static class DaxscillaExtensions
    {
        /// <summary>The analysis of the editor's whole text.</summary>
        public static SemanticAnalysis GetSemanticAnalysis(this Daxscilla daxscilla) => daxscilla.GetSemanticAnalysis(daxscilla.Dax);
    }
}
