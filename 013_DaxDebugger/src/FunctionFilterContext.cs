/*
 * Outer filter context tied to a function call node. Its display text puts the function's name and
 * " query: " before the inherited filter description.
 */
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using Microsoft.AnalysisServices.Tabular;

namespace Dax.Debugger
{
    internal class FunctionFilterContext : OuterFilterContext
    {
        internal FunctionNode Function { get; }
        internal DaxFunction FunctionToken => Function.Function;

        internal FunctionFilterContext(FunctionNode function)
        {
            Function = function;
        }

        public override string ToString() => Function.FunctionName + " query: " + base.ToString();
    }
}
