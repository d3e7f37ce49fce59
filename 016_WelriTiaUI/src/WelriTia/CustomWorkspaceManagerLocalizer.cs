/*
 * Renames the DevExpress document manager's "workspace" wording to "layout" wording in its menus,
 * dialogs and prompts. GetLocalizedString returns fixed texts for some string ids, rewrites the
 * base text for others, and passes the rest through unchanged. The constructor also subscribes to
 * a static XtraLocalizer event, so the naming form's caption and label, which are looked up as
 * container resources rather than string ids, get renamed too.
 */
using DevExpress.Utils.Localization;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Docking2010;
using System;

namespace WelriTia
{
    class CustomWorkspaceManagerLocalizer : DocumentManagerLocalizer
    {

        public CustomWorkspaceManagerLocalizer() 
        {
            // The handler is attached to a static event, so it answers resource lookups raised
            // anywhere, not only calls that go through this localizer instance.
            XtraLocalizer.QueryLocalizedStringContainerResource += XtraLocalizer_QueryLocalizedStringContainerResource;
        }

        public override string GetLocalizedString(DocumentManagerStringId id)
        {
            switch (id)
            {
                case DocumentManagerStringId.LayoutApply: return "Apply layout";
                case DocumentManagerStringId.LayoutLoad: return "Load layout...";
                case DocumentManagerStringId.LayoutRemove: return "Remove layout";
                case DocumentManagerStringId.LayoutRemoveAll: return "Remove all layouts";
                case DocumentManagerStringId.LayoutSave: return "Save layout";
                case DocumentManagerStringId.LayoutSaveAs: return "Save layout as...";
                case DocumentManagerStringId.WorkspaceStateFormText: return "Manage layouts";
                case DocumentManagerStringId.WorkspaceStateFormSaveLayout: return "Capture current layout";
                case DocumentManagerStringId.MDIButtonToolTip: return "Manage layouts...";
                case DocumentManagerStringId.WorkspaceStateFormLoadButton: return "Load layout";
                case DocumentManagerStringId.WorkspaceStateFormRemoveAll: return "Are you sure you want to remove all layouts?";
                case DocumentManagerStringId.WorkspaceStateFormSaveButton: return "Save layout";
                // The text keeps the {0} composite-format placeholder for the value inserted
                // there.
                case DocumentManagerStringId.WorkspaceStateFormRemoveSingle: return "Are you sure you want to remove the {0} layout?";

                case DocumentManagerStringId.WorkspaceStateFormApplyButton:
                case DocumentManagerStringId.WorkspaceStateFormSaveLayoutTitle:
                case DocumentManagerStringId.WorkspaceStateFormStoredLayouts:
                case DocumentManagerStringId.WorkspaceStateFormManageLayouts:
                case DocumentManagerStringId.WorkspaceStateFormRemoveButton:
                case DocumentManagerStringId.WorkspaceStateFormRemoveAllButton:
                case DocumentManagerStringId.WorkspaceStateFormLayoutName:
                case DocumentManagerStringId.WorkspaceStateFormLayoutNameMessage:
                    // Replace is case-sensitive, so two calls are needed to cover lowercase and
                    // capitalized forms; for example "Workspace name" becomes "Layout name". Other
                    // casings, such as all caps, are left as they are.
                    return base.GetLocalizedString(id).Replace("workspace", "layout").Replace("Workspace", "Layout");

                default:
                    // All other ids keep the base localizer's text.
                    return base.GetLocalizedString(id);
            }
        }

        public void XtraLocalizer_QueryLocalizedStringContainerResource(object sender, XtraLocalizer.QueryLocalizedStringEventArgs e)
        {
            // Only this form type is matched, and only its two resource ids are changed; any other
            // value in the event args is left untouched.
            if (e.ContainerType == typeof(WorkspaceNameForm))
            {
                if (e.ResourceStringID == "DevExpress.XtraBars.WorkspaceNameForm.Text")
                {
                    e.Value = "New Layout";
                }
                if (e.ResourceStringID == "DevExpress.XtraBars.WorkspaceNameForm.lblWorkspaceName.Text")
                {
                    e.Value = "Layout Name";
                }
            }
        }
    }
}
