/*
 * Raises PropertyChanged for a property only when SetValue actually replaces its value under
 * EqualityComparer<T>.Default, using the caller's member name. OnPropertyChanged is virtual so
 * subclasses can defer or filter events.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace WelriTia.Shared.ViewModels
{
    internal abstract class NotifyPropertyChangedBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected bool SetValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return false; // No change

            field = value;
            OnPropertyChanged(propertyName);

            return true;
        }

        /// <summary>
        /// Nothing is raised when there are no subscribers.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
