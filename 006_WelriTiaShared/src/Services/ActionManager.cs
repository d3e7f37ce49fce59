using System.Collections.Generic;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Undo;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Registry of named actions, enumerable over every action it holds and addressable by name
    /// through the indexer.
    /// </summary>
    internal interface IActionManager : IEnumerable<IBaseAction>
    {
        IBaseAction this[string actionName] { get; }
        IEnumerable<string> Actions { get; }

        /// <summary>
        /// Fills the registry with the built-in actions; call it before looking any of them up by
        /// name.
        /// </summary>
        void CreateStandardActions();
        void Add(string actionName, IBaseAction action);
        /// <summary>
        /// Runs the action registered under the given name.
        /// </summary>
        void Execute(string name);
    }

    internal interface IBaseAction
    {
        string Id { get; }
        string Name { get; }
        // Specifies whether the action should be hidden when it is disabled. This can be useful for context menu items that are only relevant in specific contexts.
        bool HideWhenDisabled { get; }
        string ToolTip { get; }
        Interaction.Context ValidContexts { get; }

        /// <summary>
        /// The argument passed here should be the same one later passed to Execute, so enablement
        /// and execution see one context.
        /// </summary>
        bool Enabled(object arg);

        void Execute(object arg);
    }
}
