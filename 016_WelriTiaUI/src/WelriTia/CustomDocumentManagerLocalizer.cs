/*
 * Overrides DevExpress document manager texts so the interface speaks of layouts instead of
 * workspaces. Thirteen ids get fixed English strings, eight more reuse the base text with the word
 * swapped, and every other id returns the base text unchanged.
 */
using System;
using DevExpress.XtraBars.Docking2010;

namespace WelriTia
{
    class CustomDocumentManagerLocalizer : DevExpress.XtraBars.Docking2010.DocumentManagerLocalizer
    {
        public override string GetLocalizedString(DevExpress.XtraBars.Docking2010.DocumentManagerStringId id)
        {
            switch (id)
            {
                // Fixed texts do not consult the base localizer at all.
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.CaptureWorkspaceItemCaption: return "Capture current layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.CommandWorkspacesDialog: return "Manage layouts...";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspacesDialogCaption: return "Manage layouts";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.ApplyWorkspaceButtonText: return "Apply layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.LoadWorkspaceButtonText: return "Load layout...";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.RemoveWorkspaceButtonText: return "Remove layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.RemoveAllWorkspacesButtonText: return "Remove all layouts";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.SaveWorkspaceButtonText: return "Save layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.SaveWorkspaceAsButtonText: return "Save layout as...";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.LoadWorkspaceFormCaption: return "Load layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.SaveWorkspaceFormCaption: return "Save layout";
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.RemoveAllWorkspacesWarningMessage: return "Are you sure you want to remove all layouts?";
                // {0} is a composite format placeholder, left for the caller to fill in.
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspaceRemoveWarningMessage: return "Are you sure you want to remove the {0} layout?";

                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.RemoveWorkspaceItemCaption:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.LoadWorkspaceItemCaption:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.SaveWorkspaceItemCaption:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.SaveCurrentWorkspaceItemCaption:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspaceNameFormErrorMessage:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspaceNameFormCaption:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspaceNameWarningMessage:
                case DevExpress.XtraBars.Docking2010.DocumentManagerStringId.WorkspaceRemoveCaption:
                    // These ids keep the base wording and only swap the word, so a base text of
                    // Save Workspace As would become Save Layout As.
                    var originalVal = base.GetLocalizedString(id);
                    // Replace is ordinal and case-sensitive, so only these two spellings change;
                    // an all-caps WORKSPACE would stay as it is.
                    return originalVal.Replace("workspace", "layout").Replace("Workspace", "Layout");

                default:
                    return base.GetLocalizedString(id);
            }
        }
    }
}
