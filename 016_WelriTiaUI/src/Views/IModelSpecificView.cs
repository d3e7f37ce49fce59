/*
 * Views bound to a specific model, exposing only a Close method.
 */
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Views
{
  public interface IModelSpecificView
  {
    void Close();
  }
}
