using System;
using System.Collections.Generic;
using WelriTia.Shared.Services;
using Message = WelriTia.Shared.Services.Message;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// A view whose code or data yields messages (errors, warnings) for the Messages window: it
    /// posts its current list through <see cref="MessagesChanged"/>, named after its caption.
    /// </summary>
    public partial class MessagePosterView : BaseUIView, IMessagePoster
    {
        internal event EventHandler<MessagesChangedEventArgs> MessagesChanged;
        event EventHandler<MessagesChangedEventArgs> IMessagePoster.MessagesChanged { add => MessagesChanged += value; remove => MessagesChanged -= value; }

        public virtual string SourceName => Caption;

        /// <summary>The messages last posted.</summary>
        internal IReadOnlyList<Message> Messages { get; private set; } = Array.Empty<Message>();

        /// <summary>Replaces the view's messages; an empty list clears them.</summary>
        internal void OnMessagesChanged(IReadOnlyList<Message> messages)
        {
            Messages = messages ?? Array.Empty<Message>();
            MessagesChanged?.Invoke(this, new MessagesChangedEventArgs(Messages));
        }
    }
}
