/*
 * Keeps one list of registered views, both tool windows and documents, and hooks the document
 * manager's activate, closing and closed events once RegisterDocumentsHost is given the host.
 * Those events keep LastActiveDocument and CurrentView up to date, let ViewClosing listeners and
 * the unsaved check veto a close, and unregister each closed view. Tool windows come and go only
 * through RegisterView and UnregisterView. New, Close and CloseDocument use DocumentView, which
 * stays null until RegisterDocumentsHost has run, so the host must be registered first.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using DevExpress.XtraBars.Docking2010.Views;
using WelriTia.Shared.Services.Documents;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using IDocumentView = WelriTia.Shared.Services.Documents.IDocumentView;
using IWorkDocumentView = WelriTia.Shared.Services.Documents.IWorkDocumentView;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;

namespace WelriTia.UI.Services
{
    /// <summary>
    /// Keeps the open views: tool windows register themselves, documents are added to the main form's
    /// document manager. Tracks the current view and document, commits pending edits, and saves and
    /// closes documents through the work document service. Opening files is in ViewService.Open.cs.
    /// </summary>
    internal partial class ViewService(IWorkDocumentService workDocumentService, WelriTia.Shared.Services.IModelHandlerProvider modelHandlerProvider, IFileDialogService fileDialogs) : IViewService
    {
        /// <summary>
        /// Every registered view, tool window or document; RegisterView skips one already present,
        /// so each view and its Enter handler appear once.
        /// </summary>
        private readonly List<BaseUIView> views = [];
        private IDocumentsHostWindow documentsHost;
        /// <summary>
        /// The view last entered or activated; it returns to null when that view is unregistered.
        /// </summary>
        private BaseUIView currentView;

        public event EventHandler<ViewEventArgs> ViewCreated;
        public event EventHandler<ViewEventArgs> ViewClosed;
        public event EventHandler<ViewEventArgs> CurrentViewChanged;
        public event EventHandler CurrentDocumentChanged;
        public event EventHandler<DocumentViewClosingEventArgs> ViewClosing;

        public IReadOnlyList<BaseUIView> Views => views;

        private BaseView DocumentView => documentsHost?.DocumentManager.View;

        /// <summary>
        /// Empty until a documents host is registered; controls that are not BaseUIView are left
        /// out.
        /// </summary>
        public IEnumerable<BaseUIView> Documents => DocumentView?.Documents.Select(d => d.Control).OfType<BaseUIView>() ?? [];

        public bool AcceptDirtyExpressions { get; set; }

        /// <summary>
        /// Stays set while focus moves to a tool window, which is why CurrentDocument can differ
        /// from CurrentView.
        /// </summary>
        public BaseDocument LastActiveDocument { get; private set; }

        public BaseUIView CurrentDocument => LastActiveDocument?.Control as BaseUIView;

        public BaseUIView CurrentView
        {
            get => currentView;
            private set
            {
                // Enter and DocumentActivated can both report the same view; this guard raises
                // CurrentViewChanged only once for it.
                if (currentView == value) return;
                currentView = value;
                CurrentViewChanged?.Invoke(this, new ViewEventArgs(value));
            }
        }

        public void RegisterDocumentsHost(IDocumentsHostWindow documentsHost)
        {
            this.documentsHost = documentsHost;
            var view = documentsHost.DocumentManager.View;
            view.DocumentActivated += (_, e) =>
            {
                LastActiveDocument = e.Document;
                CurrentView = e.Document.Control as BaseUIView;
                CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
            };
            view.DocumentClosing += (_, e) =>
            {
                // Controls that are not IDocumentView close without consulting ViewClosing
                // listeners.
                if (e.Document.Control is not IDocumentView document) return;
                var args = new DocumentViewClosingEventArgs(document);
                ViewClosing?.Invoke(this, args);
                // The || short-circuits, so a listener that cancels stops the close before any
                // unsaved-changes prompt is shown.
                e.Cancel = args.Cancel || document is IWorkDocumentView work && !workDocumentService.UnsavedCheck(work);
            };
            view.DocumentClosed += (_, e) =>
            {
                // If the document closing was the last active one, fall back to the manager's
                // active document, which may be null, and announce the change.
                if (e.Document == LastActiveDocument)
                {
                    LastActiveDocument = view.ActiveDocument;
                    CurrentDocumentChanged?.Invoke(this, EventArgs.Empty);
                }
                if (e.Document.Control is BaseUIView closed) UnregisterView(closed);
            };
        }

        public void RegisterView(BaseUIView view)
        {
            if (views.Contains(view)) return;
            views.Add(view);
            view.Enter += View_Enter;
            view.RegisterView();
            // the messages of the views' code and data are listed in the Messages window
            if (view is WelriTia.Shared.Services.IMessagePoster poster) Program.DI<WelriTia.Shared.Services.Messages.IModelMessagesService>().RegisterMessagePoster(poster);
        }

        public void UnregisterView(BaseUIView view)
        {
            // Remove returns false for a view that is not registered, so a repeated unregister
            // does nothing and ViewClosed fires once per view.
            if (!views.Remove(view)) return;
            view.Enter -= View_Enter;
            view.UnregisterView();
            if (view is WelriTia.Shared.Services.IMessagePoster poster) Program.DI<WelriTia.Shared.Services.Messages.IModelMessagesService>().UnregisterMessagePoster(poster);
            // Going through the setter raises CurrentViewChanged with null.
            if (currentView == view) CurrentView = null;
            ViewClosed?.Invoke(this, new ViewEventArgs(view));
        }

        private void View_Enter(object sender, EventArgs e) => CurrentView = (BaseUIView)sender;

        /// <summary>Adds the view as a new document of the main form and makes it the current one.</summary>
        public void New(BaseUIView view)
        {
            // Registering first puts the view in Views, with its Enter handler attached, before
            // the document manager shows it.
            RegisterView(view);
            DocumentView.AddDocument(view, view.Caption);
            ViewCreated?.Invoke(this, new ViewEventArgs(view));
        }

        public T New<T>(string caption, bool noSuffix = false) where T : BaseUIView, new()
        {
            // With noSuffix the caption is used as given, even when an open document already has
            // it.
            var view = new T { Caption = noSuffix ? caption : UniqueCaption(caption) };
            New(view);
            return view;
        }

        /// <summary>"Caption", else the first free "Caption 2", "Caption 3", ... among the open documents.</summary>
        private string UniqueCaption(string caption)
        {
            // With "DAX Query" and "DAX Query 2" open, "DAX Query" yields "DAX Query 3"; captions
            // compare case-sensitively.
            var taken = new HashSet<string>(Documents.Select(d => d.Caption));
            if (!taken.Contains(caption)) return caption;
            var n = 2;
            while (taken.Contains($"{caption} {n}")) n++;
            return $"{caption} {n}";
        }

        public void AcceptAll()
        {
            // ToList takes the dirty views before any commit, so commits that change IsDirty do
            // not disturb the enumeration.
            foreach (var view in views.OfType<ICommitableView>().Where(v => v.IsDirty).ToList()) view.Commit();
        }

        public bool SaveAndClose(bool closePersistent, bool closeRetainedDocuments = false)
        {
            // Approve returns null when the user declines, and then nothing is closed and the
            // result is false.
            var toClose = ModelChangeApproval.Approve(Documents.OfType<IWorkDocumentView>(), Program.DI<IMessageDialogService>(), workDocumentService, closePersistent, closeRetainedDocuments);
            if (toClose == null) return false;
            foreach (var view in toClose.OfType<BaseUIView>()) Close(view);
            return true;
        }

        private void Close(BaseUIView view)
        {
            // Tool windows have no document, so they are only unregistered; documents close
            // through the controller, which raises DocumentClosing and DocumentClosed.
            var document = documentsHost?.DocumentManager.GetDocument(view);
            if (document != null) DocumentView.Controller.Close(document);
            else UnregisterView(view);
        }

        public void GoTo(BaseUIView view)
        {
            var document = documentsHost?.DocumentManager.GetDocument(view);
            if (document != null) DocumentView.Controller.Activate(document);
            else
            {
                // A tool window has no document to activate, so its dock panel is shown and the
                // view itself is focused.
                view.GetParentPanel()?.Show();
                view.Focus();
            }
        }

        public void RefreshDataViewsBackground()
        {
            // The refreshes are started without being awaited; each runs on its own with no
            // cancellation.
            foreach (var view in views.OfType<IRefreshableDataView>().Where(v => v.AutoRefresh).ToList())
                _ = view.RefreshDataAsync(CancellationToken.None);
        }

        public void UpdateSave(BarItem saveBarItem)
        {
            var document = CurrentDocument as IWorkDocumentView;
            saveBarItem.Enabled = document != null;
            // Without a work document the format string itself becomes the caption.
            saveBarItem.Caption = document != null ? string.Format(Strings.FileMenuSaveCaption, document.Caption) : Strings.FileMenuSaveCaption;
        }

        public void Save()
        {
            if (CurrentDocument is IWorkDocumentView document) workDocumentService.Save(document);
        }

        public bool CanSaveAll() => Documents.OfType<IWorkDocumentView>().Any(d => d.IsDirty);

        public void SaveAll()
        {
            // Stops at the first save that fails or is cancelled, which leaves the rest of the
            // documents dirty.
            foreach (var document in Documents.OfType<IWorkDocumentView>().Where(d => d.IsDirty).ToList())
                if (!workDocumentService.Save(document)) return;
        }

        public bool CanSaveAs() => CurrentDocument is IWorkDocumentView;

        public void SaveAs()
        {
            if (CurrentDocument is IWorkDocumentView document) workDocumentService.SaveAs(document);
        }

        public bool CanCloseDocument() => LastActiveDocument != null;

        public void CloseDocument()
        {
            // Closing through the controller raises DocumentClosing, so ViewClosing listeners and
            // the unsaved-changes prompt still apply.
            if (LastActiveDocument != null) DocumentView.Controller.Close(LastActiveDocument);
        }
    }
}
