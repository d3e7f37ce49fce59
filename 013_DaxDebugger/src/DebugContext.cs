/*
 * Base for debugger contexts: adds property-change notification, a settable Source and an abstract
 * IsEmpty that each subclass defines.
 */
using Dax.Analyzer;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dax.Debugger
{
    internal abstract class DebugContext : AbstractContext, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }

        public DebugContextSource Source { get; set; }

        public abstract bool IsEmpty { get; }       
    }
}
