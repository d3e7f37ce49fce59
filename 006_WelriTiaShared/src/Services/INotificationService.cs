using System;

namespace WelriTia.Shared.Services
{
    internal interface INotificationService
    {
        /// <summary>
        /// Shows a notification with the given message.
        /// </summary>
        /// <param name="message">The text to display in the notification.</param>
        void ShowSimpleNotification(string message);

        /// <summary>
        /// Event raised when a notification is to be displayed.
        /// The event handler should show a notification on a UI element, based on the provided notification information.
        /// </summary>
        event EventHandler<NotificationEventArgs> ShowNotification;
    }
}
