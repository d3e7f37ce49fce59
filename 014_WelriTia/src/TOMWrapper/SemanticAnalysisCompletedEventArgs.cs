/*
 * Event data holding the results of a DAX semantic analysis, set once when the arguments are
 * created.
 */
using Dax.Analyzer;
using System;

namespace WelriTia.TOMWrapper {
    #region Code Action related classes

    public class SemanticAnalysisCompletedEventArgs {
        public SemanticAnalysisCompletedEventArgs(ISemanticAnalysisResults results) {
            Results = results;
        }
        public ISemanticAnalysisResults Results { get; private set; }
    }

    #endregion

}
