/*
 * Identifies which UI surface, or an automatic start, raised the trigger.
 */
namespace WelriTia.UI.Services
{
  enum McpUiTrigger
  {
    Menu,
    StatusBar,
    ContextMenu,
    Dialog,
    AutoStart
  }
}
