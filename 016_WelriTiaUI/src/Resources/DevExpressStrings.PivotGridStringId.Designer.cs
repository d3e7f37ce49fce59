namespace WelriTia.UI.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class DevExpressStrings {

        internal static string PivotGridStringId_FunctionCategoryAdvanced {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionCategoryAdvanced", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionCategoryAggregate {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionCategoryAggregate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionCategoryCustomAggregateNames {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionCategoryCustomAggregateNames", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionCategoryWindow {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionCategoryWindow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionAggr {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionAggr", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionAvg {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionAvg", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionCount", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionCountDistinct {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionCountDistinct", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionCountNotNull {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionCountNotNull", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionFirst {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionFirst", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionFirstValue {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionFirstValue", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateHour {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateHour", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateHourMinute {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateHourMinute", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateHourMinuteSecond {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateHourMinuteSecond", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateMonthYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateMonthYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateQuarterYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateQuarterYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateWeekYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateWeekYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetDateWeekYear2 {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetDateWeekYear2", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetQuarter {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetQuarter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetWeekOfMonth {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetWeekOfMonth", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionGetWeekOfYear {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionGetWeekOfYear", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionIndex {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionIndex", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionIsTotal {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionIsTotal", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionLast {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionLast", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionLookup {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionLookup", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMakeDateTime3 {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMakeDateTime3", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMakeDateTime4 {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMakeDateTime4", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMakeDateTime5 {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMakeDateTime5", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMakeDateTime6 {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMakeDateTime6", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMax {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMax", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMedian {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMedian", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMin {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMin", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionMode {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionMode", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRankCompetition {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRankCompetition", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRankDense {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRankDense", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRankModified {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRankModified", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRankPercentile {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRankPercentile", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRankUnique {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRankUnique", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningAvg {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningAvg", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningCount", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningCustomAggregate {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningCustomAggregate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningMax {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningMax", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningMin {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningMin", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionRunningSum {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionRunningSum", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionSize {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionSize", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionStdDev {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionStdDev", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionStdDevp {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionStdDevp", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionSum {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionSum", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionToBoolean {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionToBoolean", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionToDate {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionToDate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionToDateTime {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionToDateTime", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionTotal {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionTotal", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionToTime {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionToTime", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionVar {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionVar", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionVarp {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionVarp", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowAvg {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowAvg", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowCount {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowCount", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowCountDistinct {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowCountDistinct", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowCustomAggregate {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowCustomAggregate", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowDefinition {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowDefinition", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowDefinitionOrderAsc {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowDefinitionOrderAsc", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowDefinitionOrderBy {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowDefinitionOrderBy", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowDefinitionOrderDesc {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowDefinitionOrderDesc", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowDefinitionPartitionBy {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowDefinitionPartitionBy", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowFirstValue {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowFirstValue", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowMax {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowMax", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowMedian {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowMedian", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowMin {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowMin", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowMode {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowMode", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowStdDev {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowStdDev", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowStdDevp {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowStdDevp", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowSum {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowSum", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowVar {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowVar", resourceCulture);
            }
        }

        internal static string PivotGridStringId_FunctionDescriptionWindowVarp {
            get {
                return ResourceManager.GetString("PivotGridStringId_FunctionDescriptionWindowVarp", resourceCulture);
            }
        }

        internal static string PivotGridStringId_GrandTotal {
            get {
                return ResourceManager.GetString("PivotGridStringId_GrandTotal", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPDrillDownFilterException {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPDrillDownFilterException", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPDrillDownTopNException {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPDrillDownTopNException", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPIsCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPIsCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPITypeGoal {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPITypeGoal", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPITypeStatus {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPITypeStatus", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPITypeTrend {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPITypeTrend", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPITypeValue {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPITypeValue", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPKPITypeWeight {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPKPITypeWeight", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPMeasuresCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPMeasuresCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OLAPNoOleDbProvidersMessage {
            get {
                return ResourceManager.GetString("PivotGridStringId_OLAPNoOleDbProvidersMessage", resourceCulture);
            }
        }

        internal static string PivotGridStringId_OptimizedEngineServerModeNotSupportedException {
            get {
                return ResourceManager.GetString("PivotGridStringId_OptimizedEngineServerModeNotSupportedException", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuBestFit {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuBestFit", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuClearSorting {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuClearSorting", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuCollapse {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuCollapse", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuCollapseAll {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuCollapseAll", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuExpand {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuExpand", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuExpandAll {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuExpandAll", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFieldOrder {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFieldOrder", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFixColumnLeft {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFixColumnLeft", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFixColumnRight {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFixColumnRight", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFixRowBottom {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFixRowBottom", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFixRowTop {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFixRowTop", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRules {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRules", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesAnyField {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesAnyField", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesClearAllRules {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesClearAllRules", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesClearIntersectionRules {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesClearIntersectionRules", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesClearMeasureRules {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesClearMeasureRules", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesColumn {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesColumn", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesGrandTotal {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesGrandTotal", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesIntersectionOnly {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesIntersectionOnly", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesMeasure {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesMeasure", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuFormatRulesRow {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuFormatRulesRow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuHideField {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuHideField", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuHideFieldList {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuHideFieldList", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuHideFilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuHideFilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuHidePrefilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuHidePrefilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphic {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphic", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicCylinder {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicCylinder", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicFaces {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicFaces", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicGauge {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicGauge", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicNone {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicNone", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicReversedCylinder {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicReversedCylinder", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicReversedGauge {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicReversedGauge", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicReversedStatusArrow {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicReversedStatusArrow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicReversedThermometer {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicReversedThermometer", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicRoadSigns {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicRoadSigns", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicServerDefined {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicServerDefined", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicShapes {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicShapes", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicStandardArrow {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicStandardArrow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicStatusArrow {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicStatusArrow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicThermometer {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicThermometer", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicTrafficLights {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicTrafficLights", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuKPIGraphicVarianceArrow {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuKPIGraphicVarianceArrow", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuMore {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuMore", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuMovetoBeginning {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuMovetoBeginning", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuMovetoEnd {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuMovetoEnd", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuMovetoLeft {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuMovetoLeft", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuMovetoRight {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuMovetoRight", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuRefreshData {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuRefreshData", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuRemoveAllSortByColumn {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuRemoveAllSortByColumn", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuShowExpression {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuShowExpression", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuShowFieldList {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuShowFieldList", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuShowFilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuShowFilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuShowPrefilter {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuShowPrefilter", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuSortAscending {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuSortAscending", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuSortBySummary {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuSortBySummary", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuSortDescending {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuSortDescending", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuSummaryType {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuSummaryType", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuUnfixColumnLeft {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuUnfixColumnLeft", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuUnfixColumnRight {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuUnfixColumnRight", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuUnfixRowBottom {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuUnfixRowBottom", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PopupMenuUnfixRowTop {
            get {
                return ResourceManager.GetString("PivotGridStringId_PopupMenuUnfixRowTop", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PrefilterFormCaption {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrefilterFormCaption", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PrefilterInvalidCriteria {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrefilterInvalidCriteria", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PrefilterInvalidProperty {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrefilterInvalidProperty", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PrintDesigner {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesigner", resourceCulture);
            }
        }

        internal static string PivotGridStringId_PrintDesignerCategoryDefault {
            get {
                return ResourceManager.GetString("PivotGridStringId_PrintDesignerCategoryDefault", resourceCulture);
            }
        }
    }
}
