/*
 * Shows a row-context selector for a debug session's call stack item.
 */
using Dax.Debugger;

namespace WelriTia.UI.Services.Debugging
{
  interface IRowContextSelectorService
  {
    bool Show(IDebugSession session, CallStackItem rowContext);
  }
}
