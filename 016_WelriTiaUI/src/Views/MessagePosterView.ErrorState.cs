using System;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Views
{
    /// <summary>A view tells whether its code now has errors (and whether the error list should take the focus).</summary>
    public partial class MessagePosterView
    {
        public event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;

        internal void OnErrorStateChanged(bool hasError, bool requestFocus) =>
            ErrorStateChanged?.Invoke(this, new ErrorStateChangedEventArgs(hasError, requestFocus));
    }
}
