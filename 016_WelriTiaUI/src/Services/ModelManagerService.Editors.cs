using System;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services
{
    internal partial class ModelManagerService
    {
        /// <summary>
        /// Brings the DAX analysis of the model's expressions up to date (after a load and after each
        /// change) and hands the results on: the model's messages (errors and warnings of its DAX) come
        /// from them. Nothing is raised while semantic analysis is turned off.
        /// </summary>
        private void AnalyzeSemantics()
        {
            if (handler is not TabularModelHandler tabularHandler || tabularHandler.SemanticAnalysisInProgress) return;
            var analyzer = tabularHandler.SemanticAnalyzer;
            if (analyzer != null) SemanticAnalysisCompleted?.Invoke(this, new SemanticAnalysisCompletedEventArgs(analyzer));
        }

        /// <summary>
        /// A single edit is recorded for undo before the object changes, so the analysis after its
        /// UpdateComplete still saw the old model: it runs again once the object changed. Changes inside
        /// a batch or an undo are analysed when the batch or the undo ends.
        /// </summary>
        private void AnalyzeSemanticsAfterEdit()
        {
            if (handler is TabularModelHandler { Tree.UpdateLocks: 0, UndoManager: { UndoInProgress: false, BatchDepth: 0 } }) AnalyzeSemantics();
        }
    
        /// <summary>
        /// Before the model is replaced or closed, the documents that do not survive it close (after
        /// the retained pivot grid prompt and the unsaved check of ModelChangeApproval); false when
        /// the user cancels.
        /// </summary>
        private bool DocumentsApproveModelChange() => Program.DI<IViewService>()?.SaveAndClose(false) ?? true;
    }
}
