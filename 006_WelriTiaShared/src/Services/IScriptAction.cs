/*
 * Extends a base action with a macro path, execution over an alternate object selection, and
 * renaming.
 */
using System.Collections.Generic;
using WelriTia.Scripting;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services
{
    internal interface IScriptAction : IBaseAction
    {
        string MacroPath { get; }
        void ExecuteWithSelection(object arg, IEnumerable<ITabularNamedObject> alternateSelection);
        void UpdateMacroName(string newName);
    }
}
