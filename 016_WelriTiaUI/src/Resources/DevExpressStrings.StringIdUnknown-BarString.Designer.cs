namespace WelriTia.UI.Resources {
    using System;
    
    
    internal partial class DevExpressStrings {
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown.
        /// </summary>
        internal static string StringId_UnknownPictureFormat {
            get {
                return ResourceManager.GetString("StringId_UnknownPictureFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Version.
        /// </summary>
        internal static string StringId_Version {
            get {
                return ResourceManager.GetString("StringId_Version", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Abort.
        /// </summary>
        internal static string StringId_XtraMessageBoxAbortButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxAbortButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cancel.
        /// </summary>
        internal static string StringId_XtraMessageBoxCancelButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxCancelButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Do not show this message again.
        /// </summary>
        internal static string StringId_XtraMessageBoxDoNotShowThisMessageAgain {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxDoNotShowThisMessageAgain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Ignore.
        /// </summary>
        internal static string StringId_XtraMessageBoxIgnoreButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxIgnoreButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;No.
        /// </summary>
        internal static string StringId_XtraMessageBoxNoButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxNoButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to OK.
        /// </summary>
        internal static string StringId_XtraMessageBoxOkButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxOkButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Retry.
        /// </summary>
        internal static string StringId_XtraMessageBoxRetryButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxRetryButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Yes.
        /// </summary>
        internal static string StringId_XtraMessageBoxYesButtonText {
            get {
                return ResourceManager.GetString("StringId_XtraMessageBoxYesButtonText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Columns.
        /// </summary>
        internal static string TreeListStringId_ColumnCustomizationText {
            get {
                return ResourceManager.GetString("TreeListStringId_ColumnCustomizationText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bands.
        /// </summary>
        internal static string TreeListStringId_CustomizationBands {
            get {
                return ResourceManager.GetString("TreeListStringId_CustomizationBands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string TreeListStringId_CustomizationColumns {
            get {
                return ResourceManager.GetString("TreeListStringId_CustomizationColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To add a band, drag it here..
        /// </summary>
        internal static string TreeListStringId_CustomizationFormBandHint {
            get {
                return ResourceManager.GetString("TreeListStringId_CustomizationFormBandHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To add a column, drag it here..
        /// </summary>
        internal static string TreeListStringId_CustomizationFormColumnHint {
            get {
                return ResourceManager.GetString("TreeListStringId_CustomizationFormColumnHint", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string TreeListStringId_EditFormCancelButton {
            get {
                return ResourceManager.GetString("TreeListStringId_EditFormCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Update.
        /// </summary>
        internal static string TreeListStringId_EditFormUpdateButton {
            get {
                return ResourceManager.GetString("TreeListStringId_EditFormUpdateButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Apply Filter.
        /// </summary>
        internal static string TreeListStringId_FilterEditorApplyButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FilterEditorApplyButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string TreeListStringId_FilterEditorCancelButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FilterEditorCancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter Editor.
        /// </summary>
        internal static string TreeListStringId_FilterEditorCaption {
            get {
                return ResourceManager.GetString("TreeListStringId_FilterEditorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;OK.
        /// </summary>
        internal static string TreeListStringId_FilterEditorOkButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FilterEditorOkButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize....
        /// </summary>
        internal static string TreeListStringId_FilterPanelCustomizeButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FilterPanelCustomizeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Clear.
        /// </summary>
        internal static string TreeListStringId_FindControlClearButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FindControlClearButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Find.
        /// </summary>
        internal static string TreeListStringId_FindControlFindButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FindControlFindButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Next.
        /// </summary>
        internal static string TreeListStringId_FindControlNextButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FindControlNextButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pre&amp;v.
        /// </summary>
        internal static string TreeListStringId_FindControlPrevButton {
            get {
                return ResourceManager.GetString("TreeListStringId_FindControlPrevButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Empty String.
        /// </summary>
        internal static string TreeListStringId_FindNullPrompt {
            get {
                return ResourceManager.GetString("TreeListStringId_FindNullPrompt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Node is not found.
        /// </summary>
        internal static string TreeListStringId_InvalidNodeExceptionText {
            get {
                return ResourceManager.GetString("TreeListStringId_InvalidNodeExceptionText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoFilter Row.
        /// </summary>
        internal static string TreeListStringId_MenuColumnAutoFilterRowHide {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnAutoFilterRowHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to AutoFilter Row.
        /// </summary>
        internal static string TreeListStringId_MenuColumnAutoFilterRowShow {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnAutoFilterRowShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bands.
        /// </summary>
        internal static string TreeListStringId_MenuColumnBandCustomization {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnBandCustomization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Best Fit.
        /// </summary>
        internal static string TreeListStringId_MenuColumnBestFit {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnBestFit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Best Fit (all columns).
        /// </summary>
        internal static string TreeListStringId_MenuColumnBestFitAllColumns {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnBestFitAllColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Filter.
        /// </summary>
        internal static string TreeListStringId_MenuColumnClearFilter {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnClearFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Sorting.
        /// </summary>
        internal static string TreeListStringId_MenuColumnClearSorting {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnClearSorting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Clear Sorting (all columns).
        /// </summary>
        internal static string TreeListStringId_MenuColumnClearSortingAllColumns {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnClearSortingAllColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Columns.
        /// </summary>
        internal static string TreeListStringId_MenuColumnColumnCustomization {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnColumnCustomization", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Conditional Filtering....
        /// </summary>
        internal static string TreeListStringId_MenuColumnConditionalFiltering {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnConditionalFiltering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format Conditions.
        /// </summary>
        internal static string TreeListStringId_MenuColumnConditionalFormatting {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnConditionalFormatting", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Expression....
        /// </summary>
        internal static string TreeListStringId_MenuColumnExpressionEditor {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnExpressionEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Edit Filter....
        /// </summary>
        internal static string TreeListStringId_MenuColumnFilterEditor {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnFilterEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter Panel.
        /// </summary>
        internal static string TreeListStringId_MenuColumnFindFilterHide {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnFindFilterHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter Panel.
        /// </summary>
        internal static string TreeListStringId_MenuColumnFindFilterShow {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnFindFilterShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footer.
        /// </summary>
        internal static string TreeListStringId_MenuColumnFooterHide {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnFooterHide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Footer.
        /// </summary>
        internal static string TreeListStringId_MenuColumnFooterShow {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnFooterShow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort Ascending.
        /// </summary>
        internal static string TreeListStringId_MenuColumnSortAscending {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnSortAscending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sort Descending.
        /// </summary>
        internal static string TreeListStringId_MenuColumnSortDescending {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuColumnSortDescending", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Full Width.
        /// </summary>
        internal static string TreeListStringId_MenuFooterAllNodes {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterAllNodes", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Average.
        /// </summary>
        internal static string TreeListStringId_MenuFooterAverage {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterAverage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Avg={0:#,#0.##}.
        /// </summary>
        internal static string TreeListStringId_MenuFooterAverageFormat {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterAverageFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Count.
        /// </summary>
        internal static string TreeListStringId_MenuFooterCount {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0}.
        /// </summary>
        internal static string TreeListStringId_MenuFooterCountFormat {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterCountFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max.
        /// </summary>
        internal static string TreeListStringId_MenuFooterMax {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterMax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Max={0:#,#0.##}.
        /// </summary>
        internal static string TreeListStringId_MenuFooterMaxFormat {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterMaxFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min.
        /// </summary>
        internal static string TreeListStringId_MenuFooterMin {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterMin", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Min={0:#,#0.##}.
        /// </summary>
        internal static string TreeListStringId_MenuFooterMinFormat {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterMinFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string TreeListStringId_MenuFooterNone {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum.
        /// </summary>
        internal static string TreeListStringId_MenuFooterSum {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterSum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sum={0:#,#0.##}.
        /// </summary>
        internal static string TreeListStringId_MenuFooterSumFormat {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuFooterSumFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Child.
        /// </summary>
        internal static string TreeListStringId_MenuNodeAddChildNode {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeAddChildNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Node.
        /// </summary>
        internal static string TreeListStringId_MenuNodeAddNode {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeAddNode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse.
        /// </summary>
        internal static string TreeListStringId_MenuNodeCollapse {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeCollapse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Collapse All.
        /// </summary>
        internal static string TreeListStringId_MenuNodeCollapseAll {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeCollapseAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand.
        /// </summary>
        internal static string TreeListStringId_MenuNodeExpand {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeExpand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand All.
        /// </summary>
        internal static string TreeListStringId_MenuNodeExpandAll {
            get {
                return ResourceManager.GetString("TreeListStringId_MenuNodeExpandAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Current method does not support selecting multiple nodes..
        /// </summary>
        internal static string TreeListStringId_MultiSelectMethodNotSupported {
            get {
                return ResourceManager.GetString("TreeListStringId_MultiSelectMethodNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click here to add a new node.
        /// </summary>
        internal static string TreeListStringId_NewItemRowText {
            get {
                return ResourceManager.GetString("TreeListStringId_NewItemRowText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (All).
        /// </summary>
        internal static string TreeListStringId_PopupFilterAll {
            get {
                return ResourceManager.GetString("TreeListStringId_PopupFilterAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Blanks).
        /// </summary>
        internal static string TreeListStringId_PopupFilterBlanks {
            get {
                return ResourceManager.GetString("TreeListStringId_PopupFilterBlanks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (NonBlanks).
        /// </summary>
        internal static string TreeListStringId_PopupFilterNonBlanks {
            get {
                return ResourceManager.GetString("TreeListStringId_PopupFilterNonBlanks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Budget Name.
        /// </summary>
        internal static string TreeListStringId_PreviewColumnBudgetName {
            get {
                return ResourceManager.GetString("TreeListStringId_PreviewColumnBudgetName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Department Name.
        /// </summary>
        internal static string TreeListStringId_PreviewColumnDepartmentName {
            get {
                return ResourceManager.GetString("TreeListStringId_PreviewColumnDepartmentName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Location Name.
        /// </summary>
        internal static string TreeListStringId_PreviewColumnLocationName {
            get {
                return ResourceManager.GetString("TreeListStringId_PreviewColumnLocationName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The page displays each cell value in its own column. 
        ///Each value is formatted according to the corresponding column&apos;s settings.
        ///Use the check boxes to include or exclude columns in or from the component&apos;s printing, exporting, email sending and copying to clipboard operations..
        /// </summary>
        internal static string TreeListStringId_PrintDesignerDescription {
            get {
                return ResourceManager.GetString("TreeListStringId_PrintDesignerDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose Columns.
        /// </summary>
        internal static string TreeListStringId_PrintDesignerHeader {
            get {
                return ResourceManager.GetString("TreeListStringId_PrintDesignerHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Search for a band.
        /// </summary>
        internal static string TreeListStringId_SearchForBand {
            get {
                return ResourceManager.GetString("TreeListStringId_SearchForBand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Error.
        /// </summary>
        internal static string TreeListStringId_WindowErrorCaption {
            get {
                return ResourceManager.GetString("TreeListStringId_WindowErrorCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menu Editor.
        /// </summary>
        internal static string BarString_PopupMenuEditor {
            get {
                return ResourceManager.GetString("BarString_PopupMenuEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add or Remove Buttons.
        /// </summary>
        internal static string BarString_AddOrRemove {
            get {
                return ResourceManager.GetString("BarString_AddOrRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visible.
        /// </summary>
        internal static string BarString_Visible {
            get {
                return ResourceManager.GetString("BarString_Visible", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Toolbar.
        /// </summary>
        internal static string BarString_ResetBar {
            get {
                return ResourceManager.GetString("BarString_ResetBar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Toolbar.
        /// </summary>
        internal static string BarString_ResetBarCaption {
            get {
                return ResourceManager.GetString("BarString_ResetBarCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Reset.
        /// </summary>
        internal static string BarString_ResetButton {
            get {
                return ResourceManager.GetString("BarString_ResetButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Customize...
        /// </summary>
        internal static string BarString_CustomizeButton {
            get {
                return ResourceManager.GetString("BarString_CustomizeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &amp;Cancel.
        /// </summary>
        internal static string BarString_CancelButton {
            get {
                return ResourceManager.GetString("BarString_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Toolbar.
        /// </summary>
        internal static string BarString_ToolbarNameCaption {
            get {
                return ResourceManager.GetString("BarString_ToolbarNameCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Toolbar.
        /// </summary>
        internal static string BarString_NewToolbarCaption {
            get {
                return ResourceManager.GetString("BarString_NewToolbarCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom {0}.
        /// </summary>
        internal static string BarString_NewToolbarCustomNameFormat {
            get {
                return ResourceManager.GetString("BarString_NewToolbarCustomNameFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename Toolbar.
        /// </summary>
        internal static string BarString_RenameToolbarCaption {
            get {
                return ResourceManager.GetString("BarString_RenameToolbarCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize Toolbars and Menus.
        /// </summary>
        internal static string BarString_CustomizeWindowCaption {
            get {
                return ResourceManager.GetString("BarString_CustomizeWindowCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to System default.
        /// </summary>
        internal static string BarString_MenuAnimationSystem {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationSystem", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string BarString_MenuAnimationNone {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Slide.
        /// </summary>
        internal static string BarString_MenuAnimationSlide {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationSlide", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Fade.
        /// </summary>
        internal static string BarString_MenuAnimationFade {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationFade", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unfold.
        /// </summary>
        internal static string BarString_MenuAnimationUnfold {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationUnfold", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Random.
        /// </summary>
        internal static string BarString_MenuAnimationRandom {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationRandom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string BarString_MenuAnimationDefault {
            get {
                return ResourceManager.GetString("BarString_MenuAnimationDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Quick Access Toolbar above the Ribbon.
        /// </summary>
        internal static string BarString_RibbonToolbarAbove {
            get {
                return ResourceManager.GetString("BarString_RibbonToolbarAbove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show Quick Access Toolbar below the Ribbon.
        /// </summary>
        internal static string BarString_RibbonToolbarBelow {
            get {
                return ResourceManager.GetString("BarString_RibbonToolbarBelow", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add to Quick Access Toolbar.
        /// </summary>
        internal static string BarString_RibbonToolbarAdd {
            get {
                return ResourceManager.GetString("BarString_RibbonToolbarAdd", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimize the Ribbon.
        /// </summary>
        internal static string BarString_RibbonToolbarMinimizeRibbon {
            get {
                return ResourceManager.GetString("BarString_RibbonToolbarMinimizeRibbon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove from Quick Access Toolbar.
        /// </summary>
        internal static string BarString_RibbonToolbarRemove {
            get {
                return ResourceManager.GetString("BarString_RibbonToolbarRemove", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Filter.
        /// </summary>
        internal static string BarString_RibbonGalleryFilter {
            get {
                return ResourceManager.GetString("BarString_RibbonGalleryFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;No Filter&gt;.
        /// </summary>
        internal static string BarString_RibbonGalleryFilterNone {
            get {
                return ResourceManager.GetString("BarString_RibbonGalleryFilterNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned Items.
        /// </summary>
        internal static string BarString_BarUnassignedItems {
            get {
                return ResourceManager.GetString("BarString_BarUnassignedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Items.
        /// </summary>
        internal static string BarString_BarAllItems {
            get {
                return ResourceManager.GetString("BarString_BarAllItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unused Items.
        /// </summary>
        internal static string BarString_BarUnusedItems {
            get {
                return ResourceManager.GetString("BarString_BarUnusedItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unassigned Pages.
        /// </summary>
        internal static string BarString_RibbonUnassignedPages {
            get {
                return ResourceManager.GetString("BarString_RibbonUnassignedPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Pages.
        /// </summary>
        internal static string BarString_RibbonAllPages {
            get {
                return ResourceManager.GetString("BarString_RibbonAllPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbar.
        /// </summary>
        internal static string BarString_NewToolbarName {
            get {
                return ResourceManager.GetString("BarString_NewToolbarName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Menu.
        /// </summary>
        internal static string BarString_NewMenuName {
            get {
                return ResourceManager.GetString("BarString_NewMenuName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Status Bar.
        /// </summary>
        internal static string BarString_NewStatusBarName {
            get {
                return ResourceManager.GetString("BarString_NewStatusBarName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string BarString_CloseButton {
            get {
                return ResourceManager.GetString("BarString_CloseButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimize.
        /// </summary>
        internal static string BarString_MinimizeButton {
            get {
                return ResourceManager.GetString("BarString_MinimizeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Maximize.
        /// </summary>
        internal static string BarString_MaximizeButton {
            get {
                return ResourceManager.GetString("BarString_MaximizeButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Restore.
        /// </summary>
        internal static string BarString_RestoreButton {
            get {
                return ResourceManager.GetString("BarString_RestoreButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Help.
        /// </summary>
        internal static string BarString_HelpButton {
            get {
                return ResourceManager.GetString("BarString_HelpButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimize the Ribbon.
        /// </summary>
        internal static string BarString_FullScreenButton {
            get {
                return ResourceManager.GetString("BarString_FullScreenButton", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Main Skins.
        /// </summary>
        internal static string BarString_SkinsMain {
            get {
                return ResourceManager.GetString("BarString_SkinsMain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Office Skins.
        /// </summary>
        internal static string BarString_SkinsOffice {
            get {
                return ResourceManager.GetString("BarString_SkinsOffice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Theme Skins.
        /// </summary>
        internal static string BarString_SkinsTheme {
            get {
                return ResourceManager.GetString("BarString_SkinsTheme", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bonus Skins.
        /// </summary>
        internal static string BarString_SkinsBonus {
            get {
                return ResourceManager.GetString("BarString_SkinsBonus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Skins.
        /// </summary>
        internal static string BarString_SkinsCustom {
            get {
                return ResourceManager.GetString("BarString_SkinsCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SVG Palettes.
        /// </summary>
        internal static string BarString_SkinCategorySVG {
            get {
                return ResourceManager.GetString("BarString_SkinCategorySVG", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Other.
        /// </summary>
        internal static string BarString_SkinCategoryDefault {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Latest Office Skins.
        /// </summary>
        internal static string BarString_SkinCategoryLatestOfficeSkins {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryLatestOfficeSkins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Visual Studio.
        /// </summary>
        internal static string BarString_SkinCategoryVisualStudio {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryVisualStudio", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Previous Office Skins.
        /// </summary>
        internal static string BarString_SkinCategoryPreviousOfficeSkins {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryPreviousOfficeSkins", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thematic Flat Skins.
        /// </summary>
        internal static string BarString_SkinCategoryThematicFlat {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryThematicFlat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Seasonal Skins.
        /// </summary>
        internal static string BarString_SkinCategorySeasonal {
            get {
                return ResourceManager.GetString("BarString_SkinCategorySeasonal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thematic Skins.
        /// </summary>
        internal static string BarString_SkinCategoryThematic {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryThematic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retro Flat Skins.
        /// </summary>
        internal static string BarString_SkinCategoryRetroFlat {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryRetroFlat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Retro 3D Skins.
        /// </summary>
        internal static string BarString_SkinCategoryRetro3D {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryRetro3D", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Skins.
        /// </summary>
        internal static string BarString_SkinCategoryCustom {
            get {
                return ResourceManager.GetString("BarString_SkinCategoryCustom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Standard Palette.
        /// </summary>
        internal static string BarString_SkinPaletteGalleryDisabledItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinPaletteGalleryDisabledItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use the default colors.
        /// </summary>
        internal static string BarString_SkinPaletteGalleryDisabledItemDescription {
            get {
                return ResourceManager.GetString("BarString_SkinPaletteGalleryDisabledItemDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto Switch Between App Modes.
        /// </summary>
        internal static string BarString_SkinTrackWindowsAppModeItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinTrackWindowsAppModeItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset to Original Palette.
        /// </summary>
        internal static string BarString_SkinResetToOriginalPaletteItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinResetToOriginalPaletteItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track Windows Accent Color.
        /// </summary>
        internal static string BarString_SkinTrackWindowsAccentColorItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinTrackWindowsAccentColorItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Palette.
        /// </summary>
        internal static string BarString_SkinCustomAccentColorItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinCustomAccentColorItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Choose a Custom Color....
        /// </summary>
        internal static string BarString_SkinCustomAccentColorActionItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinCustomAccentColorActionItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Palette Colors:.
        /// </summary>
        internal static string BarString_SkinCustomAccentColorGroupColorsCaption {
            get {
                return ResourceManager.GetString("BarString_SkinCustomAccentColorGroupColorsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom Palette.
        /// </summary>
        internal static string BarString_SkinCustomAccentColor2ItemCaption {
            get {
                return ResourceManager.GetString("BarString_SkinCustomAccentColor2ItemCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show ScreenTips on toolbars.
        /// </summary>
        internal static string BarString_ShowScreenTipsOnToolbarsName {
            get {
                return ResourceManager.GetString("BarString_ShowScreenTipsOnToolbarsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show shortcut keys in ScreenTips.
        /// </summary>
        internal static string BarString_ShowShortcutKeysOnScreenTipsName {
            get {
                return ResourceManager.GetString("BarString_ShowShortcutKeysOnScreenTipsName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expand the Ribbon.
        /// </summary>
        internal static string BarString_ExpandRibbonSuperTipHeader {
            get {
                return ResourceManager.GetString("BarString_ExpandRibbonSuperTipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimize the Ribbon.
        /// </summary>
        internal static string BarString_CollapseRibbonSuperTipHeader {
            get {
                return ResourceManager.GetString("BarString_CollapseRibbonSuperTipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expands the Ribbon, keeping all of its tabs permanently.
        ///
        ///Expanded Ribbon.
        ///To minimize it, click the &apos;Minimize the Ribbon&apos; toggle button, or double-click the active tab..
        /// </summary>
        internal static string BarString_ExpandRibbonSuperTipText {
            get {
                return ResourceManager.GetString("BarString_ExpandRibbonSuperTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Minimizes the Ribbon to show only its tabs.
        ///
        ///Minimized Ribbon.
        ///To expand it, click the &apos;Expand the Ribbon&apos; toggle button, or double-click the active tab..
        /// </summary>
        internal static string BarString_CollapseRibbonSuperTipText {
            get {
                return ResourceManager.GetString("BarString_CollapseRibbonSuperTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch Ribbons.
        /// </summary>
        internal static string BarString_SwitchRibbonsSuperTipHeader {
            get {
                return ResourceManager.GetString("BarString_SwitchRibbonsSuperTipHeader", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switches between multiple ribbons..
        /// </summary>
        internal static string BarString_SwitchRibbonsSuperTipText {
            get {
                return ResourceManager.GetString("BarString_SwitchRibbonsSuperTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to More Commands.
        /// </summary>
        internal static string BarString_MoreCommands {
            get {
                return ResourceManager.GetString("BarString_MoreCommands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize the Ribbon....
        /// </summary>
        internal static string BarString_CustomizeRibbon {
            get {
                return ResourceManager.GetString("BarString_CustomizeRibbon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize Quick Access Toolbar....
        /// </summary>
        internal static string BarString_CustomizeQuickAccessToolbar {
            get {
                return ResourceManager.GetString("BarString_CustomizeQuickAccessToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize the Ribbon or Quick Access toolbar..
        /// </summary>
        internal static string BarString_CustomizeToolbarText {
            get {
                return ResourceManager.GetString("BarString_CustomizeToolbarText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize the Ribbon or Quick Access Toolbar.
        ///
        ///To add a command to the Quick Access Toolbar - select a command that is displayed on the Ribbon, and click the corresponding button.
        ///
        ///To manage tabs and groups on the Ribbon, invoke this command..
        /// </summary>
        internal static string BarString_CustomizeToolbarSuperTipText {
            get {
                return ResourceManager.GetString("BarString_CustomizeToolbarSuperTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import/Export settings for all tabs or the selected tab.
        /// </summary>
        internal static string BarString_RibbonCustomizationOptionToolbar {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationOptionToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Tabs.
        /// </summary>
        internal static string BarString_RibbonCustomizationOptionAllTabs {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationOptionAllTabs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to All Commands.
        /// </summary>
        internal static string BarString_RibbonCustomizationOptionAllCommands {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationOptionAllCommands", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Custom.
        /// </summary>
        internal static string BarString_RibbonCustomizationStandardCustomItemSuffix {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationStandardCustomItemSuffix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Selected Tab.
        /// </summary>
        internal static string BarString_RibbonCustomizationResetSelectedTabSettingsCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationResetSelectedTabSettingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Reset Customizations.
        /// </summary>
        internal static string BarString_RibbonCustomizationResetSettingsCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationResetSettingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Customization.
        /// </summary>
        internal static string BarString_RibbonCustomizationImportSettingsCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationImportSettingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Export All Customizations....
        /// </summary>
        internal static string BarString_RibbonCustomizationExportSettingsCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationExportSettingsCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Tab.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewTabDefaultAlias {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewTabDefaultAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Group.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewGroupDefaultAlias {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewGroupDefaultAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Category.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewCategoryDefaultAlias {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewCategoryDefaultAlias", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Category.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewCategoryCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewCategoryCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Tab.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewPageCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewPageCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New Group.
        /// </summary>
        internal static string BarString_RibbonCustomizationNewGroupCommand {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationNewGroupCommand", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rename....
        /// </summary>
        internal static string BarString_RibbonCustomizationRenameText {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationRenameText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove.
        /// </summary>
        internal static string BarString_RibbonCustomizationRemoveText {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationRemoveText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Add.
        /// </summary>
        internal static string BarString_RibbonCustomizationAddText {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationAddText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move selected item down.
        /// </summary>
        internal static string BarString_RibbonCustomizationDownText {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationDownText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Move selected item up.
        /// </summary>
        internal static string BarString_RibbonCustomizationUpText {
            get {
                return ResourceManager.GetString("BarString_RibbonCustomizationUpText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string BarString_RibbonCaptionTextNone {
            get {
                return ResourceManager.GetString("BarString_RibbonCaptionTextNone", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Switch between Mouse and Touch Modes.
        /// </summary>
        internal static string BarString_RibbonTouchMouseModeCommandText {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeCommandText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Touch and Mouse Modes.
        /// </summary>
        internal static string BarString_RibbonTouchMouseModeGalleryGroupText {
            get {
                return ResourceManager.GetString("BarString_RibbonTouchMouseModeGalleryGroupText", resourceCulture);
            }
        }
    }
}
