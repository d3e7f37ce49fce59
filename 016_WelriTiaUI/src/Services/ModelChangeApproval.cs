using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using WelriTia.Shared.Services;
using WelriTia.Shared.Services.Documents;
using IWorkDocumentView = WelriTia.Shared.Services.Documents.IWorkDocumentView;
using WorkDocumentType = WelriTia.Shared.Services.Documents.WorkDocumentType;
using WelriTia.UI.Resources;
using WelriTia.UI.Views;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Services;

/// <summary>
/// Decides whether a model replacement (reload or model swap) may proceed, and which documents it closes.
///
/// First asks about retained pivot grids, then runs the unsaved check on the documents that close.
///
/// Returns null if the reload or model swap should be cancelled, or the documents that the model change closes.
/// </summary>
internal static class ModelChangeApproval
{
    public static List<IWorkDocumentView> Approve(IEnumerable<IWorkDocumentView> openDocuments, IMessageDialogService messageDialogService,
        IWorkDocumentService workDocumentService, bool closePersistent, bool closeRetainedDocuments)
    {
        // The sequence is walked twice, once for the pivot grid check and once to pick the
        // documents to close, so a lazy source is materialized once here.
        var documents = openDocuments as IList<IWorkDocumentView> ?? openDocuments.ToList();

        // The pivot grid prompt comes before the unsaved check, so cancelling it leaves no save
        // dialogs shown.
        if (!ConfirmRetainedPivotGrids(documents, messageDialogService, closePersistent, closeRetainedDocuments))
            return null;

        var toClose = documents.DocumentsClosedByModelChange(closePersistent, closeRetainedDocuments);
        // With nothing to close there is nothing unsaved to ask about, and the empty list still
        // means the change may proceed.
        if (toClose.Count == 0)
            return toClose;

        // Null, not an empty list, signals cancellation to the caller.
        if (!workDocumentService.UnsavedCheck(toClose))
            return null;

        return toClose;
    }

    /// <summary>
    /// Asks before a model replacement that retained pivot grids survive. Returns false when the user cancels.
    /// </summary>
    private static bool ConfirmRetainedPivotGrids(IEnumerable<IWorkDocumentView> documents, IMessageDialogService messageDialogService,
        bool closePersistent, bool closeRetainedDocuments)
    {
        if (!IsRaisedFor(documents, closePersistent, closeRetainedDocuments))
            return true;

        var response = messageDialogService.ShowCustomPrompt(
            Strings.RetainedPivotGridsWillBeRebound,
            Strings.RetainedPivotGridsWillBeReboundText,
            [DialogResult.Yes, DialogResult.Continue, DialogResult.Cancel],
            [Strings.Yes, Strings.YesDontAskAgain, Strings.Cancel],
            SystemIcons.Warning
        );

        // "Yes, don't ask again" still proceeds, but turns off the preference that IsRaisedFor
        // checks.
        if (response == DialogResult.Continue)
            PreferencesHelper.Current.DataBrowsing.WarnIfPivotGridFieldsMismatch = false;

        // Only Cancel stops the change; any other response, including one outside the three
        // offered, lets it proceed.
        return response != DialogResult.Cancel;
    }

    /// <summary>
    /// True when the warning applies: retained documents are kept, no reload is in progress, browse documents
    /// survive a model change, the warning is enabled, and a browse document has something to lose.
    /// </summary>
    internal static bool IsRaisedFor(IEnumerable<IWorkDocumentView> documents, bool closePersistent, bool closeRetainedDocuments)
    {
        // When retained or persistent documents close anyway, no pivot grid survives to be
        // rebound.
        if (closePersistent || closeRetainedDocuments)
            return false;

        // A reload in progress is not asked about.
        if (Program.DI<IModelManagerService>().IsReloadingModel)
            return false;

        // Nothing to ask when browse documents don't survive a model change.
        var retain = WorkDocumentType.Browse.IsRetainedAcrossModelChange();
        if (!retain)
            return false;

        if (!PreferencesHelper.Current.DataBrowsing.WarnIfPivotGridFieldsMismatch)
            return false;

        return documents.Any(HasSomethingToLose);
    }

    /// <summary>
    /// Only a browse document with a pivot layout, or one that doesn't report its layout, has something to lose.
    /// </summary>
    private static bool HasSomethingToLose(IWorkDocumentView document)
    {
        if (document.Type != WorkDocumentType.Browse)
            return false;

        // A browse document that doesn't implement IPivotLayoutDocument counts as having a layout,
        // so the warning errs toward asking.
        return document is not IPivotLayoutDocument layout || layout.HasPivotLayout;
    }
}
