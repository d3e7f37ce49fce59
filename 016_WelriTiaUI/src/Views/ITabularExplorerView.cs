/*
 * The explorer view. It exposes its view model, moves to one object or to several, and expands an
 * object; GotoBehavior controls the single-object case.
 */
using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.UI.Services;
using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views
{
  interface ITabularExplorerView : IViewModelView
  {
    ITabularExplorerViewModel ViewModel { get; }
    void GoTo(IEnumerable<ITabularObject> objects);
    void GoTo(ITabularObject obj, GotoBehavior gotoBehavior);
    void Expand(ITabularObject expandObject);
  }
}
