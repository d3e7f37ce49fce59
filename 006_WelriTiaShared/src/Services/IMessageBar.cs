/*
 * Shows a message for an int delay, hides it, and raises MessageBarClosed on close.
 */
using System;

namespace WelriTia.Shared.Services
{
    internal interface IMessageBar
    {
        bool Visible { get; }
        void ShowMessage(string message, int delay);

        void HideMessage();

        event EventHandler MessageBarClosed;
    }
}
