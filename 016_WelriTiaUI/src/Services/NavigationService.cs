using WelriTia.TOMWrapper;
using WelriTia.UI.Utils;
using WelriTia.UI.Views;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Goes to a view, or to a model object: the TOM Explorer selects it and, unless only the selection is
    /// wanted, the focus moves to the quick editor (on the behavior's expression property and range) or to
    /// the property grid (on the behavior's item path).
    /// </summary>
    internal class NavigationService(IViewService viewService, IToolViewManager toolViewManager) : INavigationService
    {
        public ITabularExplorerView TabularExplorerView => toolViewManager[ToolViewType.TabularExplorer].View as ITabularExplorerView;

        public void GoTo(BaseUIView view) => viewService.GoTo(view);

        public void GoTo(ITabularObject obj, GotoBehavior gotoBehavior = null)
        {
            TabularExplorerView?.GoTo(obj, gotoBehavior);
            if (gotoBehavior is null || gotoBehavior.SelectionOnly) return;
            switch (gotoBehavior.FocusTarget)
            {
                case FocusTarget.Editor when obj is IExpressionObject expressionObject:
                    toolViewManager.Get<QuickEditorView>(viewService).GoTo(expressionObject, gotoBehavior);
                    toolViewManager.GotoView(ToolViewType.QuickEditor);
                    break;
                case FocusTarget.PropertyGrid:
                    toolViewManager.Get<PropertyGridView>(viewService).GoTo(gotoBehavior.PropertyGridItemPath);
                    toolViewManager.GotoView(ToolViewType.PropertyGrid);
                    break;
            }
        }
    }
}
