/*
 * Bindable list of locals that is rebuilt in full from a call tree, using a new determiner on each
 * refresh.
 */
using System.ComponentModel;

namespace Dax.Debugger
{
    internal class LocalsCollection : BindingList<LocalItem>
    {
        readonly IDaxInfoProvider daxInfoProvider;

        public LocalsCollection(IDaxInfoProvider daxInfoProvider)
        {
            this.daxInfoProvider = daxInfoProvider;
        }

        public void DetermineLocals(CallTree callTree, DebugPreferences preferences)
        {
            var localsFactory = new LocalsDeterminer(daxInfoProvider.DaxInfo, preferences);

            // Change events stay off while clearing and adding, so bound views get one reset
            // instead of one event per item.
            RaiseListChangedEvents = false;
            Clear();
            foreach (var local in localsFactory.GetLocalsForCall(callTree))
            {
                Add(local);
            }
            RaiseListChangedEvents = true;
            ResetBindings();
        }
    }
}
