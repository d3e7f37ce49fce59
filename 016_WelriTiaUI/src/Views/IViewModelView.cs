using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views
{
    /// <summary>A view that shows a view model.</summary>
    public interface IViewModelView
    {
        IViewModel ViewModel { get; }
    }
}
