/*
 * Raises ShowNotification with the given message; when nothing has subscribed, the call does
 * nothing.
 */
using System;

namespace WelriTia.Shared.Services;

internal class NotificationService : INotificationService
{
    public void ShowSimpleNotification(string message)
    {
        ShowNotification?.Invoke(this, new NotificationEventArgs(message));
    }
    public event EventHandler<NotificationEventArgs>? ShowNotification;
}
