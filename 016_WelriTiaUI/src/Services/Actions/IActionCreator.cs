/*
 * Declares the contract for building menu and toolbar actions on a DevExpress BarManager, on top
 * of the macro action interfaces. Each action is driven by delegates that receive the current
 * Selection and Model, which decide whether it is enabled, what it is called and what it runs.
 * Contexts can limit where an action applies.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using DevExpress.XtraBars;
using WelriTia.Shared.Interaction;
using WelriTia.Shared.Scripting;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services.Actions
{
  interface IActionCreator : IMacroActionManager, IMacroActionCreator
  {
    void BeginGroup();
    /// <summary>
    /// subItems lists the objects offered as sub-items, and execute receives the chosen
    /// ITabularNamedObject. imageIndex defaults to -1.
    /// </summary>
    MultiAction CreateMultiAction(string id, string caption,
      Func<Selection, Model, bool> enabled,
      Func<Selection, Model, IEnumerable<ITabularNamedObject>> subItems, Action<Selection, Model, ITabularNamedObject> execute,
      Context validContexts, int imageIndex = -1);
    ModelAction CreateAction(string id,
      Func<Selection, Model, bool> enabled, Action<Selection, Model> execute,
      Func<Selection, Model, string> name, string caption, Context validContexts, int imageIndex, ActionFlags actionOptions);
    /// <summary>
    /// Overload whose execute returns a Task, for asynchronous actions.
    /// </summary>
    ModelAction CreateAction(string id,
      Func<Selection, Model, bool> enabled, Func<Selection, Model, Task> execute,
      Func<Selection, Model, string> name, string caption, Context validContexts, int imageIndex, ActionFlags actionOptions);
    void AddMenuItem(string fullPath, BarItem barItem, int index = -1);
    void AddCommonActions();

    BarManager BarManager { get; }
  }
}
