/*
 * Replaces the built-in text of the DevExpress document manager's commands, buttons, dialogs and
 * warnings with strings from the application's DevExpressStrings resources. It does this in two
 * ways. The GetLocalizedString override maps each listed DocumentManagerStringId to a resource
 * property and hands any other id back to the base localizer. The constructor also subscribes to
 * the static XtraLocalizer container-resource event, which covers the WorkspaceNameForm caption
 * and label that are looked up by resource id rather than by enum value. That second path only
 * takes effect once an instance has been constructed.
 */
using DevExpress.Utils.Localization;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using static DevExpress.XtraBars.Docking2010.DocumentManagerStringId;

namespace WelriTia.UI.Localization
{
    /// <summary>
    /// Works by overriding DocumentManagerLocalizer, so it only adds or replaces strings. Anything
    /// it does not recognise keeps the default DevExpress text.
    /// </summary>
    internal class CustomDocumentManagerLocalizer : DocumentManagerLocalizer
    {
        /// <summary>
        /// This id and the next are the exact resource ids the container event reports for
        /// WorkspaceNameForm's Text and lblWorkspaceName.Text. The handler compares them with ==,
        /// which is an ordinal, case-sensitive match. A single differing character makes the
        /// override silently stop applying, and the default text shows instead.
        /// </summary>
        private const string WorkspaceNameFormText = "DevExpress.XtraBars.WorkspaceNameForm.Text";
        private const string WorkspaceNameFormLabelText = "DevExpress.XtraBars.WorkspaceNameForm.lblWorkspaceName.Text";

        /// <summary>
        /// The event is static, so the subscription is process-wide rather than scoped to this
        /// instance. The static event keeps a reference to the handler and therefore keeps this
        /// object alive. Every instance constructed adds one more handler, and each one writes the
        /// same values.
        /// </summary>
        public CustomDocumentManagerLocalizer()
        {
            XtraLocalizer.QueryLocalizedStringContainerResource += XtraLocalizer_QueryLocalizedStringContainerResource;
        }

        /// <summary>
        /// The resource property is read on every call rather than cached here, so the text comes
        /// from whatever the resources return at that moment. For example, a request for
        /// CommandCloseAll returns DocumentManagerStringId_CommandCloseAll from DevExpressStrings.
        /// </summary>
        public override string GetLocalizedString(DocumentManagerStringId id)
        {
            // Each arm pairs an enum member, brought into scope by the using static directive,
            // with the resource property of the matching name. To localize another id, add an arm
            // above the discard and a resource entry of the same name. Without a new arm, an id
            // keeps the default text through the discard arm.
            return id switch
            {
                CaptureWorkspaceItemCaption => Resources.DevExpressStrings.DocumentManagerStringId_CaptureWorkspaceItemCaption,
                LoadWorkspaceItemCaption => Resources.DevExpressStrings.DocumentManagerStringId_LoadWorkspaceItemCaption,
                RemoveWorkspaceItemCaption => Resources.DevExpressStrings.DocumentManagerStringId_RemoveWorkspaceItemCaption,
                SaveCurrentWorkspaceItemCaption => Resources.DevExpressStrings.DocumentManagerStringId_SaveCurrentWorkspaceItemCaption,
                SaveWorkspaceItemCaption => Resources.DevExpressStrings.DocumentManagerStringId_SaveWorkspaceItemCaption,
                SaveWorkspaceFormCaption => Resources.DevExpressStrings.DocumentManagerStringId_SaveWorkspaceFormCaption,
                LoadWorkspaceFormCaption => Resources.DevExpressStrings.DocumentManagerStringId_LoadWorkspaceFormCaption,
                WorkspaceNameFormErrorMessage => Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceNameFormErrorMessage,
                WorkspaceNameFormCaption => Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceNameFormCaption,
                WorkspaceNameWarningMessage => Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceNameWarningMessage,
                WorkspaceRemoveWarningMessage => Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceRemoveWarningMessage,
                WorkspaceRemoveCaption => Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceRemoveCaption,
                OpenedWindowsDialogNameColumnCaption => Resources.DevExpressStrings.DocumentManagerStringId_OpenedWindowsDialogNameColumnCaption,
                OpenedWindowsDialogPathColumnCaption => Resources.DevExpressStrings.DocumentManagerStringId_OpenedWindowsDialogPathColumnCaption,
                OpenedWindowsDialogCaption => Resources.DevExpressStrings.DocumentManagerStringId_OpenedWindowsDialogCaption,
                WorkspacesDialogNameColumnCaption => Resources.DevExpressStrings.DocumentManagerStringId_WorkspacesDialogNameColumnCaption,
                WorkspacesDialogPathColumnCaption => Resources.DevExpressStrings.DocumentManagerStringId_WorkspacesDialogPathColumnCaption,
                WorkspacesDialogCaption => Resources.DevExpressStrings.DocumentManagerStringId_WorkspacesDialogCaption,
                CommandActivate => Resources.DevExpressStrings.DocumentManagerStringId_CommandActivate,
                CommandClose => Resources.DevExpressStrings.DocumentManagerStringId_CommandClose,
                CommandCloseAll => Resources.DevExpressStrings.DocumentManagerStringId_CommandCloseAll,
                CommandCloseAllButThis => Resources.DevExpressStrings.DocumentManagerStringId_CommandCloseAllButThis,
                CommandCloseAllButPinned => Resources.DevExpressStrings.DocumentManagerStringId_CommandCloseAllButPinned,
                CommandFloat => Resources.DevExpressStrings.DocumentManagerStringId_CommandFloat,
                CommandFloatAll => Resources.DevExpressStrings.DocumentManagerStringId_CommandFloatAll,
                CommandOpenedWindowsDialog => Resources.DevExpressStrings.DocumentManagerStringId_CommandOpenedWindowsDialog,
                CommandResetLayout => Resources.DevExpressStrings.DocumentManagerStringId_CommandResetLayout,
                CommandWorkspacesDialog => Resources.DevExpressStrings.DocumentManagerStringId_CommandWorkspacesDialog,
                CommandDock => Resources.DevExpressStrings.DocumentManagerStringId_CommandDock,
                CommandDockWidget => Resources.DevExpressStrings.DocumentManagerStringId_CommandDockWidget,
                CommandNewDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandNewDocumentGroup,
                CommandNewHorizontalDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandNewHorizontalDocumentGroup,
                CommandNewVerticalDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandNewVerticalDocumentGroup,
                CommandMoveToNextDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandMoveToNextDocumentGroup,
                CommandMoveToPrevDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandMoveToPrevDocumentGroup,
                CommandMoveToMainDocumentGroup => Resources.DevExpressStrings.DocumentManagerStringId_CommandMoveToMainDocumentGroup,
                CommandPinTab => Resources.DevExpressStrings.DocumentManagerStringId_CommandPinTab,
                CommandUnpinTab => Resources.DevExpressStrings.DocumentManagerStringId_CommandUnpinTab,
                CommandCascade => Resources.DevExpressStrings.DocumentManagerStringId_CommandCascade,
                CommandTileVertical => Resources.DevExpressStrings.DocumentManagerStringId_CommandTileVertical,
                CommandTileHorizontal => Resources.DevExpressStrings.DocumentManagerStringId_CommandTileHorizontal,
                CommandMinimizeAll => Resources.DevExpressStrings.DocumentManagerStringId_CommandMinimizeAll,
                CommandArrangeIcons => Resources.DevExpressStrings.DocumentManagerStringId_CommandArrangeIcons,
                CommandDockAll => Resources.DevExpressStrings.DocumentManagerStringId_CommandDockAll,
                CommandHorizontalOrientation => Resources.DevExpressStrings.DocumentManagerStringId_CommandHorizontalOrientation,
                CommandVerticalOrientation => Resources.DevExpressStrings.DocumentManagerStringId_CommandVerticalOrientation,
                CommandRestore => Resources.DevExpressStrings.DocumentManagerStringId_CommandRestore,
                CommandRestoreAll => Resources.DevExpressStrings.DocumentManagerStringId_CommandRestoreAll,
                CommandMaximize => Resources.DevExpressStrings.DocumentManagerStringId_CommandMaximize,
                ActivateDocumentButtonText => Resources.DevExpressStrings.DocumentManagerStringId_ActivateDocumentButtonText,
                CloseDocumentButtonText => Resources.DevExpressStrings.DocumentManagerStringId_CloseDocumentButtonText,
                CloseAllDocumentsButtonText => Resources.DevExpressStrings.DocumentManagerStringId_CloseAllDocumentsButtonText,
                CloseDocumentWarningMessage => Resources.DevExpressStrings.DocumentManagerStringId_CloseDocumentWarningMessage,
                CloseAllDocumentsWarningMessage => Resources.DevExpressStrings.DocumentManagerStringId_CloseAllDocumentsWarningMessage,
                ApplyWorkspaceButtonText => Resources.DevExpressStrings.DocumentManagerStringId_ApplyWorkspaceButtonText,
                RemoveWorkspaceButtonText => Resources.DevExpressStrings.DocumentManagerStringId_RemoveWorkspaceButtonText,
                RemoveAllWorkspacesButtonText => Resources.DevExpressStrings.DocumentManagerStringId_RemoveAllWorkspacesButtonText,
                SaveWorkspaceButtonText => Resources.DevExpressStrings.DocumentManagerStringId_SaveWorkspaceButtonText,
                SaveWorkspaceAsButtonText => Resources.DevExpressStrings.DocumentManagerStringId_SaveWorkspaceAsButtonText,
                LoadWorkspaceButtonText => Resources.DevExpressStrings.DocumentManagerStringId_LoadWorkspaceButtonText,
                RemoveAllWorkspacesWarningMessage => Resources.DevExpressStrings.DocumentManagerStringId_RemoveAllWorkspacesWarningMessage,
                _ => base.GetLocalizedString(id),
            };
        }

        /// <summary>
        /// Raised by DevExpress when one of its containers looks up a string by resource id. The
        /// handler only writes e.Value for the two WorkspaceNameForm ids. For every other container
        /// or id it leaves e.Value untouched, so the default lookup result stands.
        /// </summary>
        private void XtraLocalizer_QueryLocalizedStringContainerResource(object sender, XtraLocalizer.QueryLocalizedStringEventArgs e)
        {
            // This is an exact type match, so a subclass of WorkspaceNameForm would not be caught
            // here. Its caption and label would keep the default text.
            if (e.ContainerType == typeof(WorkspaceNameForm))
            {
                // The two checks are separate ifs, but the constants differ, so at most one
                // assignment runs for any event. This one supplies the dialog's title text.
                if (e.ResourceStringID == WorkspaceNameFormText)
                {
                    e.Value = Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceNameFormText;
                }
                // This one supplies the text of the label next to the workspace name input on the
                // same form.
                if (e.ResourceStringID == WorkspaceNameFormLabelText)
                {
                    // The value comes from a resource entry that has no DocumentManagerStringId
                    // counterpart. That is why this label is set through the event instead of
                    // through the switch in GetLocalizedString.
                    e.Value = Resources.DevExpressStrings.DocumentManagerStringId_WorkspaceNameFormLabelText;
                }
            }
        }
    }
}
