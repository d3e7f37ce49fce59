/*
 * Supplies the application's own text for DevExpress dock panel commands and messages. Each of the
 * thirteen listed DockManagerStringId values returns the matching
 * WelriTia.UI.Resources.DevExpressStrings member, and every other id falls back to the base
 * DockManagerLocalizer.
 */
using DevExpress.XtraBars.Docking;

namespace WelriTia.UI.Localization;

/// <summary>
/// Internal by default and stateless, it overrides only the string lookup of DockManagerLocalizer.
/// </summary>
class CustomDockManagerLocalizer : DockManagerLocalizer
{
    /// <summary>
    /// Each case returns at once, so case order has no effect. A null from a resource member is
    /// returned as-is, since the base text is used only in the default branch.
    /// </summary>
    public override string GetLocalizedString(DockManagerStringId id)
    {
        switch (id)
        {
            // The nine Command ids, Activate through Restore, map to resource members named
            // DockManagerStringId_ plus the enum member's name.
            case DockManagerStringId.CommandActivate:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandActivate;
            case DockManagerStringId.CommandAutoHide:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandAutoHide;
            case DockManagerStringId.CommandClose:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandClose;
            case DockManagerStringId.CommandDock:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandDock;
            case DockManagerStringId.CommandDockAsTabbedDocument:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandDockAsTabbedDocument;
            case DockManagerStringId.CommandFloat:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandFloat;
            case DockManagerStringId.CommandMaximize:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandMaximize;
            case DockManagerStringId.CommandMinimize:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandMinimize;
            case DockManagerStringId.CommandRestore:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_CommandRestore;
            // The remaining four ids are message texts rather than command captions.
            // MessageFormPropertyChangedCaption and MessageFormPropertyChangedText are separate
            // ids.
            case DockManagerStringId.DockManagerIsNotInitialized:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_DockManagerIsNotInitialized;
            case DockManagerStringId.MessageFormPropertyChangedCaption:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_MessageFormPropertyChangedCaption;
            case DockManagerStringId.MessageFormPropertyChangedText:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_MessageFormPropertyChangedText;
            case DockManagerStringId.StandardDockModeIsDeprecated:
                return WelriTia.UI.Resources.DevExpressStrings.DockManagerStringId_StandardDockModeIsDeprecated;
            // Unlisted ids keep the library's built-in text.
            default:
                return base.GetLocalizedString(id);
        }
    }
}
