/*
 * Exposes a model's messages and the messages posted apart from them, and takes semantic analysis
 * results through PublishTomMessages. It keeps a set of registered posters and raises
 * MessagesChanged when the messages are updated.
 */
using System;
using System.Collections.Generic;
using Dax.Analyzer;

namespace WelriTia.Shared.Services.Messages;

internal interface IModelMessagesService
{
    IEnumerable<ModelMessage> ModelMessages { get; }
    IEnumerable<ModelMessage> PostedMessages { get; }

    void PublishTomMessages(ISemanticAnalysisResults results);

    void RegisterMessagePoster(IMessagePoster poster);
    void UnregisterMessagePoster(IMessagePoster poster);

    event EventHandler MessagesChanged;
    bool ShowCascadingErrors { get; set; }

    void UnregisterModel();
    void RefreshMessages();
}
