/*
 * Exposes a named source that raises MessagesChanged with its event arguments.
 */
using System;

namespace WelriTia.Shared.Services
{
    internal interface IMessagePoster
    {
        event EventHandler<MessagesChangedEventArgs> MessagesChanged;
        string SourceName { get; }
    }
}
