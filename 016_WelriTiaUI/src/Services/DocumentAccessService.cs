using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WelriTia.UI.Views;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.AI;
using WelriTia.Shared.Services.Documents;
using IWorkDocumentView = WelriTia.Shared.Services.Documents.IWorkDocumentView;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;
using IDocumentView = WelriTia.Shared.Services.Documents.IDocumentView;
using WelriTia.UI.Resources;
using WelriTia.Shared.Services.Messages;

namespace WelriTia.UI.Services
{
    // Bridges the shared agent tools to the UI: maps the app's document views to the tool port, attributes
    // posted model messages to their documents, and opens new documents via the IViewService.
    [System.ComponentModel.Localizable(false)]
    internal sealed class DocumentAccessService : IDocumentAccessProvider
    {
        private readonly IViewService viewService;
        private readonly IModelMessagesService modelMessagesService;

        public DocumentAccessService(IViewService viewService, IModelMessagesService modelMessagesService)
        {
            this.viewService = viewService;
            this.modelMessagesService = modelMessagesService;
        }

        // An open document the agent can see, paired with the tool "kind" it exposes ("pivot-grid" is the one kind without content).
        private sealed record AgentDocument(BaseUIView View, IWorkDocumentView Document, string Kind)
        {
            public bool ServesContent => Kind != "pivot-grid";
        }

        // Open IWorkDocumentView views that map to a tool kind, excluding the debug script view.
        private IEnumerable<AgentDocument> AgentDocuments()
        {
            foreach (var view in viewService.Views)
                if (view is IWorkDocumentView document && !IsDebugScriptView(view) && WorkDocumentToolKind.ToToolKind(document.Type) is { } kind)
                    yield return new AgentDocument(view, document, kind);
        }

        /// <summary>
        /// Returns null for unknown ids and also for views filtered out of AgentDocuments, such as
        /// the debug script view, so callers treat those as not found.
        /// </summary>
        private AgentDocument FindDocument(int documentId) => AgentDocuments().FirstOrDefault(d => d.Document.SequenceId == documentId);

        /// <summary>
        /// Messages without a document are dropped. Indexing the lookup with an id that has no
        /// messages gives an empty sequence, so counts come out as zero instead of throwing.
        /// </summary>
        private ILookup<int, ModelMessage> PostedMessagesByDocument() =>
            modelMessagesService.PostedMessages.Where(m => m.Document is not null).ToLookup(m => m.Document.SequenceId);

        public Task<IReadOnlyList<OpenDocumentInfo>> GetOpenDocumentsAsync(bool includeContent = false)
        {
            var current = viewService.CurrentDocument;
            // Built once per call so every document's counts come from the same snapshot of posted
            // messages.
            var messagesByDocument = PostedMessagesByDocument();
            return Task.FromResult<IReadOnlyList<OpenDocumentInfo>>(AgentDocuments().Select(d => new OpenDocumentInfo
            {
                Id = d.Document.SequenceId,
                Type = d.Kind,
                Title = d.View.Caption ?? "Untitled",
                IsDirty = d.Document.IsDirty,
                FileName = d.Document.FileName,
                Content = includeContent && d.ServesContent ? d.Document.Content : null,
                ErrorCount = messagesByDocument[d.Document.SequenceId].Count(m => m.MessageType == MessageType.Error),
                WarningCount = messagesByDocument[d.Document.SequenceId].Count(m => m.MessageType == MessageType.Warning),
                IsActive = ReferenceEquals(d.View, current)
            }).ToList());
        }

        public Task<bool> UpdateDocumentContentAsync(int documentId, string content)
        {
            var document = FindDocument(documentId);
            // Unknown ids and content-less kinds are rejected without touching any view.
            if (document is not { ServesContent: true }) return Task.FromResult(false);
            document.Document.Content = content;
            return Task.FromResult(true);
        }

        public Task<string> GetDocumentContentAsync(int documentId)
        {
            var document = FindDocument(documentId);
            // Null covers both an unknown id and a kind without content.
            return Task.FromResult(document is { ServesContent: true } ? document.Document.Content : null);
        }

        public Task<IReadOnlyList<OpenDocumentMessage>> GetDocumentMessagesAsync(int documentId)
        {
            var document = FindDocument(documentId);
            // Null means the id is not a visible agent document, while a known document with no
            // posted messages yields an empty list.
            if (document is null) return Task.FromResult<IReadOnlyList<OpenDocumentMessage>>(null);
            return Task.FromResult<IReadOnlyList<OpenDocumentMessage>>(PostedMessagesByDocument()[document.Document.SequenceId].Select(m =>
                new OpenDocumentMessage(m.MessageType, m.Message, m.Line, m.Column, m.FromChar, m.ToChar, m.IsServerError)).ToList());
        }

        // OpenDocumentAsync<CsharpScriptView> once that view builds; until then the view service
        // refuses the kind (CanCreate... is false) and the caller is told so (null).
        public Task<int?> OpenCSharpScriptDocumentAsync(string title, string content) => Task.FromResult<int?>(null);

        public Task<int?> OpenDaxQueryDocumentAsync(string title, string content) => OpenDocumentAsync<DaxQueryView>(viewService.CanCreateDaxQuery(), title, content);

        /// <summary>The script view a debug session opens (a DAX query document, see ViewFactory) is not an agent document.</summary>
        private bool IsDebugScriptView(BaseUIView view) => view is IDebugCodeView && view.Text == Strings.DebugCaption;

        private Task<int?> OpenDocumentAsync<TView>(bool canCreate, string title, string content) where TView : BaseUIView, new()
        {
            // Null tells the caller the view service does not allow creating this kind now.
            if (!canCreate) return Task.FromResult<int?>(null);
            var view = viewService.Views.OfType<TView>().FirstOrDefault(v => v.Text == title) ?? viewService.New<TView>(title);
            // Whatever view New returns gets its content replaced, including one that was
            // activated rather than created.
            if (view is IWorkDocumentView document)
                document.Content = content;
            return Task.FromResult<int?>((view as IDocumentView)?.SequenceId);
        }
    }
}
