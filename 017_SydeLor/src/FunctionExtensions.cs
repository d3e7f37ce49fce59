/*
 * Recognizes INFO functions for both metadata entries and parsed function nodes by checking
 * whether the name starts with "INFO.", compared case-sensitively under the current culture.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Dax.Analyzer.Parser;
using Dax.Analyzer.Util;

namespace SydeLor
{
    internal static class FunctionExtensions
    {
        const string InfoPrefix = "INFO.";
        public static bool IsInfoFunction(this FunctionMetadata function)
        {
            return function.Name.StartsWith(InfoPrefix);
        }

        public static bool IsInfoFunction(this DaxFunction function)
        {
            return function.GetName().StartsWith(InfoPrefix);
        }
    }
}
