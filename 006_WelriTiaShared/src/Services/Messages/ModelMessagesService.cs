/*
 * Keeps the combined list of model messages shown to the user and raises MessagesChanged whenever
 * any part of it changes. The list has three parts. Semantic-analysis results are replaced after
 * each completed analysis, Analysis Services messages are rebuilt on load, on save or on the
 * handler's MessageUpdateNeeded, and per-poster lists are pushed by registered IMessagePoster
 * instances. The constructor wires these parts to the model manager's events, and unloading clears
 * both model-derived parts. ModelMessages concatenates the three parts on demand, applying the
 * current preferences to the semantic results.
 */
using System;
using System.Collections.Generic;
using Dax.Analyzer;
using WelriTia.Shared.Services.Documents;
using WelriTia.TOMWrapper;

namespace WelriTia.Shared.Services.Messages
{
    internal class ModelMessagesService : IModelMessagesService
    {
        private readonly IModelManagerService modelManagerService;
        private readonly ITelemetry telemetry;
        private readonly IPreferencesProvider preferencesProvider;
        private readonly IPreferencesService preferencesService;

        public ModelMessagesService(IModelManagerService modelManagerService,
                                    ITelemetry telemetry,
                                    IPreferencesProvider preferencesProvider,
                                    IPreferencesService preferencesService)
        {
            this.modelManagerService = modelManagerService;
            this.telemetry = telemetry;
            this.preferencesProvider = preferencesProvider;
            this.preferencesService = preferencesService;

            // These subscriptions last for the service's lifetime, while the handler's
            // MessageUpdateNeeded is hooked on each load and unhooked on unload.
            this.modelManagerService.SemanticAnalysisCompleted += (s, e) => PublishTomMessages(e.Results);
            this.modelManagerService.ModelLoaded += ModelManagerService_ModelLoaded;
            this.modelManagerService.ModelUnloaded += ModelManagerService_ModelUnloaded;
            this.modelManagerService.ModelSaved += (s, e) => RefreshMessages();
        }

        public event EventHandler MessagesChanged;

        public bool ShowCascadingErrors
        {
            get => preferencesProvider.Current.ShowCascadingErrors;
            set
            {
                var preferences = preferencesProvider.Current;
                // An unchanged value returns early with no save and no event. Otherwise the
                // preference is written to Preferences.json and listeners re-read ModelMessages,
                // which applies the new cascading filter.
                if (preferences.ShowCascadingErrors == value) return;
                preferences.ShowCascadingErrors = value;
                preferencesService.Save("Preferences.json", preferences);
                DoMessagesChanged();
            }
        }

        private void ModelManagerService_ModelLoaded(object sender, ModelLoadedEventArgs e)
        {
            // A load without a handler leaves the Analysis Services messages as they were.
            if (modelManagerService.ModelHandler != null)
            {
                modelManagerService.ModelHandler.MessageUpdateNeeded += ModelHandler_MessageUpdateNeeded;
                RefreshMessages();
            }
        }

        private void ModelManagerService_ModelUnloaded(object sender, EventArgs e)
        {
            if (modelManagerService.ModelHandler != null)
            {
                modelManagerService.ModelHandler.MessageUpdateNeeded -= ModelHandler_MessageUpdateNeeded;
            }

            UnregisterModel();
        }

        private void ModelHandler_MessageUpdateNeeded(object sender, EventArgs e)
        {
            RefreshMessages();
        }

        public void UnregisterModel()
        {
            // Only the model-derived parts are cleared; poster messages stay until their posters
            // unregister.
            lock (tomMessages) { tomMessages.Clear(); }
            analysisServicesMessages = Array.Empty<ModelMessage>();
            DoMessagesChanged();
        }

        public void PublishTomMessages(ISemanticAnalysisResults results)
        {
            if (modelManagerService.ModelHandler is not null && modelManagerService.ModelHandler.SemanticAnalysisInProgress)
            {
                // Another analysis ran. Abort, will be resolved in SemanticAnalysisCompleted
                return;
            }

            try
            {
                var collected = ModelMessageBuilder.CollectSemanticMessages(results);
                // The clear and refill happen under the same lock ModelMessages takes, so a reader
                // sees either the old or the new list, never a partial one.
                lock (tomMessages)
                {
                    tomMessages.Clear();
                    tomMessages.AddRange(collected);
                }

                DoMessagesChanged();
            }
            catch (Exception e)
            {
                // On failure the exception only goes to telemetry, leaving the previous semantic
                // messages in place and raising no event.
                telemetry.TrackException(e, nameof(PublishTomMessages));
            }
        }

        public void RefreshMessages()
        {
            // The field is replaced as a whole, so an enumeration already running over the old
            // list is unaffected.
            analysisServicesMessages = modelManagerService.IsModelLoaded
                ? ModelMessageBuilder.AnalysisServicesMessages(modelManagerService.ModelHandler, modelManagerService.IsDbConnected)
                : Array.Empty<ModelMessage>();
            DoMessagesChanged();
        }

        public void RegisterMessagePoster(IMessagePoster poster)
        {
            poster.MessagesChanged += PosterMessagesChanged;
            // The seeded entry lets UnregisterMessagePoster find the poster and raise no event for
            // it while it has posted nothing.
            messagePosters[poster] = Array.Empty<Message>(); // Important, in case the registered poster doesn't have a cached list of messages
        }

        public void UnregisterMessagePoster(IMessagePoster poster)
        {
            poster.MessagesChanged -= PosterMessagesChanged;
            if (messagePosters.TryGetValue(poster, out var messages))
            {
                messagePosters.Remove(poster);
                if (messages.Count > 0) DoMessagesChanged(); // Only raise event if registered messages actually changed
            }
        }

        private void PosterMessagesChanged(object sender, MessagesChangedEventArgs e)
        {
            var poster = (IMessagePoster)sender;
            // The poster's latest list replaces its previous one wholesale.
            messagePosters[poster] = e.Messages;
            DoMessagesChanged();
        }

        private void DoMessagesChanged()
        {
            MessagesChanged?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerable<ModelMessage> ModelMessages
        {
            get
            {
                // Because this is an iterator, the lock stays held until the caller moves past the
                // semantic messages or disposes the enumerator. Meanwhile other threads calling
                // PublishTomMessages or UnregisterModel wait.
                lock (tomMessages)
                {
                    // Preferences are read at enumeration time, so a changed preference takes
                    // effect on the next read without re-running the analysis.
                    var prefs = preferencesProvider.Current;
                    foreach (var m in ModelMessageBuilder.SemanticMessages(tomMessages, prefs.HidePBIAutoDateTimeWarnings, prefs.ShowCascadingErrors)) yield return m;
                }

                // Output order is semantic messages, then posted messages, then Analysis Services
                // messages.
                foreach (var m in PostedMessages) yield return m;
                foreach (var m in analysisServicesMessages) yield return m;
            }
        }

        public IEnumerable<ModelMessage> PostedMessages
        {
            get
            {
                foreach (var mp in messagePosters)
                    foreach (var m in mp.Value)
                        yield return FromMessagePoster(mp.Key, m);
            }
        }

        /// <summary>
        /// Poster positions are 0-based and become 1-based here. ObjectDetails is empty, and
        /// Document is set only when the poster is a work document view.
        /// </summary>
        private static ModelMessage FromMessagePoster(IMessagePoster poster, Message message)
            => new()
            {
                Source = poster,
                SourceName = poster.SourceName,
                Document = poster as IWorkDocumentView,
                ObjectDetails = "",
                Message = message.Text,
                Line = message.Line + 1,
                Column = message.Column + 1,
                MessageType = message.Type,
                FromChar = message.FromChar,
                ToChar = message.ToChar,
                IsServerError = message.Origin == MessageOrigin.Server
            };

        // Singleton lists of messages, to support caching of the message lists and detecting changes
        private readonly List<CollectedSemanticMessage> tomMessages = new();
        /// <summary>
        /// Maps each registered poster to the messages it last reported; a poster with an empty
        /// list stays registered.
        /// </summary>
        private readonly Dictionary<IMessagePoster, IReadOnlyList<Message>> messagePosters = new();
        /// <summary>
        /// Starts empty and is replaced only by RefreshMessages or UnregisterModel.
        /// </summary>
        private IReadOnlyList<ModelMessage> analysisServicesMessages = Array.Empty<ModelMessage>();
    }
}
