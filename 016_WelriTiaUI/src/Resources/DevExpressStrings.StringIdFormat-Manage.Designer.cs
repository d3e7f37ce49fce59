namespace WelriTia.UI.Resources {
    internal partial class DevExpressStrings {

        internal static string StringId_FormatRuleGreaterThanText {
            get {
                return ResourceManager.GetString("StringId_FormatRuleGreaterThanText", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleLessThanText {
            get {
                return ResourceManager.GetString("StringId_FormatRuleLessThanText", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemAboveAverage {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemAboveAverage", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemBelowAverage {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemBetween {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemBetween", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemBottom10Items {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemBottom10Items", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemBottom10Percent {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemBottom10Percent", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemClearAllRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemClearAllRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemClearColumnRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemClearColumnRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemClearRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemClearRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemColorScaleDescription {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemColorScaleDescription", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemColorScales {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemColorScales", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemCustomCondition {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemCustomCondition", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemDataBarDescription {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemDataBarDescription", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemDataBars {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemDataBars", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemDataUpdateRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemDataUpdateRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemDateOccurring {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemDateOccurring", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemDuplicate {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemDuplicate", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemEqualTo {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemEqualTo", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemGradientFill {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemGradientFill", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemGreaterThan {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemGreaterThan", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemHighlightCellRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemHighlightCellRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemIconSetDescription {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemIconSetDescription", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemIconSets {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemIconSets", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemLessThan {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemLessThan", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemManageRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemManageRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemSolidFill {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemSolidFill", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemTextThatContains {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemTextThatContains", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemTop10Items {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemTop10Items", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemTop10Percent {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemTop10Percent", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemTopBottomRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemTopBottomRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemUnique {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemUnique", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleMenuItemUniqueDuplicateRules {
            get {
                return ResourceManager.GetString("StringId_FormatRuleMenuItemUniqueDuplicateRules", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleNoCellIcon {
            get {
                return ResourceManager.GetString("StringId_FormatRuleNoCellIcon", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleTextThatContainsText {
            get {
                return ResourceManager.GetString("StringId_FormatRuleTextThatContainsText", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleTopText {
            get {
                return ResourceManager.GetString("StringId_FormatRuleTopText", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleUniqueText {
            get {
                return ResourceManager.GetString("StringId_FormatRuleUniqueText", resourceCulture);
            }
        }
        
        internal static string StringId_FormatRuleWith {
            get {
                return ResourceManager.GetString("StringId_FormatRuleWith", resourceCulture);
            }
        }
        
        internal static string StringId_Hours {
            get {
                return ResourceManager.GetString("StringId_Hours", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategoryDirectional {
            get {
                return ResourceManager.GetString("StringId_IconSetCategoryDirectional", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategoryIndicators {
            get {
                return ResourceManager.GetString("StringId_IconSetCategoryIndicators", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategoryPositiveNegative {
            get {
                return ResourceManager.GetString("StringId_IconSetCategoryPositiveNegative", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategoryRatings {
            get {
                return ResourceManager.GetString("StringId_IconSetCategoryRatings", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategoryShapes {
            get {
                return ResourceManager.GetString("StringId_IconSetCategoryShapes", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetCategorySymbols {
            get {
                return ResourceManager.GetString("StringId_IconSetCategorySymbols", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows3Colored {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows3Colored", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows3Gray {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows3Gray", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows4Colored {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows4Colored", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows4Gray {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows4Gray", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows5Colored {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows5Colored", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleArrows5Gray {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleArrows5Gray", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleBoxes5 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleBoxes5", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleFlags3 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleFlags3", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitlePositiveNegativeArrows {
            get {
                return ResourceManager.GetString("StringId_IconSetTitlePositiveNegativeArrows", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitlePositiveNegativeArrowsGray {
            get {
                return ResourceManager.GetString("StringId_IconSetTitlePositiveNegativeArrowsGray", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitlePositiveNegativeTriangles {
            get {
                return ResourceManager.GetString("StringId_IconSetTitlePositiveNegativeTriangles", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleQuarters5 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleQuarters5", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleRatings4 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleRatings4", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleRatings5 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleRatings5", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleRedToBlack {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleRedToBlack", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleSigns3 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleSigns3", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleStars3 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleStars3", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleSymbols3Circled {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleSymbols3Circled", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleSymbols3Uncircled {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleSymbols3Uncircled", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleTrafficLights3Rimmed {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleTrafficLights3Rimmed", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleTrafficLights3Unrimmed {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleTrafficLights3Unrimmed", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleTrafficLights4 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleTrafficLights4", resourceCulture);
            }
        }
        
        internal static string StringId_IconSetTitleTriangles3 {
            get {
                return ResourceManager.GetString("StringId_IconSetTitleTriangles3", resourceCulture);
            }
        }
        
        internal static string StringId_ImageEditorDialogCaption {
            get {
                return ResourceManager.GetString("StringId_ImageEditorDialogCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ImagePopupEmpty {
            get {
                return ResourceManager.GetString("StringId_ImagePopupEmpty", resourceCulture);
            }
        }
        
        internal static string StringId_ImagePopupPicture {
            get {
                return ResourceManager.GetString("StringId_ImagePopupPicture", resourceCulture);
            }
        }
        
        internal static string StringId_IncorrectNumberCopies {
            get {
                return ResourceManager.GetString("StringId_IncorrectNumberCopies", resourceCulture);
            }
        }
        
        internal static string StringId_InvalidValueText {
            get {
                return ResourceManager.GetString("StringId_InvalidValueText", resourceCulture);
            }
        }
        
        internal static string StringId_LookUpColumnDefaultName {
            get {
                return ResourceManager.GetString("StringId_LookUpColumnDefaultName", resourceCulture);
            }
        }
        
        internal static string StringId_LookUpEditValueIsNull {
            get {
                return ResourceManager.GetString("StringId_LookUpEditValueIsNull", resourceCulture);
            }
        }
        
        internal static string StringId_LookUpInvalidEditValueType {
            get {
                return ResourceManager.GetString("StringId_LookUpInvalidEditValueType", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAboveAverage {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAboveAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAllColumns {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAllColumns", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageAbove {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageAbove", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageBelow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageBelow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageEqualOrAbove {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageEqualOrAbove", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageEqualOrBelow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageEqualOrBelow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageFormatValuesThatAre {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageFormatValuesThatAre", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageTheAverageForTheSelectedRange {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageTheAverageForTheSelectedRange", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleAverageTheAverageForTheSelectedRangeRow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleAverageTheAverageForTheSelectedRangeRow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleBelowAverage {
            get {
                return ResourceManager.GetString("StringId_ManageRuleBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCaption {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueBetween {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueBetween", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueEqualTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueEqualTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueGreaterThan {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueGreaterThan", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueGreaterThanOrEqualTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueGreaterThanOrEqualTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueLessThan {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueLessThan", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueLessThanOrEqualTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueLessThanOrEqualTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueNotBetween {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueNotBetween", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCellValueNotEqualTo {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCellValueNotEqualTo", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleColorScale {
            get {
                return ResourceManager.GetString("StringId_ManageRuleColorScale", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleColorScale2 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleColorScale2", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleColorScale3 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleColorScale3", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleColorScaleMidpoint {
            get {
                return ResourceManager.GetString("StringId_ManageRuleColorScaleMidpoint", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonAutomatic {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonAutomatic", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonColor {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonColor", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonMaximum {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonMaximum", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonMinimum {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonMinimum", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonNumber {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonNumber", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonPercent {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonPercent", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonPreview {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonPreview", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonType {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonType", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleCommonValue {
            get {
                return ResourceManager.GetString("StringId_ManageRuleCommonValue", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleComplexRuleBaseFormatStyle {
            get {
                return ResourceManager.GetString("StringId_ManageRuleComplexRuleBaseFormatStyle", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBar {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBar", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarAxisColor {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarAxisColor", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarBarAppearance {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarBarAppearance", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarBarDirection {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarBarDirection", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarBorder {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarBorder", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarContext {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarContext", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarDrawAxis {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarDrawAxis", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarFill {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarFill", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarGradientFill {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarGradientFill", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarLTR {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarLTR", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarNoBorder {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarNoBorder", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarRTL {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarRTL", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarSolidBorder {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarSolidBorder", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarSolidFill {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarSolidFill", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataBarUseNegativeBar {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataBarUseNegativeBar", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDataUpdate {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDataUpdate", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringBeyond {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringBeyond", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringBeyondThisYear {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringBeyondThisYear", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringEarlier {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringEarlier", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringEarlierThisMonth {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringEarlierThisMonth", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringEarlierThisWeek {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringEarlierThisWeek", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringEarlierThisYear {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringEarlierThisYear", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringLastWeek {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringLastWeek", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringLaterThisMonth {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringLaterThisMonth", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringLaterThisWeek {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringLaterThisWeek", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringLaterThisYear {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringLaterThisYear", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAfter1 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAfter1", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAfter2 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAfter2", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo1 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo1", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo2 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo2", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo3 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo3", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo4 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo4", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo5 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo5", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringMonthAgo6 {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringMonthAgo6", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringNextWeek {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringNextWeek", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringPriorThisYear {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringPriorThisYear", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringThisMonth {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringThisMonth", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringThisWeek {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringThisWeek", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringToday {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringToday", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringTomorrow {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringTomorrow", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDatesOccurringYesterday {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDatesOccurringYesterday", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDeleteRule {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDeleteRule", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDown {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDown", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleDuplicateRule {
            get {
                return ResourceManager.GetString("StringId_ManageRuleDuplicateRule", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleEditRule {
            get {
                return ResourceManager.GetString("StringId_ManageRuleEditRule", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleEqualOrAboveAverage {
            get {
                return ResourceManager.GetString("StringId_ManageRuleEqualOrAboveAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleEqualOrBelowAverage {
            get {
                return ResourceManager.GetString("StringId_ManageRuleEqualOrBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsBackgroundColor {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsBackgroundColor", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsBold {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsBold", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsCaption {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsClear {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsClear", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsEffects {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsEffects", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsFill {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsFill", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsFont {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsFont", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsFontColor {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsFontColor", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsFontSizeDelta {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsFontSizeDelta", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsFontStyle {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsFontStyle", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsItalic {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsItalic", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsNone {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsNone", resourceCulture);
            }
        }
        
        internal static string StringId_ManageRuleFormatCellsPredefinedAppearance {
            get {
                return ResourceManager.GetString("StringId_ManageRuleFormatCellsPredefinedAppearance", resourceCulture);
            }
        }
    }
}
