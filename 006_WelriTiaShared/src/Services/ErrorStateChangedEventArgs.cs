using System;

namespace WelriTia.Shared.Services
{
    /// <summary>
    /// Immutable event payload: both flags are fixed at construction, so handlers that receive the
    /// same instance always see the same values.
    /// </summary>
    public class ErrorStateChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Indicates whether editor should switch focus or expand panel that shows error list.
        /// </summary>
        public bool RequestFocus { get; private set; }
        
        /// <summary>
        /// Indicates whether any error is present in errors list
        /// </summary>
        public bool HasError { get; private set; }

        /// <summary>
        /// Parameter order is hasError then requestFocus, both bool, so swapped arguments compile
        /// silently.
        /// </summary>
        public ErrorStateChangedEventArgs(bool hasError, bool requestFocus)
        {
            RequestFocus = requestFocus;
            HasError = hasError;
        }
    }
}
