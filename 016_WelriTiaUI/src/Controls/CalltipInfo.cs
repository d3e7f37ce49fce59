/*
 * Holds one calltip's data: where it sits, the symbol and its summary, the completion description,
 * which parameter is active, and a parameter list that callers fill in place, since it cannot be
 * replaced.
 */
using System.Collections.Generic;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Completion;

namespace WelriTia.UI.Controls
{
    /// <summary>
    /// Contains information about a calltip suggestion.
    /// </summary>
    class CalltipInfo
    {
        public int CalltipLocation { get; set; }
        public ISymbol Symbol { get; set; }
        public string Summary { get; set; }
        public CompletionDescription CompletionDescription { get; set; }
        public int CurrentParameterIndex { get; set; }
        public List<CalltipParameterInfo> Parameters { get; } = new List<CalltipParameterInfo>();
    }
}
