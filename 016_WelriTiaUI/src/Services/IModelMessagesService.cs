using System;
using System.Collections.Generic;
using System.Linq;
using Dax.Analyzer;
using WelriTia.Shared.Services;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Service that manages and aggregates model messages from all message posters
    /// </summary>
    public interface IModelMessagesService
    {
        /// <summary>
        /// Gets all current model messages from all registered posters
        /// </summary>
        IEnumerable<ModelMessage> ModelMessages { get; }

        /// <summary>
        /// Stores pre-computed results from an asynchronous DAX expression analysis.
        /// The messages are made available when messages are polled.
        /// </summary>
        /// <param name="results">Analysis results to store</param>
        void PublishTomMessages(ISemanticAnalysisResults results);

        /// <summary>
        /// Registers a message poster to participate in the message collection
        /// </summary>
        /// <param name="poster">Poster to register</param>
        void RegisterMessagePoster(IMessagePoster poster);

        /// <summary>
        /// Unregisters a message poster
        /// </summary>
        /// <param name="poster">Poster to unregister</param>
        void UnregisterMessagePoster(IMessagePoster poster);

        /// <summary>
        /// Event raised when messages change
        /// </summary>
        event EventHandler MessagesChanged;

        /// <summary>
        /// clear frozen ITreeNode on model unload
        /// </summary>
        void UnregisterModel();

        /// <summary>
        /// Navigates to the specified message and stores it for persistent highlighting.
        /// </summary>
        /// <param name="message">Message to navigate to</param>
        void NavigateToMessage(ModelMessage message);

        /// <summary>
        /// Gets the message that was last navigated to, for persistent highlighting purposes.
        /// </summary>
        ModelMessage LastNavigatedMessage { get; }

        /// <summary>
        /// Polls the registered posters again, together with any analysis results stored through
        /// PublishTomMessages, so that ModelMessages reflects their current state; those stored
        /// results only become visible to callers when messages are polled.
        /// </summary>
        void RefreshMessages();
    }
}
