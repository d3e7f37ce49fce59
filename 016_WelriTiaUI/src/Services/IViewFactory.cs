/*
 * Declares creation of a debug script view with a caption, returned as IDebugCodeView.
 */
#region --- Imports ---

using WelriTia.UI.Views;

#endregion

namespace WelriTia.UI.Services
{
  interface IViewFactory
  {
    IDebugCodeView CreateDebugScriptView(string caption);
  }
}
