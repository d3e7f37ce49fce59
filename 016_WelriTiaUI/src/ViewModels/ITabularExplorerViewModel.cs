using System.ComponentModel;
using WelriTia.Shared.Interaction;

namespace WelriTia.UI.ViewModels
{
    /// <summary>The model tree explorer's view model: the objects selected in the tree.</summary>
    public interface ITabularExplorerViewModel : IViewModel, INotifyPropertyChanged
    {
        Selection Selection { get; }
    }
}
