using System.Linq;
using WelriTia.TOMWrapper;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    internal partial class FindReplaceService
    {
        /// <summary>Lists the hits in the Find and Replace tool window and shows it.</summary>
        partial void OnFoundAll(string searchString, SearchOptions options)
        {
            if (Program.DesignMode) return;
            var toolViews = Program.DI<IToolViewManager>();
            var view = toolViews.Get<SearchResultsView>(Program.DI<IViewService>());
            view.SetSearchResults(new Search(LastMatches.Select(ToSearchResult)), false);
            toolViews.GotoView(ToolViewType.FindReplace);
        }

        private static SearchResult ToSearchResult(ModelTextMatch match)
        {
            // A hit without a text match points at the object alone.
            if (match.Match == null) return new SearchResult(match.Object);
            // Expression hits on expression objects keep the expression property. Other hits pass
            // the matched property twice.
            if (match.ExpressionProperty is { } property && match.Object is IExpressionObject expressionObject)
                return new SearchResult(expressionObject, property, match.Match);
            return new SearchResult(match.Object, match.Property, match.Property, match.Match);
        }
    }
}
