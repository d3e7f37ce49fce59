namespace WelriTia.UI.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class DevExpressStrings {

        internal static string BarString_RibbonTouchMouseModeTouchItemText {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeTouchItemText", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonTouchMouseModeMouseItemText {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeMouseItemText", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonTouchMouseModeTouchItemDescription {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeTouchItemDescription", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonTouchMouseModeMouseItemDescription {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeMouseItemDescription", resourceCulture);
            }
        }
        
        internal static string BarString_ColorAuto {
            get {
                return ResourceManager.GetString("BarString_ColorAuto", resourceCulture);
            }
        }
        
        internal static string BarString_AccordionControlSearchBoxPromptText {
            get {
                return ResourceManager.GetString("BarString_AccordionControlSearchBoxPromptText", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonFullScreenItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonFullScreenItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonFullScreenMenuItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonFullScreenMenuItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonFullScreenItemDescription {
            get {
                return ResourceManager.GetString("BarString_RibbonFullScreenItemDescription", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonMinimizedItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonMinimizedItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonMinimizedMenuItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonMinimizedMenuItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonMinimizedItemDescription {
            get {
                return ResourceManager.GetString("BarString_RibbonMinimizedItemDescription", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonExpandedItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonExpandedItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonExpandedMenuItemCaption {
            get {
                return ResourceManager.GetString("BarString_RibbonExpandedMenuItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonExpandedItemDescription {
            get {
                return ResourceManager.GetString("BarString_RibbonExpandedItemDescription", resourceCulture);
            }
        }
        
        internal static string BarString_ShowQuickAccessToolbarItemCaption {
            get {
                return ResourceManager.GetString("BarString_ShowQuickAccessToolbarItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_HideQuickAccessToolbarItemCaption {
            get {
                return ResourceManager.GetString("BarString_HideQuickAccessToolbarItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_ClassicRibbonLayoutItemCaption {
            get {
                return ResourceManager.GetString("BarString_ClassicRibbonLayoutItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_SimplifiedRibbonLayoutItemCaption {
            get {
                return ResourceManager.GetString("BarString_SimplifiedRibbonLayoutItemCaption", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonLayoutGroupHeader {
            get {
                return ResourceManager.GetString("BarString_RibbonLayoutGroupHeader", resourceCulture);
            }
        }
        
        internal static string BarString_ShowRibbonGroupHeader {
            get {
                return ResourceManager.GetString("BarString_ShowRibbonGroupHeader", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonSearchItemNullText {
            get {
                return ResourceManager.GetString("BarString_RibbonSearchItemNullText", resourceCulture);
            }
        }
        
        internal static string BarString_RibbonSearchItemNoMatchesFound {
            get {
                return ResourceManager.GetString("BarString_RibbonSearchItemNoMatchesFound", resourceCulture);
            }
        }
        
        internal static string BarString_FormToolbar {
            get {
                return ResourceManager.GetString("BarString_FormToolbar", resourceCulture);
            }
        }
        
        internal static string BarString_WorkspaceMenuItemReplaceMessage {
            get {
                return ResourceManager.GetString("BarString_WorkspaceMenuItemReplaceMessage", resourceCulture);
            }
        }
        
        internal static string BarString_WorkspaceMenuItemReplaceCaption {
            get {
                return ResourceManager.GetString("BarString_WorkspaceMenuItemReplaceCaption", resourceCulture);
            }
        }
        
        internal static string WizardStringId_CancelText {
            get {
                return ResourceManager.GetString("WizardStringId_CancelText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_FinishText {
            get {
                return ResourceManager.GetString("WizardStringId_FinishText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_HelpText {
            get {
                return ResourceManager.GetString("WizardStringId_HelpText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_NextText {
            get {
                return ResourceManager.GetString("WizardStringId_NextText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_PreviousText {
            get {
                return ResourceManager.GetString("WizardStringId_PreviousText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_WelcomePageProceedText {
            get {
                return ResourceManager.GetString("WizardStringId_WelcomePageProceedText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_CompletionPageProceedText {
            get {
                return ResourceManager.GetString("WizardStringId_CompletionPageProceedText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_WelcomePageTitleText {
            get {
                return ResourceManager.GetString("WizardStringId_WelcomePageTitleText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_CompletionPageTitleText {
            get {
                return ResourceManager.GetString("WizardStringId_CompletionPageTitleText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_WelcomePageIntroductionText {
            get {
                return ResourceManager.GetString("WizardStringId_WelcomePageIntroductionText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_CompletionPageFinishText {
            get {
                return ResourceManager.GetString("WizardStringId_CompletionPageFinishText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_InteriorPageTitleText {
            get {
                return ResourceManager.GetString("WizardStringId_InteriorPageTitleText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_PageDescriptionText {
            get {
                return ResourceManager.GetString("WizardStringId_PageDescriptionText", resourceCulture);
            }
        }
        
        internal static string WizardStringId_WizardTitle {
            get {
                return ResourceManager.GetString("WizardStringId_WizardTitle", resourceCulture);
            }
        }
        
        internal static string WizardStringId_CaptionError {
            get {
                return ResourceManager.GetString("WizardStringId_CaptionError", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationNewCategoryFormText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationNewCategoryFormText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationNewCategoryFormLabelText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationNewCategoryFormLabelText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationNewCategoryText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationNewCategoryText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationDeleteCategoryText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationDeleteCategoryText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationTabPageCategoriesText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationTabPageCategoriesText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationTabPageRowsText {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationTabPageRowsText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationSearchForRow {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationSearchForRow", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationSearchForCategory {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationSearchForCategory", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationRowsListBoxHint {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationRowsListBoxHint", resourceCulture);
            }
        }
        
        internal static string VGridStringId_RowCustomizationCategoriesListBoxHint {
            get {
                return ResourceManager.GetString("VGridStringId_RowCustomizationCategoriesListBoxHint", resourceCulture);
            }
        }
        
        internal static string VGridStringId_InvalidRecordExceptionText {
            get {
                return ResourceManager.GetString("VGridStringId_InvalidRecordExceptionText", resourceCulture);
            }
        }
        
        internal static string VGridStringId_StyleCreatorName {
            get {
                return ResourceManager.GetString("VGridStringId_StyleCreatorName", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuReset {
            get {
                return ResourceManager.GetString("VGridStringId_MenuReset", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowPropertiesExpressionEditor {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowPropertiesExpressionEditor", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuPropertySortAscending {
            get {
                return ResourceManager.GetString("VGridStringId_MenuPropertySortAscending", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuPropertySortDescending {
            get {
                return ResourceManager.GetString("VGridStringId_MenuPropertySortDescending", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuPropertyClearSorting {
            get {
                return ResourceManager.GetString("VGridStringId_MenuPropertyClearSorting", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuPropertyClearSortingAllProperties {
            get {
                return ResourceManager.GetString("VGridStringId_MenuPropertyClearSortingAllProperties", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowCustomization {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowCustomization", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowBestFit {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowBestFit", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowClearFilter {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowClearFilter", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowFilterEditor {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowFilterEditor", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowFindFilterShow {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowFindFilterShow", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowFindFilterHide {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowFindFilterHide", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowExpand {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowExpand", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowCollapse {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowCollapse", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowExpandAll {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowExpandAll", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowCollapseAll {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowCollapseAll", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordAddToComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordAddToComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordRemoveFromComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordRemoveFromComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordAddSelectionToComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordAddSelectionToComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordRemoveSelectionFromComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordRemoveSelectionFromComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordClearComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordClearComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordShowComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordShowComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRecordHideComparison {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRecordHideComparison", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FindControlFindButton {
            get {
                return ResourceManager.GetString("VGridStringId_FindControlFindButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FindControlClearButton {
            get {
                return ResourceManager.GetString("VGridStringId_FindControlClearButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FindNullPrompt {
            get {
                return ResourceManager.GetString("VGridStringId_FindNullPrompt", resourceCulture);
            }
        }
        
        internal static string VGridStringId_ExpressionEditorFieldsName {
            get {
                return ResourceManager.GetString("VGridStringId_ExpressionEditorFieldsName", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FilterPanelCustomizeButton {
            get {
                return ResourceManager.GetString("VGridStringId_FilterPanelCustomizeButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_PopupFilterAll {
            get {
                return ResourceManager.GetString("VGridStringId_PopupFilterAll", resourceCulture);
            }
        }
        
        internal static string VGridStringId_PopupFilterBlanks {
            get {
                return ResourceManager.GetString("VGridStringId_PopupFilterBlanks", resourceCulture);
            }
        }
        
        internal static string VGridStringId_PopupFilterNonBlanks {
            get {
                return ResourceManager.GetString("VGridStringId_PopupFilterNonBlanks", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FilterEditorOkButton {
            get {
                return ResourceManager.GetString("VGridStringId_FilterEditorOkButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FilterEditorCancelButton {
            get {
                return ResourceManager.GetString("VGridStringId_FilterEditorCancelButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FilterEditorApplyButton {
            get {
                return ResourceManager.GetString("VGridStringId_FilterEditorApplyButton", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FilterEditorCaption {
            get {
                return ResourceManager.GetString("VGridStringId_FilterEditorCaption", resourceCulture);
            }
        }
        
        internal static string VGridStringId_WindowErrorCaption {
            get {
                return ResourceManager.GetString("VGridStringId_WindowErrorCaption", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowConditionalFormatting {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowConditionalFormatting", resourceCulture);
            }
        }
        
        internal static string VGridStringId_MenuRowConditionalFiltering {
            get {
                return ResourceManager.GetString("VGridStringId_MenuRowConditionalFiltering", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FormatRuleMenuItemClearRowRules {
            get {
                return ResourceManager.GetString("VGridStringId_FormatRuleMenuItemClearRowRules", resourceCulture);
            }
        }
        
        internal static string VGridStringId_FormatRuleMenuItemClearAllRules {
            get {
                return ResourceManager.GetString("VGridStringId_FormatRuleMenuItemClearAllRules", resourceCulture);
            }
        }
    }
}
