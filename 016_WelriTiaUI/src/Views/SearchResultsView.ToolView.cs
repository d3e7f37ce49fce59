using WelriTia.UI.Utils;

namespace WelriTia.UI.Views
{
    /// <summary>The search results are the Find and Replace tool window.</summary>
    internal partial class SearchResultsView : IToolView
    {
        public ToolViewType Type => ToolViewType.FindReplace;
    }
}
