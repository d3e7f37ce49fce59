/*
 * Supplies the application's own text for DevExpress toolbar, menu, ribbon and skin strings. The
 * library asks for a BarString id, and the override looks that id up in a switch and returns the
 * matching member of WelriTia.UI.Resources.DevExpressStrings. Any id the switch does not list gets
 * the base BarLocalizer's built-in text. Nothing is cached or stored, so each request reads the
 * resource member afresh, and one instance can serve every request.
 */
using DevExpress.XtraBars;
using DevExpress.XtraBars.Localization;

namespace WelriTia.UI.Localization;

/// <summary>
/// Declared without an access modifier, so it is internal to this assembly, and code that installs
/// it as the bar localizer must live in the same assembly. It derives from BarLocalizer and
/// overrides only the string lookup.
/// </summary>
class CustomBarLocalizer : BarLocalizer
{
    /// <summary>
    /// Maps one BarString id to display text. Every listed case returns at once, so cases never
    /// fall through and their order does not change the result. The compiler rejects a second case
    /// for the same id, so each id has exactly one source. If a resource member yields null, that
    /// null is returned as-is rather than replaced by the base text, because the base is reached
    /// only for unlisted ids.
    /// </summary>
    public override string GetLocalizedString(BarString id)
    {
        // To localize another id, add a case here that returns a DevExpressStrings member. The
        // existing cases name that member BarString_ plus the enum member's name, so
        // BarString.Visible pairs with BarString_Visible and each pair can be checked by eye.
        // Removing a case still compiles, but that id silently reverts to the base text.
        switch (id)
        {
            // The bar pop-up and customization texts begin here, running from the popup menu
            // editor through the reset, customize and cancel buttons. Each is a direct resource
            // read with no formatting applied.
            case BarString.PopupMenuEditor:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_PopupMenuEditor;
            case BarString.AddOrRemove:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_AddOrRemove;
            case BarString.Visible:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_Visible;
            // ResetBar and ResetBarCaption are separate ids, so each needs its own resource entry.
            // Mapping only one would leave the other in the library's default language.
            case BarString.ResetBar:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ResetBar;
            case BarString.ResetBarCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ResetBarCaption;
            case BarString.ResetButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ResetButton;
            case BarString.CustomizeButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeButton;
            case BarString.CancelButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CancelButton;
            case BarString.ToolbarNameCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ToolbarNameCaption;
            case BarString.NewToolbarCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_NewToolbarCaption;
            // Returned unchanged: the id's name marks it as a format pattern, and this method
            // inserts nothing into it. The resource text should therefore keep whatever
            // placeholders the base BarLocalizer's text for this id carries.
            case BarString.NewToolbarCustomNameFormat:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_NewToolbarCustomNameFormat;
            case BarString.RenameToolbarCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RenameToolbarCaption;
            case BarString.CustomizeWindowCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeWindowCaption;
            // The seven MenuAnimation ids, System through Default, are all mapped. Dropping one
            // would put a single default-language entry among translated ones.
            case BarString.MenuAnimationSystem:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationSystem;
            case BarString.MenuAnimationNone:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationNone;
            case BarString.MenuAnimationSlide:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationSlide;
            case BarString.MenuAnimationFade:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationFade;
            case BarString.MenuAnimationUnfold:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationUnfold;
            case BarString.MenuAnimationRandom:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationRandom;
            case BarString.MenuAnimationDefault:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MenuAnimationDefault;
            // Five ribbon toolbar ids cover placement above and below, add, minimize ribbon and
            // remove, each read straight from the resource class.
            case BarString.RibbonToolbarAbove:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonToolbarAbove;
            case BarString.RibbonToolbarBelow:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonToolbarBelow;
            case BarString.RibbonToolbarAdd:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonToolbarAdd;
            case BarString.RibbonToolbarMinimizeRibbon:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonToolbarMinimizeRibbon;
            case BarString.RibbonToolbarRemove:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonToolbarRemove;
            // RibbonGalleryFilter and RibbonGalleryFilterNone are both mapped, so neither falls
            // back to the base text while the other is translated.
            case BarString.RibbonGalleryFilter:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonGalleryFilter;
            case BarString.RibbonGalleryFilterNone:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonGalleryFilterNone;
            // Three bar item ids and two ribbon page ids follow. The resource value is returned
            // even when it matches the base text, so editing the resource entry is what changes
            // these captions.
            case BarString.BarUnassignedItems:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_BarUnassignedItems;
            case BarString.BarAllItems:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_BarAllItems;
            case BarString.BarUnusedItems:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_BarUnusedItems;
            case BarString.RibbonUnassignedPages:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonUnassignedPages;
            case BarString.RibbonAllPages:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonAllPages;
            // NewToolbarName, NewMenuName and NewStatusBarName are separate from
            // NewToolbarCustomNameFormat above. Each has its own resource entry and is returned
            // without formatting.
            case BarString.NewToolbarName:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_NewToolbarName;
            case BarString.NewMenuName:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_NewMenuName;
            case BarString.NewStatusBarName:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_NewStatusBarName;
            // Six window button ids, Close through FullScreen, map one-to-one. The text is
            // returned without trimming or length checks.
            case BarString.CloseButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CloseButton;
            case BarString.MinimizeButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MinimizeButton;
            case BarString.MaximizeButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MaximizeButton;
            case BarString.RestoreButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RestoreButton;
            case BarString.HelpButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_HelpButton;
            case BarString.FullScreenButton:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_FullScreenButton;
            // Five Skins ids are mapped here: Main, Office, Theme, Bonus and Custom. The
            // SkinCategory ids below are different enum members and need their own cases.
            case BarString.SkinsMain:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinsMain;
            case BarString.SkinsOffice:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinsOffice;
            case BarString.SkinsTheme:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinsTheme;
            case BarString.SkinsBonus:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinsBonus;
            case BarString.SkinsCustom:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinsCustom;

            // Eleven SkinCategory ids follow, from SVG to Custom. A category id outside this list
            // would reach the default branch and show the base text.
            case BarString.SkinCategorySVG:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategorySVG;
            case BarString.SkinCategoryDefault:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryDefault;
            case BarString.SkinCategoryLatestOfficeSkins:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryLatestOfficeSkins;
            case BarString.SkinCategoryVisualStudio:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryVisualStudio;
            case BarString.SkinCategoryPreviousOfficeSkins:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryPreviousOfficeSkins;
            case BarString.SkinCategoryThematicFlat:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryThematicFlat;
            case BarString.SkinCategorySeasonal:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategorySeasonal;
            case BarString.SkinCategoryThematic:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryThematic;
            case BarString.SkinCategoryRetroFlat:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryRetroFlat;
            case BarString.SkinCategoryRetro3D:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryRetro3D;
            case BarString.SkinCategoryCustom:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCategoryCustom;

            // Nine palette and accent-color ids follow. SkinCustomAccentColorItemCaption and
            // SkinCustomAccentColor2ItemCaption are distinct ids with distinct resource members.
            case BarString.SkinPaletteGalleryDisabledItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinPaletteGalleryDisabledItemCaption;
            case BarString.SkinPaletteGalleryDisabledItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinPaletteGalleryDisabledItemDescription;
            case BarString.SkinTrackWindowsAppModeItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinTrackWindowsAppModeItemCaption;
            case BarString.SkinResetToOriginalPaletteItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinResetToOriginalPaletteItemCaption;
            case BarString.SkinTrackWindowsAccentColorItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinTrackWindowsAccentColorItemCaption;
            case BarString.SkinCustomAccentColorItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCustomAccentColorItemCaption;
            case BarString.SkinCustomAccentColorActionItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCustomAccentColorActionItemCaption;
            case BarString.SkinCustomAccentColorGroupColorsCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCustomAccentColorGroupColorsCaption;
            case BarString.SkinCustomAccentColor2ItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SkinCustomAccentColor2ItemCaption;

            // The expand, collapse and switch ribbon super tips each have a header id and a text
            // id. Both entries of each pair must exist in the resource class for the tip to stay
            // in one language.
            case BarString.ShowScreenTipsOnToolbarsName:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ShowScreenTipsOnToolbarsName;
            case BarString.ShowShortcutKeysOnScreenTipsName:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ShowShortcutKeysOnScreenTipsName;
            case BarString.ExpandRibbonSuperTipHeader:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ExpandRibbonSuperTipHeader;
            case BarString.CollapseRibbonSuperTipHeader:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CollapseRibbonSuperTipHeader;
            case BarString.ExpandRibbonSuperTipText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ExpandRibbonSuperTipText;
            case BarString.CollapseRibbonSuperTipText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CollapseRibbonSuperTipText;
            case BarString.SwitchRibbonsSuperTipHeader:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SwitchRibbonsSuperTipHeader;
            case BarString.SwitchRibbonsSuperTipText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SwitchRibbonsSuperTipText;
            // MoreCommands through CustomizeToolbarSuperTipText are mapped individually. The
            // ribbon and toolbar variants share no text.
            case BarString.MoreCommands:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_MoreCommands;
            case BarString.CustomizeRibbon:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeRibbon;
            case BarString.CustomizeQuickAccessToolbar:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeQuickAccessToolbar;
            case BarString.CustomizeToolbarText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeToolbarText;
            case BarString.CustomizeToolbarSuperTipText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_CustomizeToolbarSuperTipText;
            // The ribbon customization option ids and the reset, import and export command ids map
            // one-to-one.
            case BarString.RibbonCustomizationOptionToolbar:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationOptionToolbar;
            case BarString.RibbonCustomizationOptionAllTabs:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationOptionAllTabs;
            case BarString.RibbonCustomizationOptionAllCommands:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationOptionAllCommands;
            // The suffix is returned as a bare string, and this method joins it to nothing.
            case BarString.RibbonCustomizationStandardCustomItemSuffix:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationStandardCustomItemSuffix;
            case BarString.RibbonCustomizationResetSelectedTabSettingsCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationResetSelectedTabSettingsCommand;
            case BarString.RibbonCustomizationResetSettingsCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationResetSettingsCommand;
            case BarString.RibbonCustomizationImportSettingsCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationImportSettingsCommand;
            case BarString.RibbonCustomizationExportSettingsCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationExportSettingsCommand;
            // Three default alias ids, for new tab, group and category, come before the matching
            // new-category, new-page and new-group command ids. The alias and the command for the
            // same object are separate ids.
            case BarString.RibbonCustomizationNewTabDefaultAlias:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewTabDefaultAlias;
            case BarString.RibbonCustomizationNewGroupDefaultAlias:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewGroupDefaultAlias;
            case BarString.RibbonCustomizationNewCategoryDefaultAlias:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewCategoryDefaultAlias;

            case BarString.RibbonCustomizationNewCategoryCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewCategoryCommand;
            case BarString.RibbonCustomizationNewPageCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewPageCommand;
            case BarString.RibbonCustomizationNewGroupCommand:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationNewGroupCommand;
            // The rename, remove, add, down and up action texts are each a direct resource read.
            case BarString.RibbonCustomizationRenameText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationRenameText;
            case BarString.RibbonCustomizationRemoveText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationRemoveText;
            case BarString.RibbonCustomizationAddText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationAddText;
            case BarString.RibbonCustomizationDownText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationDownText;
            case BarString.RibbonCustomizationUpText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCustomizationUpText;
            case BarString.RibbonCaptionTextNone:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonCaptionTextNone;
            // Six touch and mouse mode ids follow: a command text, a gallery group text, and a
            // caption and description for each of the touch and mouse items. Caption and
            // description are separate ids.
            case BarString.RibbonTouchMouseModeCommandText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeCommandText;
            case BarString.RibbonTouchMouseModeGalleryGroupText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeGalleryGroupText;
            case BarString.RibbonTouchMouseModeTouchItemText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeTouchItemText;
            case BarString.RibbonTouchMouseModeMouseItemText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeMouseItemText;
            case BarString.RibbonTouchMouseModeTouchItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeTouchItemDescription;
            case BarString.RibbonTouchMouseModeMouseItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonTouchMouseModeMouseItemDescription;
            // ColorAuto and the accordion search prompt are also BarString ids, so this same
            // override supplies them.
            case BarString.ColorAuto:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ColorAuto;
            case BarString.AccordionControlSearchBoxPromptText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_AccordionControlSearchBoxPromptText;
            // The full-screen, minimized and expanded ribbon states each have an item caption, a
            // menu item caption and a description, nine ids in all, mapped individually.
            case BarString.RibbonFullScreenItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonFullScreenItemCaption;
            case BarString.RibbonFullScreenMenuItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonFullScreenMenuItemCaption;
            case BarString.RibbonFullScreenItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonFullScreenItemDescription;
            case BarString.RibbonMinimizedItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonMinimizedItemCaption;
            case BarString.RibbonMinimizedMenuItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonMinimizedMenuItemCaption;
            case BarString.RibbonMinimizedItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonMinimizedItemDescription;
            case BarString.RibbonExpandedItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonExpandedItemCaption;
            case BarString.RibbonExpandedMenuItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonExpandedMenuItemCaption;
            case BarString.RibbonExpandedItemDescription:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonExpandedItemDescription;
            // Show and hide quick access toolbar captions, and classic and simplified layout
            // captions, come in opposing pairs. Both sides of each pair are mapped.
            case BarString.ShowQuickAccessToolbarItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ShowQuickAccessToolbarItemCaption;
            case BarString.HideQuickAccessToolbarItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_HideQuickAccessToolbarItemCaption;
            case BarString.ClassicRibbonLayoutItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ClassicRibbonLayoutItemCaption;
            case BarString.SimplifiedRibbonLayoutItemCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_SimplifiedRibbonLayoutItemCaption;
            // Next come the layout group header and show-group-header texts, then the ribbon
            // search item's null text and no-matches message.
            case BarString.RibbonLayoutGroupHeader:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonLayoutGroupHeader;
            case BarString.ShowRibbonGroupHeader:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_ShowRibbonGroupHeader;
            case BarString.RibbonSearchItemNullText:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonSearchItemNullText;
            case BarString.RibbonSearchItemNoMatchesFound:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_RibbonSearchItemNoMatchesFound;
            // FormToolbar and the two workspace replace ids are the last listed.
            // WorkspaceMenuItemReplaceMessage and its caption are separate ids, so both need
            // resource entries.
            case BarString.FormToolbar:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_FormToolbar;
            case BarString.WorkspaceMenuItemReplaceMessage:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_WorkspaceMenuItemReplaceMessage;
            case BarString.WorkspaceMenuItemReplaceCaption:
                return WelriTia.UI.Resources.DevExpressStrings.BarString_WorkspaceMenuItemReplaceCaption;

            // Any id not listed above gets the base BarLocalizer's text, so an unmapped id still
            // shows text instead of failing. A BarString member with no case here returns exactly
            // what the library would return without this class.
            default:
                return base.GetLocalizedString(id);
        }
    }
}
