namespace WelriTia.UI.Resources {
    internal partial class DevExpressStrings {
        internal static string GridStringId_MenuColumnCountSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnCountSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnCustomSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnCustomSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnExpressionEditor {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnExpressionEditor", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFilter {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFilter", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFilterEditor {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFilterEditor", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFilterMode {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFilterMode", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFilterModeDisplayText {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFilterModeDisplayText", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFilterModeValue {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFilterModeValue", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFindFilterHide {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFindFilterHide", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnFindFilterShow {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnFindFilterShow", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroup {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroup", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupBox {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupBox", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalDay {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalDay", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalMenu {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalMenu", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalMonth {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalMonth", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalNone {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalNone", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalSmart {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalSmart", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupIntervalYear {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupIntervalYear", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupSummaryEditor {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupSummaryEditor", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnGroupSummarySortFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnGroupSummarySortFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnMaxSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnMaxSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnMinSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnMinSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnRemoveColumn {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnRemoveColumn", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnResetGroupSummarySort {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnResetGroupSummarySort", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnShowAutoFilter {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnShowAutoFilter", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnShowColumn {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnShowColumn", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnSortAscending {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnSortAscending", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnSortDescending {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnSortDescending", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnSortGroupBySummaryMenu {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnSortGroupBySummaryMenu", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnSumSummaryTypeDescription {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnSumSummaryTypeDescription", resourceCulture);
            }
        }

        internal static string GridStringId_MenuColumnUnGroup {
            get {
                return ResourceManager.GetString("GridStringId_MenuColumnUnGroup", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterAddSummaryItem {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterAddSummaryItem", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterAllRows {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterAllRows", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterAverage {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterAverage", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterAverageFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterAverageFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterClearSummaryItems {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterClearSummaryItems", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterCount {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterCount", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterCountFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterCountFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterCountGroupFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterCountGroupFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterCustomFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterCustomFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterHide {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterHide", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMax {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMax", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMaxFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMaxFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMin {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMin", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMinFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMinFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMixed {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMixed", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterMode {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterMode", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterNone {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterNone", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterSelection {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterSelection", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterShow {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterShow", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterSum {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterSum", resourceCulture);
            }
        }

        internal static string GridStringId_MenuFooterSumFormat {
            get {
                return ResourceManager.GetString("GridStringId_MenuFooterSumFormat", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupPanelClearGrouping {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupPanelClearGrouping", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupPanelFullCollapse {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupPanelFullCollapse", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupPanelFullExpand {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupPanelFullExpand", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupPanelHide {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupPanelHide", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupPanelShow {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupPanelShow", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupRowCollapse {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupRowCollapse", resourceCulture);
            }
        }

        internal static string GridStringId_MenuGroupRowExpand {
            get {
                return ResourceManager.GetString("GridStringId_MenuGroupRowExpand", resourceCulture);
            }
        }

        internal static string GridStringId_MenuHideSplitItem {
            get {
                return ResourceManager.GetString("GridStringId_MenuHideSplitItem", resourceCulture);
            }
        }

        internal static string GridStringId_MenuShowSplitItem {
            get {
                return ResourceManager.GetString("GridStringId_MenuShowSplitItem", resourceCulture);
            }
        }

        internal static string GridStringId_NoSearchResults {
            get {
                return ResourceManager.GetString("GridStringId_NoSearchResults", resourceCulture);
            }
        }

        internal static string GridStringId_PopupFilterAll {
            get {
                return ResourceManager.GetString("GridStringId_PopupFilterAll", resourceCulture);
            }
        }

        internal static string GridStringId_PopupFilterBlanks {
            get {
                return ResourceManager.GetString("GridStringId_PopupFilterBlanks", resourceCulture);
            }
        }

        internal static string GridStringId_PopupFilterCustom {
            get {
                return ResourceManager.GetString("GridStringId_PopupFilterCustom", resourceCulture);
            }
        }

        internal static string GridStringId_PopupFilterNonBlanks {
            get {
                return ResourceManager.GetString("GridStringId_PopupFilterNonBlanks", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerBandedView {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerBandedView", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerBandHeader {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerBandHeader", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerCardView {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerCardView", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerDescription {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerDescription", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerGridView {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerGridView", resourceCulture);
            }
        }

        internal static string GridStringId_PrintDesignerLayoutView {
            get {
                return ResourceManager.GetString("GridStringId_PrintDesignerLayoutView", resourceCulture);
            }
        }

        internal static string GridStringId_SearchForBand {
            get {
                return ResourceManager.GetString("GridStringId_SearchForBand", resourceCulture);
            }
        }

        internal static string GridStringId_SearchLookUpAddNewButton {
            get {
                return ResourceManager.GetString("GridStringId_SearchLookUpAddNewButton", resourceCulture);
            }
        }

        internal static string GridStringId_SearchLookUpMissingRows {
            get {
                return ResourceManager.GetString("GridStringId_SearchLookUpMissingRows", resourceCulture);
            }
        }

        internal static string GridStringId_ServerRequestError {
            get {
                return ResourceManager.GetString("GridStringId_ServerRequestError", resourceCulture);
            }
        }

        internal static string GridStringId_WindowErrorCaption {
            get {
                return ResourceManager.GetString("GridStringId_WindowErrorCaption", resourceCulture);
            }
        }

        internal static string GridStringId_WindowWarningCaption {
            get {
                return ResourceManager.GetString("GridStringId_WindowWarningCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_BottomPanelOnly1by4Layout {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_BottomPanelOnly1by4Layout", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_BottomPanelOnly2by2Layout {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_BottomPanelOnly2by2Layout", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_Collapse {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_Collapse", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_ColumnAreaHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_ColumnAreaHeaders", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_DataAreaHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_DataAreaHeaders", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_DragHideField {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_DragHideField", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_Expand {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_Expand", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_FieldListHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_FieldListHeaders", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_FilterAreaHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_FilterAreaHeaders", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_FilterButton {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_FilterButton", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_FilterButtonActive {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_FilterButtonActive", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_FilterWindowSizeGrip {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_FilterWindowSizeGrip", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_LayoutButton {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_LayoutButton", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_RowAreaHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_RowAreaHeaders", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_SortedAscending {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_SortedAscending", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_SortedDescending {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_SortedDescending", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_StackedDefaultLayout {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_StackedDefaultLayout", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_StackedSideBySideLayout {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_StackedSideBySideLayout", resourceCulture);
            }
        }

        internal static string PivotGridStringId_Alt_TopPanelOnlyLayout {
            get {
                return ResourceManager.GetString("PivotGridStringId_Alt_TopPanelOnlyLayout", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CellError {
            get {
                return ResourceManager.GetString("PivotGridStringId_CellError", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ColumnArea {
            get {
                return ResourceManager.GetString("PivotGridStringId_ColumnArea", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ColumnHeadersCustomization {
            get {
                return ResourceManager.GetString("PivotGridStringId_ColumnHeadersCustomization", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormAddTo {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormAddTo", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormAvailableFields {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormAvailableFields", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormBottomPanelOnly1by4 {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormBottomPanelOnly1by4", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormBottomPanelOnly2by2 {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormBottomPanelOnly2by2", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormDeferLayoutUpdate {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormDeferLayoutUpdate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormEmptyFilterText {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormEmptyFilterText", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormHiddenFields {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormHiddenFields", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormHint {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormHint", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormLayoutButtonTooltip {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormLayoutButtonTooltip", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormListBoxText {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormListBoxText", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormStackedDefault {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormStackedDefault", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormStackedSideBySide {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormStackedSideBySide", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormText {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormText", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormTopPanelOnly {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormTopPanelOnly", resourceCulture);
            }
        }

        internal static string PivotGridStringId_CustomizationFormUpdate {
            get {
                return ResourceManager.GetString("PivotGridStringId_CustomizationFormUpdate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DataArea {
            get {
                return ResourceManager.GetString("PivotGridStringId_DataArea", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DataFieldCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_DataFieldCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DataHeadersCustomization {
            get {
                return ResourceManager.GetString("PivotGridStringId_DataHeadersCustomization", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDateHour {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDateHour", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDateHourMinute {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDateHourMinute", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDateHourMinuteSecond {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDateHourMinuteSecond", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDateWeekYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDateWeekYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDay {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDay", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDayMonthYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDayMonthYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDayOfWeek {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDayOfWeek", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalDayOfYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalDayOfYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalExactDate {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalExactDate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalExactTime {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalExactTime", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalHour {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalHour", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalMinute {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalMinute", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalMonth {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalMonth", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalMonthYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalMonthYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalQuarter {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalQuarter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalQuarterYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalQuarterYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalSecond {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalSecond", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalWeekOfMonth {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalWeekOfMonth", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalWeekOfYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalWeekOfYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeGroupIntervalYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeGroupIntervalYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DateTimeQuarterFormat {
            get {
                return ResourceManager.GetString("PivotGridStringId_DateTimeQuarterFormat", resourceCulture);
            }
        }

        internal static string PivotGridStringId_DrillDownException {
            get {
                return ResourceManager.GetString("PivotGridStringId_DrillDownException", resourceCulture);
            }
        }

        internal static string PivotGridStringId_EditFilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_EditFilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_EditPrefilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_EditPrefilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionEditorFieldDescription {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionEditorFieldDescription", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionEditorFieldsCategory {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionEditorFieldsCategory", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationCircularDependency {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationCircularDependency", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationExpressionIsEmpty {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationExpressionIsEmpty", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationFunctionIsNotSupported {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationFunctionIsNotSupported", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationInvalidArgumentCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationInvalidArgumentCount", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationInvalidExpression {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationInvalidExpression", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationInvalidFunctionArgument {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationInvalidFunctionArgument", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationInvalidProperty {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationInvalidProperty", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationInvalidWindowExpressionUsage {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationInvalidWindowExpressionUsage", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationNotSummaryExpressionExpected {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationNotSummaryExpressionExpected", resourceCulture);
            }
        }

        internal static string PivotGridStringId_ExpressionValidationSummaryExpressionExpected {
            get {
                return ResourceManager.GetString("PivotGridStringId_ExpressionValidationSummaryExpressionExpected", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterArea {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterArea", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterBlank {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterBlank", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterCancel {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterCancel", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterFormCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterFormCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterHeadersCustomization {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterHeadersCustomization", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterInvalidCriteria {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterInvalidCriteria", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterInvert {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterInvert", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterOk {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterOk", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterShowAll {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterShowAll", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FilterShowBlanks {
            get {
                return ResourceManager.GetString("PivotGridStringId_FilterShowBlanks", resourceCulture);
            }
        }
    }
}
