namespace WelriTia.UI.Services;

using Dax.Debugger;
using System;
using WelriTia.UI.Views;

/// <summary>
/// Debugger service.  Owns the lifecycle of the debug session.
/// The UI layer interacts with this service through command-level methods only.
/// </summary>
internal interface IDebugService : IDebugSessionProvider
{
    // -----------------------------------------------------------------------
    // State
    // -----------------------------------------------------------------------

    bool Active { get; }

    // -----------------------------------------------------------------------
    // Events
    // -----------------------------------------------------------------------

    /// <summary>Raised when the debug session starts or ends.</summary>
    event EventHandler DebugActiveChanged;

    /// <summary>
    /// Raised when the debug context changes, with the details carried in
    /// DebugContextChangedEventArgs.
    /// </summary>
    event EventHandler<DebugContextChangedEventArgs> DebugContextChanged;

    event EventHandler EvaluationContextStackChanged;

    /// <summary>
    /// Distinct from Active: this reports whether debugging can be used, while Active reports
    /// whether a session is running.
    /// </summary>
    bool DebuggerEnabled { get; }

    // -----------------------------------------------------------------------
    // Commands (entry from UI)
    // -----------------------------------------------------------------------

    /// <summary>Starts a debug session at <paramref name="entryPoint"/>.</summary>
    void Start(DebugEntryPoint entryPoint);

    /// <summary>Starts a debug session at <paramref name="entryPoint"/> for <paramref name="queryView"/>.</summary>
    void Start(DebugEntryPoint entryPoint, IDebugCodeView queryView);

    /// <summary>Stops the active debug session.</summary>
    void Stop();

    IDebugStepper Stepper { get; }

    /// <summary>
    /// Returns a bool so the caller can tell whether editing the query may proceed after the
    /// debugger has been asked to stop.
    /// </summary>
    bool StopForQueryEdit();

    /// <summary>
    /// Takes the view being closed so the prompt can apply to that document; the bool reports the
    /// outcome.
    /// </summary>
    bool PromptEndDebug(WelriTia.Shared.Services.Documents.IDocumentView closingView);
}
