/*
 * Declares the two events a message-producing view raises: one reports whether it now has an error
 * and whether focus is requested, the other supplies its current message list.
 */
using System;

namespace WelriTia.UI.Views
{
    public class ErrorStateChangedEventArgs : EventArgs
    {
        public bool RequestFocus { get; private set; }
        public bool HasError { get; private set; }

        /// <summary>
        /// The arguments come hasError first.
        /// </summary>
        public ErrorStateChangedEventArgs(bool hasError, bool requestFocus)
        {
            RequestFocus = requestFocus;
            HasError = hasError;
        }
    }

    public interface IMessagePoster
    {
        event EventHandler<ErrorStateChangedEventArgs> ErrorStateChanged;
        event EventHandler<MessagesChangedEventArgs> MessagesChanged;
    }
}
