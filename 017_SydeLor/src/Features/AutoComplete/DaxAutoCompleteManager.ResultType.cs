/*
 * Declares the flag set DaxAutoCompleteManager uses for the kinds of result an expression can
 * yield. The combined members are unions of the basic bits: for example, DateOrNumeric is 5, so a
 * bitwise AND with it is non-zero for either Numeric or Date.
 */
using Antlr4.Runtime;
using Antlr4.Runtime.Misc;
using Dax.Analyzer;
using Dax.Analyzer.Ast;
using SydeLor.Configuration;
using SydeLor.Contracts;
using SydeLor.Designer;
using SydeLor.Features.AutoBrace;
using SydeLor.Utilities;
using Microsoft.AnalysisServices.Tabular;
using System;
using System.Runtime.Versioning;
using System.Windows.Forms;

namespace SydeLor.Features.AutoComplete
{
    [SupportedOSPlatform("windows")]
    public partial class DaxAutoCompleteManager : IAutoCompleteManager<AutoCompleteItem>
    {
        [Flags]
        private enum ResultType
        {
            Numeric = 1,
            String = 2,
            Date = 4,
            Table = 8,
            OneColumn = 16,
            DateOrNumeric = Numeric | Date,
            AnyScalar = Numeric | String | Date,
            Any = Numeric | String | Date | Table,
            OneColumnDateTable = OneColumn | Date | Table,
        }
    }
}
