/*
 * Base for debugger items that hold a DebugValue and notify listeners when it changes. Each
 * instance gets an integer id from a static pool at construction. ResetPool restarts numbering at
 * 0 for items created afterwards.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Dax.Debugger
{
    abstract class DebugItem : INotifyPropertyChanged
    {
        private static int idPool = 0;
        public static void ResetPool()
        {
            idPool = 0;
        }
        protected readonly int id = idPool++;
        public event PropertyChangedEventHandler PropertyChanged;

        private DebugValue debugValue;

        public abstract string Id { get; }

        public DebugValue Value
        {
            get => debugValue;
            internal set
            {
                debugValue = value;
                OnPropertyChanged(nameof(Value));
                // Type is derived from Value, so both notifications fire on every assignment, even
                // when the same value is set again.
                OnPropertyChanged(nameof(Type));
            }
        }
        public bool ValueEquals(object obj)
        {
            // With no value or a null inner value, the item equals only null or DBNull; otherwise
            // the inner value's Equals decides.
            return debugValue != null && debugValue.Value != null ? debugValue.Value.Equals(obj) : obj == null || obj is DBNull;
        }
        public string Type => Value?.TypeName;
        public string TypeDescription => Value?.TypeDescription;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
