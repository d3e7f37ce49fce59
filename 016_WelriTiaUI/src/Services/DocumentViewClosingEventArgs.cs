/*
 * Carries the document view being closed, letting a closing handler cancel the close through the
 * inherited Cancel flag.
 */
using System.ComponentModel;
using WelriTia.Shared.Services.Documents;

namespace WelriTia.UI.Services;

internal class DocumentViewClosingEventArgs : CancelEventArgs {
    public IDocumentView View { get; }

    public DocumentViewClosingEventArgs(IDocumentView view) {
        View = view;
    }
}
