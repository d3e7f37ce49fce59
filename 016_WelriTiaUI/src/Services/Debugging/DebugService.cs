using Dax.Debugger;
using WelriTia.Shared.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using IDocumentView = WelriTia.Shared.Services.Documents.IDocumentView;

namespace WelriTia.UI.Services.Debugging
{
    /// <summary>
    /// Holds the one debug session: Start analyses the entry point against the loaded model and hands the
    /// session to the code view that shows it (a new debug script view when none is given); Stop ends it.
    /// Editing the debugged query or closing its view asks first, since that ends the session.
    /// </summary>
    internal class DebugService : IDebugService
    {
        private readonly IModelHandlerProvider modelHandlerProvider;
        private readonly IFeatureSwitchService featureSwitches;
        private readonly IViewFactory viewFactory;
        private readonly IMessageDialogService messageDialogs;
        private IDebugCodeView codeView;

        public DebugService(IModelHandlerProvider modelHandlerProvider, IFeatureSwitchService featureSwitches, IViewFactory viewFactory, IMessageDialogService messageDialogs)
        {
            this.modelHandlerProvider = modelHandlerProvider;
            this.featureSwitches = featureSwitches;
            this.viewFactory = viewFactory;
            this.messageDialogs = messageDialogs;
            Stepper = new DebugStepper(this);
        }

        public IDebugSession DebugSession { get; private set; }
        public IDebugStepper Stepper { get; }
        public bool Active => DebugSession != null;
        public bool DebuggerEnabled => featureSwitches.DaxDebugging;

        public event EventHandler DebugSessionChanged;
        public event EventHandler DebugActiveChanged;
        public event EventHandler<DebugContextChangedEventArgs> DebugContextChanged;
        public event EventHandler EvaluationContextStackChanged;

        public void Start(DebugEntryPoint entryPoint) => Start(entryPoint, viewFactory.CreateDebugScriptView(Strings.DebugCaption));

        public void Start(DebugEntryPoint entryPoint, IDebugCodeView queryView)
        {
            Stop();
            // Null preferences and formatting options: the session uses its defaults.
            var session = new DebugSession(null, null);
            session.Reset(new DebugSessionInitInfo { Handler = modelHandlerProvider.ModelHandler, EntryPoint = entryPoint });
            session.DebugContextChanged += (_, e) => DebugContextChanged?.Invoke(this, e);
            session.EvaluationContextStack.CurrentIndexChanged += (_, _) => EvaluationContextStackChanged?.Invoke(this, EventArgs.Empty);
            DebugSession = session;
            codeView = queryView;
            queryView.SetDebugSession(session);
            DebugSessionChanged?.Invoke(this, EventArgs.Empty);
            DebugActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Stop()
        {
            if (!Active) return;
            codeView?.EndDebugSession();
            DebugSession.Dispose();
            DebugSession = null;
            codeView = null;
            DebugSessionChanged?.Invoke(this, EventArgs.Empty);
            DebugActiveChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Editing the query ends the session: true when there is none or the user agrees to end it.</summary>
        public bool StopForQueryEdit()
        {
            if (!Active) return true;
            if (messageDialogs.ShowPrompt(Strings.DebugCaption, Strings.UnsavedCheckDebugSessionWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                return false;
            Stop();
            return true;
        }

        /// <summary>Closing the view that shows the session asks to end it; other views close freely.</summary>
        public bool PromptEndDebug(IDocumentView closingView)
            => !Active || !ReferenceEquals(closingView, codeView) || StopForQueryEdit();
    }
}
