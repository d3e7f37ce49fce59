using System.Collections.Generic;
using System.Linq;
using WelriTia.Shared.Services;
using WelriTia.UI.Utils;
using Message = WelriTia.Shared.Services.Message;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// Messages a view's data source reports (a failed query, a preview's notes) beside the editor's own:
    /// each call replaces the earlier server messages and keeps the others.
    /// </summary>
    public partial class MessagePosterView
    {
        internal void OnServerError(IEnumerable<string> errors) => PostServerMessages(errors, MessageType.Error);

        internal void OnInformation(IEnumerable<string> information) => PostServerMessages(information, MessageType.Information);

        private void PostServerMessages(IEnumerable<string> texts, MessageType type)
            => OnMessagesChanged(Messages.Where(m => m.Origin != MessageOrigin.ServerMessage)
                .Concat(texts.Select(t => new Message(t, -1, -1, 0, 0, type, MessageOrigin.ServerMessage))).ToList());

        /// <summary>Refreshes the main window's commands for the view's new state.</summary>
        protected void InvalidateUI() => Program.DI<IUILinker>().Invalidate();
    }
}
