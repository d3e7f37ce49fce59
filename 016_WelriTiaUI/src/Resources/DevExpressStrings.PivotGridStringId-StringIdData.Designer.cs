namespace WelriTia.UI.Resources {
    internal partial class DevExpressStrings {
        
        internal static string PivotGridStringId_PrintDesignerCategoryFieldValues {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerCategoryFieldValues", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerCategoryHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerCategoryHeaders", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerCategoryLines {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerCategoryLines", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerColumnAreaOnEveryPage {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerColumnAreaOnEveryPage", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerColumnHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerColumnHeaders", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerDataHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerDataHeaders", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerFilterHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerFilterHeaders", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerHeadersOnEveryPage {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerHeadersOnEveryPage", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerHorizontalLines {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerHorizontalLines", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerMergeColumnFieldValues {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerMergeColumnFieldValues", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerMergeRowFieldValues {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerMergeRowFieldValues", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerPageBehavior {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerPageBehavior", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerPageOptions {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerPageOptions", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerRowAreaOnEveryPage {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerRowAreaOnEveryPage", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerRowHeaders {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerRowHeaders", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerUnusedFilterFields {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerUnusedFilterFields", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerUsePrintAppearance {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerUsePrintAppearance", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_PrintDesignerVerticalLines {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerVerticalLines", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_RowArea {
            get {
                return ResourceManager.GetString("PivotGridStringId_RowArea", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_RowHeadersCustomization {
            get {
                return ResourceManager.GetString("PivotGridStringId_RowHeadersCustomization", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SearchBoxText {
            get {
                return ResourceManager.GetString("PivotGridStringId_SearchBoxText", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SearchForField {
            get {
                return ResourceManager.GetString("PivotGridStringId_SearchForField", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_ServerRequestError {
            get {
                return ResourceManager.GetString("PivotGridStringId_ServerRequestError", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_StatusBad {
            get {
                return ResourceManager.GetString("PivotGridStringId_StatusBad", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_StatusGood {
            get {
                return ResourceManager.GetString("PivotGridStringId_StatusGood", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_StatusNeutral {
            get {
                return ResourceManager.GetString("PivotGridStringId_StatusNeutral", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryAverage {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryAverage", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryCount", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryCountDistinct {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryCountDistinct", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryCustom {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryCustom", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterApplyToSpecificLevel {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterApplyToSpecificLevel", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterClearButton {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterClearButton", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterColumnField {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterColumnField", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterLabelValues {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterLabelValues", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterLegendHidden {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterLegendHidden", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterLegendVisible {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterLegendVisible", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterMaxValueCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterMaxValueCount", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterMaxVisibleCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterMaxVisibleCount", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterRangeFrom {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterRangeFrom", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterRangeTo {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterRangeTo", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryFilterRowField {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryFilterRowField", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryMax {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryMax", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryMedian {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryMedian", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryMin {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryMin", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryMode {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryMode", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryStdDev {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryStdDev", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryStdDevp {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryStdDevp", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummarySum {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummarySum", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryVar {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryVar", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_SummaryVarp {
            get {
                return ResourceManager.GetString("PivotGridStringId_SummaryVarp", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TopValueOthersRow {
            get {
                return ResourceManager.GetString("PivotGridStringId_TopValueOthersRow", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_Total {
            get {
                return ResourceManager.GetString("PivotGridStringId_Total", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormat {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormat", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatAverage {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatAverage", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatCount", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatCountDistinct {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatCountDistinct", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatCustom {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatCustom", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatMax {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatMax", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatMedian {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatMedian", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatMin {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatMin", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatMode {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatMode", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatStdDev {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatStdDev", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatStdDevp {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatStdDevp", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatSum {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatSum", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatVar {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatVar", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TotalFormatVarp {
            get {
                return ResourceManager.GetString("PivotGridStringId_TotalFormatVarp", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TrendGoingDown {
            get {
                return ResourceManager.GetString("PivotGridStringId_TrendGoingDown", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TrendGoingUp {
            get {
                return ResourceManager.GetString("PivotGridStringId_TrendGoingUp", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_TrendNoChange {
            get {
                return ResourceManager.GetString("PivotGridStringId_TrendNoChange", resourceCulture);
            }
        }
        
        internal static string PivotGridStringId_ValueError {
            get {
                return ResourceManager.GetString("PivotGridStringId_ValueError", resourceCulture);
            }
        }
        
        internal static string StringId_AIInputStop {
            get {
                return ResourceManager.GetString("StringId_AIInputStop", resourceCulture);
            }
        }
        
        internal static string StringId_AIInputSuggestExpression {
            get {
                return ResourceManager.GetString("StringId_AIInputSuggestExpression", resourceCulture);
            }
        }
        
        internal static string StringId_AllRightsReserved {
            get {
                return ResourceManager.GetString("StringId_AllRightsReserved", resourceCulture);
            }
        }
        
        internal static string StringId_Apply {
            get {
                return ResourceManager.GetString("StringId_Apply", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonBack {
            get {
                return ResourceManager.GetString("StringId_CalcButtonBack", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonC {
            get {
                return ResourceManager.GetString("StringId_CalcButtonC", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonCE {
            get {
                return ResourceManager.GetString("StringId_CalcButtonCE", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonMC {
            get {
                return ResourceManager.GetString("StringId_CalcButtonMC", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonMR {
            get {
                return ResourceManager.GetString("StringId_CalcButtonMR", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonMS {
            get {
                return ResourceManager.GetString("StringId_CalcButtonMS", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonMx {
            get {
                return ResourceManager.GetString("StringId_CalcButtonMx", resourceCulture);
            }
        }
        
        internal static string StringId_CalcButtonSqrt {
            get {
                return ResourceManager.GetString("StringId_CalcButtonSqrt", resourceCulture);
            }
        }
        
        internal static string StringId_CalcError {
            get {
                return ResourceManager.GetString("StringId_CalcError", resourceCulture);
            }
        }
        
        internal static string StringId_CameraDesignTimeInfo {
            get {
                return ResourceManager.GetString("StringId_CameraDesignTimeInfo", resourceCulture);
            }
        }
        
        internal static string StringId_CameraDeviceIsBusy {
            get {
                return ResourceManager.GetString("StringId_CameraDeviceIsBusy", resourceCulture);
            }
        }
        
        internal static string StringId_CameraDeviceNotFound {
            get {
                return ResourceManager.GetString("StringId_CameraDeviceNotFound", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsActiveDevice {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsActiveDevice", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsBrightness {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsBrightness", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsCaption {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsCaption", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsContrast {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsContrast", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsDefaults {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsDefaults", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsDesaturate {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsDesaturate", resourceCulture);
            }
        }
        
        internal static string StringId_CameraSettingsResolution {
            get {
                return ResourceManager.GetString("StringId_CameraSettingsResolution", resourceCulture);
            }
        }
        
        internal static string StringId_Cancel {
            get {
                return ResourceManager.GetString("StringId_Cancel", resourceCulture);
            }
        }
        
        internal static string StringId_CaptionError {
            get {
                return ResourceManager.GetString("StringId_CaptionError", resourceCulture);
            }
        }
        
        internal static string StringId_ChartRangeControlClientInvalidGrid {
            get {
                return ResourceManager.GetString("StringId_ChartRangeControlClientInvalidGrid", resourceCulture);
            }
        }
        
        internal static string StringId_ChartRangeControlClientNoData {
            get {
                return ResourceManager.GetString("StringId_ChartRangeControlClientNoData", resourceCulture);
            }
        }
        
        internal static string StringId_ChartRangeControlClientRangeValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ChartRangeControlClientRangeValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_CheckChecked {
            get {
                return ResourceManager.GetString("StringId_CheckChecked", resourceCulture);
            }
        }
        
        internal static string StringId_CheckIndeterminate {
            get {
                return ResourceManager.GetString("StringId_CheckIndeterminate", resourceCulture);
            }
        }
        
        internal static string StringId_CheckUnchecked {
            get {
                return ResourceManager.GetString("StringId_CheckUnchecked", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickBlueValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickBlueValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickBrightnessAxisName {
            get {
                return ResourceManager.GetString("StringId_ColorPickBrightnessAxisName", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickBrightValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickBrightValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickColorHexValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickColorHexValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickGreenValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickGreenValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickHueAxisName {
            get {
                return ResourceManager.GetString("StringId_ColorPickHueAxisName", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickHueValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickHueValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickLuminanceAxisName {
            get {
                return ResourceManager.GetString("StringId_ColorPickLuminanceAxisName", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickOpacityAxisName {
            get {
                return ResourceManager.GetString("StringId_ColorPickOpacityAxisName", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickOpacityValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickOpacityValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickPopupAutomaticItemCaption {
            get {
                return ResourceManager.GetString("StringId_ColorPickPopupAutomaticItemCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickPopupMoreColorsItemCaption {
            get {
                return ResourceManager.GetString("StringId_ColorPickPopupMoreColorsItemCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickPopupRecentColorsGroupCaption {
            get {
                return ResourceManager.GetString("StringId_ColorPickPopupRecentColorsGroupCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickPopupStandardColorsGroupCaption {
            get {
                return ResourceManager.GetString("StringId_ColorPickPopupStandardColorsGroupCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickPopupThemeColorsGroupCaption {
            get {
                return ResourceManager.GetString("StringId_ColorPickPopupThemeColorsGroupCaption", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickRedValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickRedValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickSaturationAxisName {
            get {
                return ResourceManager.GetString("StringId_ColorPickSaturationAxisName", resourceCulture);
            }
        }
        
        internal static string StringId_ColorPickSaturationValidationMsg {
            get {
                return ResourceManager.GetString("StringId_ColorPickSaturationValidationMsg", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleBlueWhiteRed {
            get {
                return ResourceManager.GetString("StringId_ColorScaleBlueWhiteRed", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleEmeraldAzureBlue {
            get {
                return ResourceManager.GetString("StringId_ColorScaleEmeraldAzureBlue", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleGreenWhiteRed {
            get {
                return ResourceManager.GetString("StringId_ColorScaleGreenWhiteRed", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleGreenYellowRed {
            get {
                return ResourceManager.GetString("StringId_ColorScaleGreenYellowRed", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScalePurpleWhiteAzure {
            get {
                return ResourceManager.GetString("StringId_ColorScalePurpleWhiteAzure", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleWhiteAzure {
            get {
                return ResourceManager.GetString("StringId_ColorScaleWhiteAzure", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleWhiteGreen {
            get {
                return ResourceManager.GetString("StringId_ColorScaleWhiteGreen", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleWhiteRed {
            get {
                return ResourceManager.GetString("StringId_ColorScaleWhiteRed", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleYellowGreen {
            get {
                return ResourceManager.GetString("StringId_ColorScaleYellowGreen", resourceCulture);
            }
        }
        
        internal static string StringId_ColorScaleYellowOrangeCoral {
            get {
                return ResourceManager.GetString("StringId_ColorScaleYellowOrangeCoral", resourceCulture);
            }
        }
        
        internal static string StringId_ColorTabCustom {
            get {
                return ResourceManager.GetString("StringId_ColorTabCustom", resourceCulture);
            }
        }
        
        internal static string StringId_ColorTabSystem {
            get {
                return ResourceManager.GetString("StringId_ColorTabSystem", resourceCulture);
            }
        }
        
        internal static string StringId_ColorTabWeb {
            get {
                return ResourceManager.GetString("StringId_ColorTabWeb", resourceCulture);
            }
        }
        
        internal static string StringId_ColorTabWebSafeColors {
            get {
                return ResourceManager.GetString("StringId_ColorTabWebSafeColors", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterAboveAverage {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterAboveAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterBelowAverage {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterBottomN {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterBottomN", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterBottomNPercent {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterBottomNPercent", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterColorScale {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterColorScale", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterContains {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterContains", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterDateOccuring {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterDateOccuring", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterDateTemplate {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterDateTemplate", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterDuplicate {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterDuplicate", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterEqualsOrAboveAverage {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterEqualsOrAboveAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterEqualsOrBelowAverage {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterEqualsOrBelowAverage", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterExpression {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterExpression", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterIconSet {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterIconSet", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterTopN {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterTopN", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterTopNPercent {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterTopNPercent", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterUnique {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterUnique", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueBetween {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueBetween", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueEqual {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueEqual", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueGreater {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueGreater", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueGreaterOrEqual {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueGreaterOrEqual", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueLess {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueLess", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueLessOrEqual {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueLessOrEqual", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueNotBetween {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueNotBetween", resourceCulture);
            }
        }
        
        internal static string StringId_ConditionalFilterValueNotEqual {
            get {
                return ResourceManager.GetString("StringId_ConditionalFilterValueNotEqual", resourceCulture);
            }
        }
        
        internal static string StringId_ContainerAccessibleEditName {
            get {
                return ResourceManager.GetString("StringId_ContainerAccessibleEditName", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarBlue {
            get {
                return ResourceManager.GetString("StringId_DataBarBlue", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarBlueGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarBlueGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarCoral {
            get {
                return ResourceManager.GetString("StringId_DataBarCoral", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarCoralGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarCoralGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarGreen {
            get {
                return ResourceManager.GetString("StringId_DataBarGreen", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarGreenGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarGreenGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarLightBlue {
            get {
                return ResourceManager.GetString("StringId_DataBarLightBlue", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarLightBlueGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarLightBlueGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarMint {
            get {
                return ResourceManager.GetString("StringId_DataBarMint", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarMintGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarMintGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarOrange {
            get {
                return ResourceManager.GetString("StringId_DataBarOrange", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarOrangeGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarOrangeGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarRaspberry {
            get {
                return ResourceManager.GetString("StringId_DataBarRaspberry", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarRaspberryGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarRaspberryGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarViolet {
            get {
                return ResourceManager.GetString("StringId_DataBarViolet", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarVioletGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarVioletGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarYellow {
            get {
                return ResourceManager.GetString("StringId_DataBarYellow", resourceCulture);
            }
        }
        
        internal static string StringId_DataBarYellowGradient {
            get {
                return ResourceManager.GetString("StringId_DataBarYellowGradient", resourceCulture);
            }
        }
        
        internal static string StringId_DataEmpty {
            get {
                return ResourceManager.GetString("StringId_DataEmpty", resourceCulture);
            }
        }
        
        internal static string StringId_DataUpdateTriggerChanged {
            get {
                return ResourceManager.GetString("StringId_DataUpdateTriggerChanged", resourceCulture);
            }
        }
        
        internal static string StringId_DataUpdateTriggerDecreased {
            get {
                return ResourceManager.GetString("StringId_DataUpdateTriggerDecreased", resourceCulture);
            }
        }
    }
}
