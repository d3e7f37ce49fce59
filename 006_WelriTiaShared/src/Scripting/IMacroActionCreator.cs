/*
 * Declares how macro items are created, renamed and deleted by integer id, each with enabled and
 * execute delegates taking the selection and model.
 */
using WelriTia.Shared.Interaction;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Scripting;

public interface IMacroActionCreator
{
    void CreateMacroItem(int id, string name, Func<Selection, Model, bool> enabled, Action<Selection, Model> execute, Context validContexts, string toolTip = null);
    void UpdateMacroItemName(int id, string newName);
    void DeleteMacroItem(int id);
    void RemoveUnassignedMacroItems();
}
