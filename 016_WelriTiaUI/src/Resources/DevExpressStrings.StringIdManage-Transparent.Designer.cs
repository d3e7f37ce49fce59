namespace WelriTia.UI.Resources {
    
    internal partial class DevExpressStrings {
        
        internal static string StringId_ManageRuleFormatCellsRegular {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsRegular", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsStrikethrough {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsStrikethrough", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsUnderline {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsUnderline", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormula {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormula", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormulaFormatValuesWhereThisFormulaIsTrue {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormulaFormatValuesWhereThisFormulaIsTrue", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridAccessibleName {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridAccessibleName", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionApplyToTheRecord {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionApplyToTheRecord", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionApplyToTheRow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionApplyToTheRow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionColumn {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionColumn", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionColumnApplyTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionColumnApplyTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionDescription {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionDescription", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionEnabled {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionEnabled", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionFormat {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionFormat", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionRow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionRow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionRowApplyTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionRowApplyTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionRule {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionRule", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridCaptionStopIfTrue {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridCaptionStopIfTrue", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleGridPreviewCellAccessibleName {
            get {
                return ResourceManager.GetString("StringId_ManageRuleGridPreviewCellAccessibleName", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSet {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSet", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSets {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSets", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSetsDisplayEachIconAccordingToTheseRules {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSetsDisplayEachIconAccordingToTheseRules", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSetsReverseIconOrder {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSetsReverseIconOrder", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSetsValueIs {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSetsValueIs", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleIconSetsWhen {
            get {
                return ResourceManager.GetString("StringId_ManageRuleIconSetsWhen", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleMillisecond {
            get {
                return ResourceManager.GetString("StringId_ManageRuleMillisecond", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleNewRule {
            get {
                return ResourceManager.GetString("StringId_ManageRuleNewRule", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleNoFormatSet {
            get {
                return ResourceManager.GetString("StringId_ManageRuleNoFormatSet", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleRankedValuesBottom {
            get {
                return ResourceManager.GetString("StringId_ManageRuleRankedValuesBottom", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleRankedValuesFormatValuesThatRankInThe {
            get {
                return ResourceManager.GetString("StringId_ManageRuleRankedValuesFormatValuesThatRankInThe", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleRankedValuesOfTheColumnsCellValues {
            get {
                return ResourceManager.GetString("StringId_ManageRuleRankedValuesOfTheColumnsCellValues", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleRankedValuesOfTheRowCellValues {
            get {
                return ResourceManager.GetString("StringId_ManageRuleRankedValuesOfTheRowCellValues", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleRankedValuesTop {
            get {
                return ResourceManager.GetString("StringId_ManageRuleRankedValuesTop", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleShowFormattingRules {
            get {
                return ResourceManager.GetString("StringId_ManageRuleShowFormattingRules", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleSimpleRuleBaseFormat {
            get {
                return ResourceManager.GetString("StringId_ManageRuleSimpleRuleBaseFormat", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleSpecificTextBeginningWith {
            get {
                return ResourceManager.GetString("StringId_ManageRuleSpecificTextBeginningWith", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleSpecificTextContaining {
            get {
                return ResourceManager.GetString("StringId_ManageRuleSpecificTextContaining", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleSpecificTextEndingWith {
            get {
                return ResourceManager.GetString("StringId_ManageRuleSpecificTextEndingWith", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleSpecificTextNotContaining {
            get {
                return ResourceManager.GetString("StringId_ManageRuleSpecificTextNotContaining", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainBlanks {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainBlanks", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainCellValue {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainCellValue", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainDatesOccurring {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainDatesOccurring", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainErrors {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainErrors", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainFormatOnlyCellsWith {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainFormatOnlyCellsWith", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainNoBlanks {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainNoBlanks", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainNoErrors {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainNoErrors", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleThatContainSpecificText {
            get {
                return ResourceManager.GetString("StringId_ManageRuleThatContainSpecificText", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUniqueOrDuplicateDuplicate {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUniqueOrDuplicateDuplicate", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUniqueOrDuplicateFormatAll {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUniqueOrDuplicateFormatAll", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUniqueOrDuplicateUnique {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUniqueOrDuplicateUnique", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUniqueOrDuplicateValuesInTheSelectedRange {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUniqueOrDuplicateValuesInTheSelectedRange", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUniqueOrDuplicateValuesInTheSelectedRangeRow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUniqueOrDuplicateValuesInTheSelectedRangeRow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleUp {
            get {
                return ResourceManager.GetString("StringId_ManageRuleUp", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleValuesFor {
            get {
                return ResourceManager.GetString("StringId_ManageRuleValuesFor", resourceCulture);
            }
        }
        
        internal static string StringId_MaskBoxValidateError {
            get {
                return ResourceManager.GetString("StringId_MaskBoxValidateError", resourceCulture);
            }
        }
        
        internal static string StringId_Millisecs {
            get {
                return ResourceManager.GetString("StringId_Millisecs", resourceCulture);
            }
        }
        
        internal static string StringId_Mins {
            get {
                return ResourceManager.GetString("StringId_Mins", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorAppendButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorAppendButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorCancelEditButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorCancelEditButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorEditButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorEditButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorEndEditButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorEndEditButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorFirstButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorFirstButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorLastButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorLastButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorNextButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorNextButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorNextPageButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorNextPageButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorPreviousButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorPreviousButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorPreviousPageButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorPreviousPageButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorRemoveButtonHint {
            get {
                return ResourceManager.GetString("StringId_NavigatorRemoveButtonHint", resourceCulture);
            }
        }
        
        internal static string StringId_NavigatorTextStringFormat {
            get {
                return ResourceManager.GetString("StringId_NavigatorTextStringFormat", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleEditTheRuleDescription {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleEditTheRuleDescription", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleExpressionEditorButtonCaption {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleExpressionEditorButtonCaption", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatAllCellsBasedOnTheirValues {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatAllCellsBasedOnTheirValues", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatOnlyCellsThatContain {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatOnlyCellsThatContain", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatOnlyChangingValues {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatOnlyChangingValues", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatOnlyTopOrBottomRankedValues {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatOnlyTopOrBottomRankedValues", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatOnlyUniqueOrDuplicateValues {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatOnlyUniqueOrDuplicateValues", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleFormatOnlyValuesThatAreAboveOrBelowAverage {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleFormatOnlyValuesThatAreAboveOrBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleSelectARuleType {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleSelectARuleType", resourceCulture);
            }
        }
        
        internal static string StringId_NewEditFormattingRuleUseAFormulaToDetermineWhichCellsToFormat {
            get {
                return ResourceManager.GetString("StringId_NewEditFormattingRuleUseAFormulaToDetermineWhichCellsToFormat", resourceCulture);
            }
        }
        
        internal static string StringId_NewFormattingRule {
            get {
                return ResourceManager.GetString("StringId_NewFormattingRule", resourceCulture);
            }
        }
        
        internal static string StringId_None {
            get {
                return ResourceManager.GetString("StringId_None", resourceCulture);
            }
        }
        
        internal static string StringId_NoneItemText {
            get {
                return ResourceManager.GetString("StringId_NoneItemText", resourceCulture);
            }
        }
        
        internal static string StringId_NotValidArrayLength {
            get {
                return ResourceManager.GetString("StringId_NotValidArrayLength", resourceCulture);
            }
        }
        
        internal static string StringId_OfficeNavigationOptions {
            get {
                return ResourceManager.GetString("StringId_OfficeNavigationOptions", resourceCulture);
            }
        }
        
        internal static string StringId_OK {
            get {
                return ResourceManager.GetString("StringId_OK", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditCopyImageError {
            get {
                return ResourceManager.GetString("StringId_PictureEditCopyImageError", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuCopy {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuCopy", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuCut {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuCut", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuDelete {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuDelete", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuEdit {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuEdit", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuFitImage {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuFitImage", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuFullSize {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuFullSize", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuLoad {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuLoad", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuPaste {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuPaste", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuSave {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuSave", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuZoom {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuZoom", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuZoomIn {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuZoomIn", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuZoomOut {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuZoomOut", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuZoomTo {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuZoomTo", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditMenuZoomToolTip {
            get {
                return ResourceManager.GetString("StringId_PictureEditMenuZoomToolTip", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditOpenFileError {
            get {
                return ResourceManager.GetString("StringId_PictureEditOpenFileError", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditOpenFileErrorCaption {
            get {
                return ResourceManager.GetString("StringId_PictureEditOpenFileErrorCaption", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditOpenFileFilter {
            get {
                return ResourceManager.GetString("StringId_PictureEditOpenFileFilter", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditOpenFileTitle {
            get {
                return ResourceManager.GetString("StringId_PictureEditOpenFileTitle", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditSaveFileFilter {
            get {
                return ResourceManager.GetString("StringId_PictureEditSaveFileFilter", resourceCulture);
            }
        }
        
        internal static string StringId_PictureEditSaveFileTitle {
            get {
                return ResourceManager.GetString("StringId_PictureEditSaveFileTitle", resourceCulture);
            }
        }
        
        internal static string StringId_PreviewPanelText {
            get {
                return ResourceManager.GetString("StringId_PreviewPanelText", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressCancel {
            get {
                return ResourceManager.GetString("StringId_ProgressCancel", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressCancelPending {
            get {
                return ResourceManager.GetString("StringId_ProgressCancelPending", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressCopyingData {
            get {
                return ResourceManager.GetString("StringId_ProgressCopyingData", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressCreateDocument {
            get {
                return ResourceManager.GetString("StringId_ProgressCreateDocument", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressExport {
            get {
                return ResourceManager.GetString("StringId_ProgressExport", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressLoadingData {
            get {
                return ResourceManager.GetString("StringId_ProgressLoadingData", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressPanelDefaultCaption {
            get {
                return ResourceManager.GetString("StringId_ProgressPanelDefaultCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressPanelDefaultDescription {
            get {
                return ResourceManager.GetString("StringId_ProgressPanelDefaultDescription", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressPastingData {
            get {
                return ResourceManager.GetString("StringId_ProgressPastingData", resourceCulture);
            }
        }
        
        internal static string StringId_ProgressPrinting {
            get {
                return ResourceManager.GetString("StringId_ProgressPrinting", resourceCulture);
            }
        }
        
        internal static string StringId_RestoreLayoutDialogFileFilter {
            get {
                return ResourceManager.GetString("StringId_RestoreLayoutDialogFileFilter", resourceCulture);
            }
        }
        
        internal static string StringId_RestoreLayoutDialogTitle {
            get {
                return ResourceManager.GetString("StringId_RestoreLayoutDialogTitle", resourceCulture);
            }
        }
        
        internal static string StringId_SaveLayoutDialogFileFilter {
            get {
                return ResourceManager.GetString("StringId_SaveLayoutDialogFileFilter", resourceCulture);
            }
        }
        
        internal static string StringId_SaveLayoutDialogTitle {
            get {
                return ResourceManager.GetString("StringId_SaveLayoutDialogTitle", resourceCulture);
            }
        }
        
        internal static string StringId_SearchControlNullValuePrompt {
            get {
                return ResourceManager.GetString("StringId_SearchControlNullValuePrompt", resourceCulture);
            }
        }
        
        internal static string StringId_SearchControlSearchByMemberAny {
            get {
                return ResourceManager.GetString("StringId_SearchControlSearchByMemberAny", resourceCulture);
            }
        }
        
        internal static string StringId_SearchForColumn {
            get {
                return ResourceManager.GetString("StringId_SearchForColumn", resourceCulture);
            }
        }
        
        internal static string StringId_SearchForField {
            get {
                return ResourceManager.GetString("StringId_SearchForField", resourceCulture);
            }
        }
        
        internal static string StringId_Secs {
            get {
                return ResourceManager.GetString("StringId_Secs", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditClearButtonCaption {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditClearButtonCaption", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelCloseButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelCloseButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelExpandButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelExpandButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelFindCaption {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelFindCaption", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelFindNextButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelFindNextButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelFindPreviousButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelFindPreviousButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditFindPanelReplaceCaption {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditFindPanelReplaceCaption", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditReplaceAllButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditReplaceAllButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditReplaceButtonTooltip {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditReplaceButtonTooltip", resourceCulture);
            }
        }
        
        internal static string StringId_SyntaxEditShowDropdownButtonCaption {
            get {
                return ResourceManager.GetString("StringId_SyntaxEditShowDropdownButtonCaption", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonClose {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonClose", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonDown {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonDown", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonNext {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonNext", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonPin {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonPin", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonPrev {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonPrev", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonUnpin {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonUnpin", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderButtonUp {
            get {
                return ResourceManager.GetString("StringId_TabHeaderButtonUp", resourceCulture);
            }
        }
        
        internal static string StringId_TabHeaderSelectorButton {
            get {
                return ResourceManager.GetString("StringId_TabHeaderSelectorButton", resourceCulture);
            }
        }
        
        internal static string StringId_TakePictureDialogCapture {
            get {
                return ResourceManager.GetString("StringId_TakePictureDialogCapture", resourceCulture);
            }
        }
        
        internal static string StringId_TakePictureDialogSave {
            get {
                return ResourceManager.GetString("StringId_TakePictureDialogSave", resourceCulture);
            }
        }
        
        internal static string StringId_TakePictureDialogTitle {
            get {
                return ResourceManager.GetString("StringId_TakePictureDialogTitle", resourceCulture);
            }
        }
        
        internal static string StringId_TakePictureDialogTryAgain {
            get {
                return ResourceManager.GetString("StringId_TakePictureDialogTryAgain", resourceCulture);
            }
        }
        
        internal static string StringId_TakePictureMenuItem {
            get {
                return ResourceManager.GetString("StringId_TakePictureMenuItem", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuCopy {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuCopy", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuCut {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuCut", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuDelete {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuDelete", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuPaste {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuPaste", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuSelectAll {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuSelectAll", resourceCulture);
            }
        }
        
        internal static string StringId_TextEditMenuUndo {
            get {
                return ResourceManager.GetString("StringId_TextEditMenuUndo", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanDays {
            get {
                return ResourceManager.GetString("StringId_TimeSpanDays", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanDaysPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanDaysPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanDaysShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanDaysShort", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanFractionalSeconds {
            get {
                return ResourceManager.GetString("StringId_TimeSpanFractionalSeconds", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanFractionalSecondsPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanFractionalSecondsPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanFractionalSecondsShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanFractionalSecondsShort", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanHours {
            get {
                return ResourceManager.GetString("StringId_TimeSpanHours", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanHoursPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanHoursPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanHoursShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanHoursShort", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMilliseconds {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMilliseconds", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMillisecondsPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMillisecondsPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMillisecondsShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMillisecondsShort", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMinutes {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMinutes", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMinutesPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMinutesPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanMinutesShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanMinutesShort", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanSeconds {
            get {
                return ResourceManager.GetString("StringId_TimeSpanSeconds", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanSecondsPlural {
            get {
                return ResourceManager.GetString("StringId_TimeSpanSecondsPlural", resourceCulture);
            }
        }
        
        internal static string StringId_TimeSpanSecondsShort {
            get {
                return ResourceManager.GetString("StringId_TimeSpanSecondsShort", resourceCulture);
            }
        }
        
        internal static string StringId_TransparentBackColorNotSupported {
            get {
                return ResourceManager.GetString("StringId_TransparentBackColorNotSupported", resourceCulture);
            }
        }
    }
}
