/*
 * Event data holding one message string, stored as given, even null, and still publicly settable
 * afterwards.
 */
using System;

namespace WelriTia.Shared.Services
{
    class NotificationEventArgs : EventArgs
    {
        public NotificationEventArgs(string message)
        {
            Message = message;
        }

        public string Message { get; set; }
    }
}
