namespace WelriTia.UI.Resources {
    internal partial class Strings {
        
        internal static string ShowHiddenCaption {
            get {
                return ResourceManager.GetString("ShowHiddenCaption", resourceCulture);
            }
        }
        
        internal static string ShowInAllPerspectives {
            get {
                return ResourceManager.GetString("ShowInAllPerspectives", resourceCulture);
            }
        }
        
        internal static string ShowIndicatorsOnScrollbar {
            get {
                return ResourceManager.GetString("ShowIndicatorsOnScrollbar", resourceCulture);
            }
        }
        
        internal static string ShowIndicatorsOnScrollbarTooltip {
            get {
                return ResourceManager.GetString("ShowIndicatorsOnScrollbarTooltip", resourceCulture);
            }
        }
        
        internal static string ShowInMetadataTranslationEditor {
            get {
                return ResourceManager.GetString("ShowInMetadataTranslationEditor", resourceCulture);
            }
        }
        
        internal static string ShowInPerspectiveEditor {
            get {
                return ResourceManager.GetString("ShowInPerspectiveEditor", resourceCulture);
            }
        }
        
        internal static string ShowKbSearchIndicatorLabel {
            get {
                return ResourceManager.GetString("ShowKbSearchIndicatorLabel", resourceCulture);
            }
        }
        
        internal static string ShowKbSearchIndicatorTooltip {
            get {
                return ResourceManager.GetString("ShowKbSearchIndicatorTooltip", resourceCulture);
            }
        }
        
        internal static string ShownInPerspectives {
            get {
                return ResourceManager.GetString("ShownInPerspectives", resourceCulture);
            }
        }
        
        internal static string ShowOnlyClasses {
            get {
                return ResourceManager.GetString("ShowOnlyClasses", resourceCulture);
            }
        }
        
        internal static string ShowOnlyConstants {
            get {
                return ResourceManager.GetString("ShowOnlyConstants", resourceCulture);
            }
        }
        
        internal static string ShowOnlyDelegates {
            get {
                return ResourceManager.GetString("ShowOnlyDelegates", resourceCulture);
            }
        }
        
        internal static string ShowOnlyEnumItems {
            get {
                return ResourceManager.GetString("ShowOnlyEnumItems", resourceCulture);
            }
        }
        
        internal static string ShowOnlyEnums {
            get {
                return ResourceManager.GetString("ShowOnlyEnums", resourceCulture);
            }
        }
        
        internal static string ShowOnlyEvents {
            get {
                return ResourceManager.GetString("ShowOnlyEvents", resourceCulture);
            }
        }
        
        internal static string ShowOnlyFields {
            get {
                return ResourceManager.GetString("ShowOnlyFields", resourceCulture);
            }
        }
        
        internal static string ShowOnlyInterfaces {
            get {
                return ResourceManager.GetString("ShowOnlyInterfaces", resourceCulture);
            }
        }
        
        internal static string ShowOnlyKeywords {
            get {
                return ResourceManager.GetString("ShowOnlyKeywords", resourceCulture);
            }
        }
        
        internal static string ShowOnlyLocals {
            get {
                return ResourceManager.GetString("ShowOnlyLocals", resourceCulture);
            }
        }
        
        internal static string ShowOnlyMethods {
            get {
                return ResourceManager.GetString("ShowOnlyMethods", resourceCulture);
            }
        }
        
        internal static string ShowOnlyNamespaces {
            get {
                return ResourceManager.GetString("ShowOnlyNamespaces", resourceCulture);
            }
        }
        
        internal static string ShowOnlyProperties {
            get {
                return ResourceManager.GetString("ShowOnlyProperties", resourceCulture);
            }
        }
        
        internal static string ShowOnlyStructs {
            get {
                return ResourceManager.GetString("ShowOnlyStructs", resourceCulture);
            }
        }
        
        internal static string ShowOnlyValue {
            get {
                return ResourceManager.GetString("ShowOnlyValue", resourceCulture);
            }
        }
        
        internal static string ShowParameterInfoAutomatically {
            get {
                return ResourceManager.GetString("ShowParameterInfoAutomatically", resourceCulture);
            }
        }
        
        internal static string ShowScriptImpactPreview {
            get {
                return ResourceManager.GetString("ShowScriptImpactPreview", resourceCulture);
            }
        }
        
        internal static string ShowScriptImpactPreviewTooltip {
            get {
                return ResourceManager.GetString("ShowScriptImpactPreviewTooltip", resourceCulture);
            }
        }
        
        internal static string ShowSelectionContextIndicatorLabel {
            get {
                return ResourceManager.GetString("ShowSelectionContextIndicatorLabel", resourceCulture);
            }
        }
        
        internal static string ShowSelectionContextIndicatorTooltip {
            get {
                return ResourceManager.GetString("ShowSelectionContextIndicatorTooltip", resourceCulture);
            }
        }
        
        internal static string ShowToolbarsInFloatingWindows {
            get {
                return ResourceManager.GetString("ShowToolbarsInFloatingWindows", resourceCulture);
            }
        }
        
        internal static string ShowWarningsForUnusedVariables {
            get {
                return ResourceManager.GetString("ShowWarningsForUnusedVariables", resourceCulture);
            }
        }
        
        internal static string ShowWarningsForUnusedVariablesTooltip {
            get {
                return ResourceManager.GetString("ShowWarningsForUnusedVariablesTooltip", resourceCulture);
            }
        }
        
        internal static string ShowWhatsNewPageOnUpdates {
            get {
                return ResourceManager.GetString("ShowWhatsNewPageOnUpdates", resourceCulture);
            }
        }
        
        internal static string ShowWhatsNewPageOnUpdatesTooltip {
            get {
                return ResourceManager.GetString("ShowWhatsNewPageOnUpdatesTooltip", resourceCulture);
            }
        }
        
        internal static string SignedInAs {
            get {
                return ResourceManager.GetString("SignedInAs", resourceCulture);
            }
        }
        
        internal static string SignInFailed {
            get {
                return ResourceManager.GetString("SignInFailed", resourceCulture);
            }
        }
        
        internal static string SignInToAzureDatabricks {
            get {
                return ResourceManager.GetString("SignInToAzureDatabricks", resourceCulture);
            }
        }
        
        internal static string SignInToPowerBI {
            get {
                return ResourceManager.GetString("SignInToPowerBI", resourceCulture);
            }
        }
        
        internal static string SingleTableImportFinishText {
            get {
                return ResourceManager.GetString("SingleTableImportFinishText", resourceCulture);
            }
        }
        
        internal static string SizeColumnTooltip {
            get {
                return ResourceManager.GetString("SizeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string Slashes {
            get {
                return ResourceManager.GetString("Slashes", resourceCulture);
            }
        }
        
        internal static string SmartSelection {
            get {
                return ResourceManager.GetString("SmartSelection", resourceCulture);
            }
        }
        
        internal static string SmartSelectionTooltip {
            get {
                return ResourceManager.GetString("SmartSelectionTooltip", resourceCulture);
            }
        }
        
        internal static string SnowflakeConnectPrompt {
            get {
                return ResourceManager.GetString("SnowflakeConnectPrompt", resourceCulture);
            }
        }
        
        internal static string SnowflakeSchemaUpdatePrompt {
            get {
                return ResourceManager.GetString("SnowflakeSchemaUpdatePrompt", resourceCulture);
            }
        }
        
        internal static string SortArraysByName {
            get {
                return ResourceManager.GetString("SortArraysByName", resourceCulture);
            }
        }
        
        internal static string SortArraysByNameTooltip {
            get {
                return ResourceManager.GetString("SortArraysByNameTooltip", resourceCulture);
            }
        }
        
        internal static string SortByConflictTooltipTitle {
            get {
                return ResourceManager.GetString("SortByConflictTooltipTitle", resourceCulture);
            }
        }
        
        internal static string SortByConflictWarningPrefix {
            get {
                return ResourceManager.GetString("SortByConflictWarningPrefix", resourceCulture);
            }
        }
        
        internal static string SortByUsedAsPrimary {
            get {
                return ResourceManager.GetString("SortByUsedAsPrimary", resourceCulture);
            }
        }
        
        internal static string SortPreviewColumnsByName {
            get {
                return ResourceManager.GetString("SortPreviewColumnsByName", resourceCulture);
            }
        }
        
        internal static string SortPreviewColumnsByNameTooltip {
            get {
                return ResourceManager.GetString("SortPreviewColumnsByNameTooltip", resourceCulture);
            }
        }
        
        internal static string SortScriptedItemsAlphabetically {
            get {
                return ResourceManager.GetString("SortScriptedItemsAlphabetically", resourceCulture);
            }
        }
        
        internal static string SortScriptedItemsAlphabeticallyTooltip {
            get {
                return ResourceManager.GetString("SortScriptedItemsAlphabeticallyTooltip", resourceCulture);
            }
        }
        
        internal static string SpaceAfterFunctions {
            get {
                return ResourceManager.GetString("SpaceAfterFunctions", resourceCulture);
            }
        }
        
        internal static string SpaceAfterFunctionsTooltip {
            get {
                return ResourceManager.GetString("SpaceAfterFunctionsTooltip", resourceCulture);
            }
        }
        
        internal static string SpecificAccount {
            get {
                return ResourceManager.GetString("SpecificAccount", resourceCulture);
            }
        }
        
        internal static string SpecifyDatabricksCredentialsForSchemaUpdate {
            get {
                return ResourceManager.GetString("SpecifyDatabricksCredentialsForSchemaUpdate", resourceCulture);
            }
        }
        
        internal static string SpecifyObfuscationDictionary {
            get {
                return ResourceManager.GetString("SpecifyObfuscationDictionary", resourceCulture);
            }
        }
        
        internal static string SpecifyObfuscationDictionaryForX {
            get {
                return ResourceManager.GetString("SpecifyObfuscationDictionaryForX", resourceCulture);
            }
        }
        
        internal static string SpecifySqlCredentialsForSchemaUpdate {
            get {
                return ResourceManager.GetString("SpecifySqlCredentialsForSchemaUpdate", resourceCulture);
            }
        }
        
        internal static string SplitAsImportRemove {
            get {
                return ResourceManager.GetString("SplitAsImportRemove", resourceCulture);
            }
        }
        
        internal static string SplitMultilineStrings {
            get {
                return ResourceManager.GetString("SplitMultilineStrings", resourceCulture);
            }
        }
        
        internal static string SQLEditor {
            get {
                return ResourceManager.GetString("SQLEditor", resourceCulture);
            }
        }
        
        internal static string SSAS2016 {
            get {
                return ResourceManager.GetString("SSAS2016", resourceCulture);
            }
        }
        
        internal static string SSAS2017 {
            get {
                return ResourceManager.GetString("SSAS2017", resourceCulture);
            }
        }
        
        internal static string SSAS2019 {
            get {
                return ResourceManager.GetString("SSAS2019", resourceCulture);
            }
        }
        
        internal static string SSAS2022 {
            get {
                return ResourceManager.GetString("SSAS2022", resourceCulture);
            }
        }
        
        internal static string StackTraceAtInLine {
            get {
                return ResourceManager.GetString("StackTraceAtInLine", resourceCulture);
            }
        }
        
        internal static string StackTraceAtLine {
            get {
                return ResourceManager.GetString("StackTraceAtLine", resourceCulture);
            }
        }
        
        internal static string StartingRun {
            get {
                return ResourceManager.GetString("StartingRun", resourceCulture);
            }
        }
        
        internal static string StatisticsFromDirectLakeModels {
            get {
                return ResourceManager.GetString("StatisticsFromDirectLakeModels", resourceCulture);
            }
        }
        
        internal static string StatisticsFromDirectLakeModelsComboboxTooltip {
            get {
                return ResourceManager.GetString("StatisticsFromDirectLakeModelsComboboxTooltip", resourceCulture);
            }
        }
        
        internal static string StatusBarCategoryName {
            get {
                return ResourceManager.GetString("StatusBarCategoryName", resourceCulture);
            }
        }
        
        internal static string StatusEditorInsert {
            get {
                return ResourceManager.GetString("StatusEditorInsert", resourceCulture);
            }
        }
        
        internal static string StatusEditorMessage {
            get {
                return ResourceManager.GetString("StatusEditorMessage", resourceCulture);
            }
        }
        
        internal static string StatusEditorOvertype {
            get {
                return ResourceManager.GetString("StatusEditorOvertype", resourceCulture);
            }
        }
        
        internal static string StopDebuggingDescription {
            get {
                return ResourceManager.GetString("StopDebuggingDescription", resourceCulture);
            }
        }
        
        internal static string DebugStopCaption {
            get {
                return ResourceManager.GetString("DebugStopCaption", resourceCulture);
            }
        }
        
        internal static string DebugStopTipText {
            get {
                return ResourceManager.GetString("DebugStopTipText", resourceCulture);
            }
        }
        
        internal static string StopDebuggingToEditQueryDescription {
            get {
                return ResourceManager.GetString("StopDebuggingToEditQueryDescription", resourceCulture);
            }
        }
        
        internal static string DebugQuerySection {
            get {
                return ResourceManager.GetString("DebugQuerySection", resourceCulture);
            }
        }
        
        internal static string ConfirmStopDebuggingOnQueryEdit {
            get {
                return ResourceManager.GetString("ConfirmStopDebuggingOnQueryEdit", resourceCulture);
            }
        }
        
        internal static string ConfirmStopDebuggingOnQueryEditTooltip {
            get {
                return ResourceManager.GetString("ConfirmStopDebuggingOnQueryEditTooltip", resourceCulture);
            }
        }
        
        internal static string StopDebuggingTitle {
            get {
                return ResourceManager.GetString("StopDebuggingTitle", resourceCulture);
            }
        }
        
        internal static string StringProperty {
            get {
                return ResourceManager.GetString("StringProperty", resourceCulture);
            }
        }
        
        internal static string StructuralChangesMessage {
            get {
                return ResourceManager.GetString("StructuralChangesMessage", resourceCulture);
            }
        }
        
        internal static string StructuralChangesMessageNoShortcut {
            get {
                return ResourceManager.GetString("StructuralChangesMessageNoShortcut", resourceCulture);
            }
        }
        
        internal static string SuggestExpressionsForAllModelKpis {
            get {
                return ResourceManager.GetString("SuggestExpressionsForAllModelKpis", resourceCulture);
            }
        }
        
        internal static string SuggestExpressionsForAllModelMeasures {
            get {
                return ResourceManager.GetString("SuggestExpressionsForAllModelMeasures", resourceCulture);
            }
        }
        
        internal static string SuggestNonEmptyKpiExpressionsOnly {
            get {
                return ResourceManager.GetString("SuggestNonEmptyKpiExpressionsOnly", resourceCulture);
            }
        }
        
        internal static string Sum {
            get {
                return ResourceManager.GetString("Sum", resourceCulture);
            }
        }
        
        internal static string Summary {
            get {
                return ResourceManager.GetString("Summary", resourceCulture);
            }
        }
        
        internal static string TabIndentWidth {
            get {
                return ResourceManager.GetString("TabIndentWidth", resourceCulture);
            }
        }
        
        internal static string TabIndentWidthTooltip {
            get {
                return ResourceManager.GetString("TabIndentWidthTooltip", resourceCulture);
            }
        }
        
        internal static string Table {
            get {
                return ResourceManager.GetString("Table", resourceCulture);
            }
        }
        
        internal static string TableDescription {
            get {
                return ResourceManager.GetString("TableDescription", resourceCulture);
            }
        }
        
        internal static string TableGroup {
            get {
                return ResourceManager.GetString("TableGroup", resourceCulture);
            }
        }
        
        internal static string TableNameColummnTooltip {
            get {
                return ResourceManager.GetString("TableNameColummnTooltip", resourceCulture);
            }
        }
        
        internal static string TableNamedVariables {
            get {
                return ResourceManager.GetString("TableNamedVariables", resourceCulture);
            }
        }
        
        internal static string TableNamedVariablesTooltip {
            get {
                return ResourceManager.GetString("TableNamedVariablesTooltip", resourceCulture);
            }
        }
        
        internal static string TablePartitionColumnTooltip {
            get {
                return ResourceManager.GetString("TablePartitionColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TablePermissionDescription {
            get {
                return ResourceManager.GetString("TablePermissionDescription", resourceCulture);
            }
        }
        
        internal static string TablePermissionNotFound {
            get {
                return ResourceManager.GetString("TablePermissionNotFound", resourceCulture);
            }
        }
        
        internal static string TablePermissionNotFoundDetails {
            get {
                return ResourceManager.GetString("TablePermissionNotFoundDetails", resourceCulture);
            }
        }
        
        internal static string TablePreviewCalculateTableCaption {
            get {
                return ResourceManager.GetString("TablePreviewCalculateTableCaption", resourceCulture);
            }
        }
        
        internal static string TablePreviewCaption {
            get {
                return ResourceManager.GetString("TablePreviewCaption", resourceCulture);
            }
        }
        
        internal static string TablePreviewCategoryName {
            get {
                return ResourceManager.GetString("TablePreviewCategoryName", resourceCulture);
            }
        }
        
        internal static string TablePreviewPage {
            get {
                return ResourceManager.GetString("TablePreviewPage", resourceCulture);
            }
        }
        
        internal static string TablePreviewRefreshCaption {
            get {
                return ResourceManager.GetString("TablePreviewRefreshCaption", resourceCulture);
            }
        }
        
        internal static string TablePreviewTrackColumnCaption {
            get {
                return ResourceManager.GetString("TablePreviewTrackColumnCaption", resourceCulture);
            }
        }
        
        internal static string TableRelationshipColumnTooltip {
            get {
                return ResourceManager.GetString("TableRelationshipColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TableSIzeColumnTooltip {
            get {
                return ResourceManager.GetString("TableSIzeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TablesRemovedFromDiagramMessageTitle {
            get {
                return ResourceManager.GetString("TablesRemovedFromDiagramMessageTitle", resourceCulture);
            }
        }
        
        internal static string WelriTia {
            get {
                return ResourceManager.GetString("WelriTia", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportBpaRulesItem {
            get {
                return ResourceManager.GetString("WelriTia2ImportBpaRulesItem", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportButton {
            get {
                return ResourceManager.GetString("WelriTia2ImportButton", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportDetails {
            get {
                return ResourceManager.GetString("WelriTia2ImportDetails", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportKeepButton {
            get {
                return ResourceManager.GetString("WelriTia2ImportKeepButton", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportRulesQuestion {
            get {
                return ResourceManager.GetString("WelriTia2ImportRulesQuestion", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportSettingsQuestion {
            get {
                return ResourceManager.GetString("WelriTia2ImportSettingsQuestion", resourceCulture);
            }
        }
        
        internal static string WelriTia2ImportTitle {
            get {
                return ResourceManager.GetString("WelriTia2ImportTitle", resourceCulture);
            }
        }
        
        internal static string TemperatureColumnTooltip {
            get {
                return ResourceManager.GetString("TemperatureColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TextEditorsPage {
            get {
                return ResourceManager.GetString("TextEditorsPage", resourceCulture);
            }
        }
        
        internal static string TextNotFoundMessage {
            get {
                return ResourceManager.GetString("TextNotFoundMessage", resourceCulture);
            }
        }
        
        internal static string TheFileDoesNotContainAValidPivotGridLayout {
            get {
                return ResourceManager.GetString("TheFileDoesNotContainAValidPivotGridLayout", resourceCulture);
            }
        }
        
        internal static string ThemeCaption {
            get {
                return ResourceManager.GetString("ThemeCaption", resourceCulture);
            }
        }
        
        internal static string ThisVersionIsCurrentlyBeingAnalyzed {
            get {
                return ResourceManager.GetString("ThisVersionIsCurrentlyBeingAnalyzed", resourceCulture);
            }
        }
        
        internal static string ThisVersionIsNotYetAnalyzed {
            get {
                return ResourceManager.GetString("ThisVersionIsNotYetAnalyzed", resourceCulture);
            }
        }
        
        internal static string TimeRelatedColumnsCount {
            get {
                return ResourceManager.GetString("TimeRelatedColumnsCount", resourceCulture);
            }
        }
        
        internal static string TimeRelatedColumnsPanelTitle {
            get {
                return ResourceManager.GetString("TimeRelatedColumnsPanelTitle", resourceCulture);
            }
        }
        
        internal static string TimeRelatedColumnsRowCaption {
            get {
                return ResourceManager.GetString("TimeRelatedColumnsRowCaption", resourceCulture);
            }
        }
        
        internal static string TimeRelatedColumnsTooltipTitle {
            get {
                return ResourceManager.GetString("TimeRelatedColumnsTooltipTitle", resourceCulture);
            }
        }
        
        internal static string TimeUnitConflictTooltipTitle {
            get {
                return ResourceManager.GetString("TimeUnitConflictTooltipTitle", resourceCulture);
            }
        }
        
        internal static string TimeUnitConflictWarningPrefix {
            get {
                return ResourceManager.GetString("TimeUnitConflictWarningPrefix", resourceCulture);
            }
        }
        
        internal static string TimeUnitDate {
            get {
                return ResourceManager.GetString("TimeUnitDate", resourceCulture);
            }
        }
        
        internal static string TimeUnitDateDescription {
            get {
                return ResourceManager.GetString("TimeUnitDateDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitDateExamples {
            get {
                return ResourceManager.GetString("TimeUnitDateExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfMonth {
            get {
                return ResourceManager.GetString("TimeUnitDayOfMonth", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfMonthDescription {
            get {
                return ResourceManager.GetString("TimeUnitDayOfMonthDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfMonthExamples {
            get {
                return ResourceManager.GetString("TimeUnitDayOfMonthExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfQuarter {
            get {
                return ResourceManager.GetString("TimeUnitDayOfQuarter", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfQuarterDescription {
            get {
                return ResourceManager.GetString("TimeUnitDayOfQuarterDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfQuarterExamples {
            get {
                return ResourceManager.GetString("TimeUnitDayOfQuarterExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfWeek {
            get {
                return ResourceManager.GetString("TimeUnitDayOfWeek", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfWeekDescription {
            get {
                return ResourceManager.GetString("TimeUnitDayOfWeekDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfWeekExamples {
            get {
                return ResourceManager.GetString("TimeUnitDayOfWeekExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfYear {
            get {
                return ResourceManager.GetString("TimeUnitDayOfYear", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfYearDescription {
            get {
                return ResourceManager.GetString("TimeUnitDayOfYearDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitDayOfYearExamples {
            get {
                return ResourceManager.GetString("TimeUnitDayOfYearExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonth {
            get {
                return ResourceManager.GetString("TimeUnitMonth", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthDescription {
            get {
                return ResourceManager.GetString("TimeUnitMonthDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthExamples {
            get {
                return ResourceManager.GetString("TimeUnitMonthExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfQuarter {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfQuarter", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfQuarterDescription {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfQuarterDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfQuarterExamples {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfQuarterExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfYear {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfYear", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfYearDescription {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfYearDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitMonthOfYearExamples {
            get {
                return ResourceManager.GetString("TimeUnitMonthOfYearExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarter {
            get {
                return ResourceManager.GetString("TimeUnitQuarter", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarterDescription {
            get {
                return ResourceManager.GetString("TimeUnitQuarterDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarterExamples {
            get {
                return ResourceManager.GetString("TimeUnitQuarterExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarterOfYear {
            get {
                return ResourceManager.GetString("TimeUnitQuarterOfYear", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarterOfYearDescription {
            get {
                return ResourceManager.GetString("TimeUnitQuarterOfYearDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitQuarterOfYearExamples {
            get {
                return ResourceManager.GetString("TimeUnitQuarterOfYearExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitRequiresOneOfTheFollowingValidationMessage {
            get {
                return ResourceManager.GetString("TimeUnitRequiresOneOfTheFollowingValidationMessage", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeek {
            get {
                return ResourceManager.GetString("TimeUnitWeek", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekDescription {
            get {
                return ResourceManager.GetString("TimeUnitWeekDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekExamples {
            get {
                return ResourceManager.GetString("TimeUnitWeekExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfMonth {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfMonth", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfMonthDescription {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfMonthDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfMonthExamples {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfMonthExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfQuarter {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfQuarter", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfQuarterDescription {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfQuarterDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfQuarterExamples {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfQuarterExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfYear {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfYear", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfYearDescription {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfYearDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitWeekOfYearExamples {
            get {
                return ResourceManager.GetString("TimeUnitWeekOfYearExamples", resourceCulture);
            }
        }
        
        internal static string TimeUnitYear {
            get {
                return ResourceManager.GetString("TimeUnitYear", resourceCulture);
            }
        }
        
        internal static string TimeUnitYearDescription {
            get {
                return ResourceManager.GetString("TimeUnitYearDescription", resourceCulture);
            }
        }
        
        internal static string TimeUnitYearExamples {
            get {
                return ResourceManager.GetString("TimeUnitYearExamples", resourceCulture);
            }
        }
        
        internal static string TMDL {
            get {
                return ResourceManager.GetString("TMDL", resourceCulture);
            }
        }
        
        internal static string TmdlPerObjectLayoutRevertMessage {
            get {
                return ResourceManager.GetString("TmdlPerObjectLayoutRevertMessage", resourceCulture);
            }
        }
        
        internal static string TmdlPerObjectLayoutRevertTitle {
            get {
                return ResourceManager.GetString("TmdlPerObjectLayoutRevertTitle", resourceCulture);
            }
        }
        
        internal static string TmdlSerializationDepthHint {
            get {
                return ResourceManager.GetString("TmdlSerializationDepthHint", resourceCulture);
            }
        }
        
        internal static string TmdlSerializationPage {
            get {
                return ResourceManager.GetString("TmdlSerializationPage", resourceCulture);
            }
        }
        
        internal static string TmdlSettings {
            get {
                return ResourceManager.GetString("TmdlSettings", resourceCulture);
            }
        }
        
        internal static string TmslScript {
            get {
                return ResourceManager.GetString("TmslScript", resourceCulture);
            }
        }
        
        internal static string ToClipboard {
            get {
                return ResourceManager.GetString("ToClipboard", resourceCulture);
            }
        }
        
        internal static string ToFile {
            get {
                return ResourceManager.GetString("ToFile", resourceCulture);
            }
        }
        
        internal static string Token {
            get {
                return ResourceManager.GetString("Token", resourceCulture);
            }
        }
        
        internal static string TomDataTypeColumnTooltip {
            get {
                return ResourceManager.GetString("TomDataTypeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TomDescriptionColumnTooltip {
            get {
                return ResourceManager.GetString("TomDescriptionColumnTooltip", resourceCulture);
            }
        }
        
        internal static string TOMExplorerCaption {
            get {
                return ResourceManager.GetString("TOMExplorerCaption", resourceCulture);
            }
        }
        
        internal static string TomExplorerCategoryName {
            get {
                return ResourceManager.GetString("TomExplorerCategoryName", resourceCulture);
            }
        }
        
        internal static string TomExplorerCollapseAllCaption {
            get {
                return ResourceManager.GetString("TomExplorerCollapseAllCaption", resourceCulture);
            }
        }
        
        internal static string TomExplorerCollapseAllTipText {
            get {
                return ResourceManager.GetString("TomExplorerCollapseAllTipText", resourceCulture);
            }
        }
        
        internal static string TomExplorerDeletedTypeNameFormat {
            get {
                return ResourceManager.GetString("TomExplorerDeletedTypeNameFormat", resourceCulture);
            }
        }
        
        internal static string TomExplorerPage {
            get {
                return ResourceManager.GetString("TomExplorerPage", resourceCulture);
            }
        }
        
        internal static string TomExplorerPerspectivesCaption {
            get {
                return ResourceManager.GetString("TomExplorerPerspectivesCaption", resourceCulture);
            }
        }
        
        internal static string TomExplorerPerspectivesTipText {
            get {
                return ResourceManager.GetString("TomExplorerPerspectivesTipText", resourceCulture);
            }
        }
        
        internal static string TomExplorerRestoreMenuItem {
            get {
                return ResourceManager.GetString("TomExplorerRestoreMenuItem", resourceCulture);
            }
        }
        
        internal static string TomExplorerRevertMenuItem {
            get {
                return ResourceManager.GetString("TomExplorerRevertMenuItem", resourceCulture);
            }
        }
        
        internal static string TomExplorerToggleCalendarsCaption {
            get {
                return ResourceManager.GetString("TomExplorerToggleCalendarsCaption", resourceCulture);
            }
        }
    }
}
