using System.Collections;
using System.Collections.Generic;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services.Actions
{
    /// <summary>
    /// The program's registry of model actions, by name. The standard actions are the ones the action
    /// creator makes (AddCommonActions), which registers each one here.
    /// </summary>
    internal class ActionManager : IActionManager
    {
        private readonly Dictionary<string, IBaseAction> actions = new();
        private bool standardActionsCreated;

        /// <summary>The program's action manager (the registered one).</summary>
        internal static ActionManager Instance => Program.DI<IActionManager>() as ActionManager;

        public IBaseAction this[string actionName] => actions.TryGetValue(actionName, out var action) ? action : null;

        public IEnumerable<string> Actions => actions.Keys;

        public void Add(string actionName, IBaseAction action) => actions[actionName] = action;

        public void CreateStandardActions()
        {
            if (standardActionsCreated) return;
            standardActionsCreated = true;
            Program.DI<IActionCreator>().AddCommonActions();
        }

        /// <summary>Runs the named action on the current selection when it is enabled there.</summary>
        public void Execute(string name)
        {
            var action = this[name];
            if (action != null && action.Enabled(null)) action.Execute(null);
        }

        public IEnumerator<IBaseAction> GetEnumerator() => actions.Values.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
