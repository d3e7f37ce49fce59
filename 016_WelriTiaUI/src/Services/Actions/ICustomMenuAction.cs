using System.Windows.Forms;
using WelriTia.Shared.Interaction;

namespace WelriTia.UI.Services.Actions
{
  /// <summary>
  /// Defines an action class that allows initializing a tab in the Context menu.
  /// </summary>
  interface ICustomMenuAction
  {
    /// <summary>
    /// Called with the current context so that the menu item can adjust itself before display.
    /// </summary>
    void InitMenu(ToolStripItem item, Context currentContext);
  }
}
