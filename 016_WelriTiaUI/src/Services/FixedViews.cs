using DevExpress.XtraBars.Docking;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Provides references to the various document tabs that make up the main window of WelriTia.
    /// </summary>
    public class FixedViews
    {
        /// <summary>
        /// Each property holds one fixed panel of the main window; all start as null until
        /// something assigns them, so readers must allow for unset panels.
        /// </summary>
        public QuickEditorView QuickEditor { get; set; }
        public TabularExplorerView TabularExplorer { get; set; }
        public ModelProcessingView ModelProcessing { get; set; }
        public PropertyGridView PropertyGrid { get; set; }
        public MessagesView Messages { get; set; }
        public ManageMacrosView ManageMacros { get; set; }
        public BestPracticeAnalyzerView BestPracticeAnalyzer { get; set; }
    }
}
