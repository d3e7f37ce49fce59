/*
 * Views that can rebind themselves to the currently loaded model.
 */
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views
{
  public interface IModelRebindableView
  {
    void RebindToLoadedModel();
  }
}
