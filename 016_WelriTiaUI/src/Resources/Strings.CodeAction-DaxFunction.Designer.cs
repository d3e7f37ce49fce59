namespace WelriTia.UI.Resources {
    internal partial class Strings {
        
        internal static string CodeActionSimplifyOneVariableBlock {
            get {
                return ResourceManager.GetString("CodeActionSimplifyOneVariableBlock", resourceCulture);
            }
        }
        
        internal static string CodeActionSimplifyOneVariableBlockDescription {
            get {
                return ResourceManager.GetString("CodeActionSimplifyOneVariableBlockDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionSimplifySwitch {
            get {
                return ResourceManager.GetString("CodeActionSimplifySwitch", resourceCulture);
            }
        }
        
        internal static string CodeActionSimplifyUsingIn {
            get {
                return ResourceManager.GetString("CodeActionSimplifyUsingIn", resourceCulture);
            }
        }
        
        internal static string CodeActionSplitMultiColumnPredicate {
            get {
                return ResourceManager.GetString("CodeActionSplitMultiColumnPredicate", resourceCulture);
            }
        }
        
        internal static string CodeActionSplitMultiColumnPredicateDescription {
            get {
                return ResourceManager.GetString("CodeActionSplitMultiColumnPredicateDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionsSimplifyUsingInDescription {
            get {
                return ResourceManager.GetString("CodeActionsSimplifyUsingInDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseAggregatorInsteadOfIterator {
            get {
                return ResourceManager.GetString("CodeActionUseAggregatorInsteadOfIterator", resourceCulture);
            }
        }
        
        internal static string CodeActionUseAggregatorInsteadOfIteratorDescription {
            get {
                return ResourceManager.GetString("CodeActionUseAggregatorInsteadOfIteratorDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseCorrectUdfSyntax {
            get {
                return ResourceManager.GetString("CodeActionUseCorrectUdfSyntax", resourceCulture);
            }
        }
        
        internal static string CodeActionUseCorrectUdfSyntaxDescription {
            get {
                return ResourceManager.GetString("CodeActionUseCorrectUdfSyntaxDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseDivideInsteadOfDivision {
            get {
                return ResourceManager.GetString("CodeActionUseDivideInsteadOfDivision", resourceCulture);
            }
        }
        
        internal static string CodeActionUseDivideInsteadOfDivisionDescription {
            get {
                return ResourceManager.GetString("CodeActionUseDivideInsteadOfDivisionDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseDivisionInsteadOfDivide {
            get {
                return ResourceManager.GetString("CodeActionUseDivisionInsteadOfDivide", resourceCulture);
            }
        }
        
        internal static string CodeActionUseDivisionInsteadOfDivideDescription {
            get {
                return ResourceManager.GetString("CodeActionUseDivisionInsteadOfDivideDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseIsEmpty {
            get {
                return ResourceManager.GetString("CodeActionUseIsEmpty", resourceCulture);
            }
        }
        
        internal static string CodeActionUseIsEmptyDescription {
            get {
                return ResourceManager.GetString("CodeActionUseIsEmptyDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseMINMAXInsteadOfIF {
            get {
                return ResourceManager.GetString("CodeActionUseMINMAXInsteadOfIF", resourceCulture);
            }
        }
        
        internal static string CodeActionUseMINMAXInsteadOfIFDescription {
            get {
                return ResourceManager.GetString("CodeActionUseMINMAXInsteadOfIFDescription", resourceCulture);
            }
        }
        
        internal static string CodeActionUseXInsteadOfY {
            get {
                return ResourceManager.GetString("CodeActionUseXInsteadOfY", resourceCulture);
            }
        }
        
        internal static string CodeAssist {
            get {
                return ResourceManager.GetString("CodeAssist", resourceCulture);
            }
        }
        
        internal static string CodeAutoComplete {
            get {
                return ResourceManager.GetString("CodeAutoComplete", resourceCulture);
            }
        }
        
        internal static string CodeEditorFontSizeLabel {
            get {
                return ResourceManager.GetString("CodeEditorFontSizeLabel", resourceCulture);
            }
        }
        
        internal static string CodeEditorFontSizeTooltip {
            get {
                return ResourceManager.GetString("CodeEditorFontSizeTooltip", resourceCulture);
            }
        }
        
        internal static string CodeFolding {
            get {
                return ResourceManager.GetString("CodeFolding", resourceCulture);
            }
        }
        
        internal static string CodeGenerationSection {
            get {
                return ResourceManager.GetString("CodeGenerationSection", resourceCulture);
            }
        }
        
        internal static string CodehintSimplifySwitchDescription {
            get {
                return ResourceManager.GetString("CodehintSimplifySwitchDescription", resourceCulture);
            }
        }
        
        internal static string ColorBlindMode {
            get {
                return ResourceManager.GetString("ColorBlindMode", resourceCulture);
            }
        }
        
        internal static string ColorBlindModeTooltip {
            get {
                return ResourceManager.GetString("ColorBlindModeTooltip", resourceCulture);
            }
        }
        
        internal static string ColumnAssignedToDifferentTimeUnitValidationMessage {
            get {
                return ResourceManager.GetString("ColumnAssignedToDifferentTimeUnitValidationMessage", resourceCulture);
            }
        }
        
        internal static string ColumnAssociation {
            get {
                return ResourceManager.GetString("ColumnAssociation", resourceCulture);
            }
        }
        
        internal static string ColumnAssociationDescription {
            get {
                return ResourceManager.GetString("ColumnAssociationDescription", resourceCulture);
            }
        }
        
        internal static string ColumnBatchSize {
            get {
                return ResourceManager.GetString("ColumnBatchSize", resourceCulture);
            }
        }
        
        internal static string ColumnBatchSizeTooltip {
            get {
                return ResourceManager.GetString("ColumnBatchSizeTooltip", resourceCulture);
            }
        }
        
        internal static string ColumnColumnTooltip {
            get {
                return ResourceManager.GetString("ColumnColumnTooltip", resourceCulture);
            }
        }
        
        internal static string ColumnCountLabelPluralized {
            get {
                return ResourceManager.GetString("ColumnCountLabelPluralized", resourceCulture);
            }
        }
        
        internal static string ColumnDescription {
            get {
                return ResourceManager.GetString("ColumnDescription", resourceCulture);
            }
        }
        
        internal static string ColumnGroup {
            get {
                return ResourceManager.GetString("ColumnGroup", resourceCulture);
            }
        }
        
        internal static string ColumnGroupDescription {
            get {
                return ResourceManager.GetString("ColumnGroupDescription", resourceCulture);
            }
        }
        
        internal static string ColumnsColumnTooltip {
            get {
                return ResourceManager.GetString("ColumnsColumnTooltip", resourceCulture);
            }
        }
        
        internal static string ColumnSizeColumnTooltip {
            get {
                return ResourceManager.GetString("ColumnSizeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string CombineAsSourceColumnUpdate {
            get {
                return ResourceManager.GetString("CombineAsSourceColumnUpdate", resourceCulture);
            }
        }
        
        internal static string CommandActivate {
            get {
                return ResourceManager.GetString("CommandActivate", resourceCulture);
            }
        }
        
        internal static string CommandArrangeIcons {
            get {
                return ResourceManager.GetString("CommandArrangeIcons", resourceCulture);
            }
        }
        
        internal static string CommandCascade {
            get {
                return ResourceManager.GetString("CommandCascade", resourceCulture);
            }
        }
        
        internal static string CommandCloseAll {
            get {
                return ResourceManager.GetString("CommandCloseAll", resourceCulture);
            }
        }
        
        internal static string CommandCloseAllButPinned {
            get {
                return ResourceManager.GetString("CommandCloseAllButPinned", resourceCulture);
            }
        }
        
        internal static string CommandCloseAllButThis {
            get {
                return ResourceManager.GetString("CommandCloseAllButThis", resourceCulture);
            }
        }
        
        internal static string CommandDuplicateDocument {
            get {
                return ResourceManager.GetString("CommandDuplicateDocument", resourceCulture);
            }
        }
        
        internal static string CommandDock {
            get {
                return ResourceManager.GetString("CommandDock", resourceCulture);
            }
        }
        
        internal static string CommandDockAll {
            get {
                return ResourceManager.GetString("CommandDockAll", resourceCulture);
            }
        }
        
        internal static string CommandDockWidget {
            get {
                return ResourceManager.GetString("CommandDockWidget", resourceCulture);
            }
        }
        
        internal static string CommandFloat {
            get {
                return ResourceManager.GetString("CommandFloat", resourceCulture);
            }
        }
        
        internal static string CommandFloatAll {
            get {
                return ResourceManager.GetString("CommandFloatAll", resourceCulture);
            }
        }
        
        internal static string CommandHorizontalOrientation {
            get {
                return ResourceManager.GetString("CommandHorizontalOrientation", resourceCulture);
            }
        }
        
        internal static string CommandMaximize {
            get {
                return ResourceManager.GetString("CommandMaximize", resourceCulture);
            }
        }
        
        internal static string CommandMinimizeAll {
            get {
                return ResourceManager.GetString("CommandMinimizeAll", resourceCulture);
            }
        }
        
        internal static string CommandMoveToMainDocumentGroup {
            get {
                return ResourceManager.GetString("CommandMoveToMainDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandMoveToNextDocumentGroup {
            get {
                return ResourceManager.GetString("CommandMoveToNextDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandMoveToPrevDocumentGroup {
            get {
                return ResourceManager.GetString("CommandMoveToPrevDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandNewDocumentGroup {
            get {
                return ResourceManager.GetString("CommandNewDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandNewHorizontalDocumentGroup {
            get {
                return ResourceManager.GetString("CommandNewHorizontalDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandNewVerticalDocumentGroup {
            get {
                return ResourceManager.GetString("CommandNewVerticalDocumentGroup", resourceCulture);
            }
        }
        
        internal static string CommandOpenedWindowsDialog {
            get {
                return ResourceManager.GetString("CommandOpenedWindowsDialog", resourceCulture);
            }
        }
        
        internal static string CommandPinTab {
            get {
                return ResourceManager.GetString("CommandPinTab", resourceCulture);
            }
        }
        
        internal static string CommandResetLayout {
            get {
                return ResourceManager.GetString("CommandResetLayout", resourceCulture);
            }
        }
        
        internal static string CommandRestore {
            get {
                return ResourceManager.GetString("CommandRestore", resourceCulture);
            }
        }
        
        internal static string CommandRestoreAll {
            get {
                return ResourceManager.GetString("CommandRestoreAll", resourceCulture);
            }
        }
        
        internal static string CommandTileHorizontal {
            get {
                return ResourceManager.GetString("CommandTileHorizontal", resourceCulture);
            }
        }
        
        internal static string CommandTileVertical {
            get {
                return ResourceManager.GetString("CommandTileVertical", resourceCulture);
            }
        }
        
        internal static string CommandUnpinTab {
            get {
                return ResourceManager.GetString("CommandUnpinTab", resourceCulture);
            }
        }
        
        internal static string CommandVerticalOrientation {
            get {
                return ResourceManager.GetString("CommandVerticalOrientation", resourceCulture);
            }
        }
        
        internal static string CommentStyle {
            get {
                return ResourceManager.GetString("CommentStyle", resourceCulture);
            }
        }
        
        internal static string CommentStyleTooltip {
            get {
                return ResourceManager.GetString("CommentStyleTooltip", resourceCulture);
            }
        }
        
        internal static string CompatibilityLevel {
            get {
                return ResourceManager.GetString("CompatibilityLevel", resourceCulture);
            }
        }
        
        internal static string CompatibilityLevelDowngradeWarning {
            get {
                return ResourceManager.GetString("CompatibilityLevelDowngradeWarning", resourceCulture);
            }
        }
        
        internal static string CompatibilityLevelErrorText {
            get {
                return ResourceManager.GetString("CompatibilityLevelErrorText", resourceCulture);
            }
        }
        
        internal static string CompatibilityLevelWithPlaceholder {
            get {
                return ResourceManager.GetString("CompatibilityLevelWithPlaceholder", resourceCulture);
            }
        }
        
        internal static string CompilingMacroMessage {
            get {
                return ResourceManager.GetString("CompilingMacroMessage", resourceCulture);
            }
        }
        
        internal static string CompositeWithParentheses {
            get {
                return ResourceManager.GetString("CompositeWithParentheses", resourceCulture);
            }
        }
        
        internal static string Connect {
            get {
                return ResourceManager.GetString("Connect", resourceCulture);
            }
        }
        
        internal static string ConnectAutomaticallyOnStartup {
            get {
                return ResourceManager.GetString("ConnectAutomaticallyOnStartup", resourceCulture);
            }
        }
        
        internal static string ConnectAutomaticallyOnStartupTooltip {
            get {
                return ResourceManager.GetString("ConnectAutomaticallyOnStartupTooltip", resourceCulture);
            }
        }
        
        internal static string ConnectedCaption {
            get {
                return ResourceManager.GetString("ConnectedCaption", resourceCulture);
            }
        }
        
        internal static string ConnectEmbeddedModel {
            get {
                return ResourceManager.GetString("ConnectEmbeddedModel", resourceCulture);
            }
        }
        
        internal static string Connecting {
            get {
                return ResourceManager.GetString("Connecting", resourceCulture);
            }
        }
        
        internal static string ConnectingPivotGrid {
            get {
                return ResourceManager.GetString("ConnectingPivotGrid", resourceCulture);
            }
        }
        
        internal static string ConnectingToDAXOptimizerService {
            get {
                return ResourceManager.GetString("ConnectingToDAXOptimizerService", resourceCulture);
            }
        }
        
        internal static string ConnectionFailedX0 {
            get {
                return ResourceManager.GetString("ConnectionFailedX0", resourceCulture);
            }
        }
        
        internal static string ConnectToDatabricks {
            get {
                return ResourceManager.GetString("ConnectToDatabricks", resourceCulture);
            }
        }
        
        internal static string ConnectToFabricItem {
            get {
                return ResourceManager.GetString("ConnectToFabricItem", resourceCulture);
            }
        }
        
        internal static string ConnectToLakehouse {
            get {
                return ResourceManager.GetString("ConnectToLakehouse", resourceCulture);
            }
        }
        
        internal static string ConnectToMirroredDatabase {
            get {
                return ResourceManager.GetString("ConnectToMirroredDatabase", resourceCulture);
            }
        }
        
        internal static string ConnectToPowerBIWorkspace {
            get {
                return ResourceManager.GetString("ConnectToPowerBIWorkspace", resourceCulture);
            }
        }
        
        internal static string ConnectToSqlDatabase {
            get {
                return ResourceManager.GetString("ConnectToSqlDatabase", resourceCulture);
            }
        }
        
        internal static string ConnectToSqlServer {
            get {
                return ResourceManager.GetString("ConnectToSqlServer", resourceCulture);
            }
        }
        
        internal static string ConnectToWarehouse {
            get {
                return ResourceManager.GetString("ConnectToWarehouse", resourceCulture);
            }
        }
        
        internal static string ConnectWSDB {
            get {
                return ResourceManager.GetString("ConnectWSDB", resourceCulture);
            }
        }
        
        internal static string ContextCategoryName {
            get {
                return ResourceManager.GetString("ContextCategoryName", resourceCulture);
            }
        }
        
        internal static string ContextCompaction {
            get {
                return ResourceManager.GetString("ContextCompaction", resourceCulture);
            }
        }
        
        internal static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        internal static string CopyAsJsonMenuCaption {
            get {
                return ResourceManager.GetString("CopyAsJsonMenuCaption", resourceCulture);
            }
        }
        
        internal static string CopyAsTextMenuCaption {
            get {
                return ResourceManager.GetString("CopyAsTextMenuCaption", resourceCulture);
            }
        }
        
        internal static string CopyMDXQuery {
            get {
                return ResourceManager.GetString("CopyMDXQuery", resourceCulture);
            }
        }
        
        internal static string CopyValue {
            get {
                return ResourceManager.GetString("CopyValue", resourceCulture);
            }
        }
        
        internal static string CouldNotConnect {
            get {
                return ResourceManager.GetString("CouldNotConnect", resourceCulture);
            }
        }
        
        internal static string Count {
            get {
                return ResourceManager.GetString("Count", resourceCulture);
            }
        }
        
        internal static string CpuCost {
            get {
                return ResourceManager.GetString("CpuCost", resourceCulture);
            }
        }
        
        internal static string CpuCostTooltip {
            get {
                return ResourceManager.GetString("CpuCostTooltip", resourceCulture);
            }
        }
        
        internal static string CpuImpact {
            get {
                return ResourceManager.GetString("CpuImpact", resourceCulture);
            }
        }
        
        internal static string CpuImpactTooltip {
            get {
                return ResourceManager.GetString("CpuImpactTooltip", resourceCulture);
            }
        }
        
        internal static string CreateNewRelationshipDialogTitle {
            get {
                return ResourceManager.GetString("CreateNewRelationshipDialogTitle", resourceCulture);
            }
        }
        
        internal static string CreateOrReplaceTmsl {
            get {
                return ResourceManager.GetString("CreateOrReplaceTmsl", resourceCulture);
            }
        }
        
        internal static string CreateTmsl {
            get {
                return ResourceManager.GetString("CreateTmsl", resourceCulture);
            }
        }
        
        internal static string CreateUpdateMeasuresFromQuery {
            get {
                return ResourceManager.GetString("CreateUpdateMeasuresFromQuery", resourceCulture);
            }
        }
        
        internal static string CreateUserOptionsFile {
            get {
                return ResourceManager.GetString("CreateUserOptionsFile", resourceCulture);
            }
        }
        
        internal static string CreateUserOptionsFileTooltip {
            get {
                return ResourceManager.GetString("CreateUserOptionsFileTooltip", resourceCulture);
            }
        }
        
        internal static string CsharpAutoRollbackCaption {
            get {
                return ResourceManager.GetString("CsharpAutoRollbackCaption", resourceCulture);
            }
        }
        
        internal static string CSharpAutoRollbackTipText {
            get {
                return ResourceManager.GetString("CSharpAutoRollbackTipText", resourceCulture);
            }
        }
        
        internal static string CSharpEditMacroCaption {
            get {
                return ResourceManager.GetString("CSharpEditMacroCaption", resourceCulture);
            }
        }
        
        internal static string CSharpEditMacroTipText {
            get {
                return ResourceManager.GetString("CSharpEditMacroTipText", resourceCulture);
            }
        }
        
        internal static string CSharpEditor {
            get {
                return ResourceManager.GetString("CSharpEditor", resourceCulture);
            }
        }
        
        internal static string CSharpRecordScriptCaption {
            get {
                return ResourceManager.GetString("CSharpRecordScriptCaption", resourceCulture);
            }
        }
        
        internal static string CSharpRecordScriptTipText {
            get {
                return ResourceManager.GetString("CSharpRecordScriptTipText", resourceCulture);
            }
        }
        
        internal static string CSharpRunScriptCaption {
            get {
                return ResourceManager.GetString("CSharpRunScriptCaption", resourceCulture);
            }
        }
        
        internal static string CSharpRunScriptTipText {
            get {
                return ResourceManager.GetString("CSharpRunScriptTipText", resourceCulture);
            }
        }
        
        internal static string CSharpRunScriptWithPreviewCaption {
            get {
                return ResourceManager.GetString("CSharpRunScriptWithPreviewCaption", resourceCulture);
            }
        }
        
        internal static string CSharpRunScriptWithPreviewTipText {
            get {
                return ResourceManager.GetString("CSharpRunScriptWithPreviewTipText", resourceCulture);
            }
        }
        
        internal static string CSharpSaveAsMacroCaption {
            get {
                return ResourceManager.GetString("CSharpSaveAsMacroCaption", resourceCulture);
            }
        }
        
        internal static string CSharpSaveAsMacroTipText {
            get {
                return ResourceManager.GetString("CSharpSaveAsMacroTipText", resourceCulture);
            }
        }
        
        internal static string CsharpScriptCaption {
            get {
                return ResourceManager.GetString("CsharpScriptCaption", resourceCulture);
            }
        }
        
        internal static string CSharpScriptCategoryName {
            get {
                return ResourceManager.GetString("CSharpScriptCategoryName", resourceCulture);
            }
        }
        
        internal static string CSharpScriptCompilationFailedMessage {
            get {
                return ResourceManager.GetString("CSharpScriptCompilationFailedMessage", resourceCulture);
            }
        }
        
        internal static string CSharpScriptCompilationFailedTitle {
            get {
                return ResourceManager.GetString("CSharpScriptCompilationFailedTitle", resourceCulture);
            }
        }
        
        internal static string CSharpScriptExecutionFailedTitle {
            get {
                return ResourceManager.GetString("CSharpScriptExecutionFailedTitle", resourceCulture);
            }
        }
        
        internal static string CSharpScriptRecordingSuffix {
            get {
                return ResourceManager.GetString("CSharpScriptRecordingSuffix", resourceCulture);
            }
        }
        
        internal static string CSharpScriptRuntimeError {
            get {
                return ResourceManager.GetString("CSharpScriptRuntimeError", resourceCulture);
            }
        }
        
        internal static string CustomBarNameFormat {
            get {
                return ResourceManager.GetString("CustomBarNameFormat", resourceCulture);
            }
        }
        
        internal static string CustomCurrencySymbol {
            get {
                return ResourceManager.GetString("CustomCurrencySymbol", resourceCulture);
            }
        }
        
        internal static string CustomCurrencySymbolPosition {
            get {
                return ResourceManager.GetString("CustomCurrencySymbolPosition", resourceCulture);
            }
        }
        
        internal static string CustomCurrencySymbolPositionTooltip {
            get {
                return ResourceManager.GetString("CustomCurrencySymbolPositionTooltip", resourceCulture);
            }
        }
        
        internal static string CustomCurrencySymbolTooltip {
            get {
                return ResourceManager.GetString("CustomCurrencySymbolTooltip", resourceCulture);
            }
        }
        
        internal static string CustomizationButtonClose {
            get {
                return ResourceManager.GetString("CustomizationButtonClose", resourceCulture);
            }
        }
        
        internal static string CustomizationButtonDelete {
            get {
                return ResourceManager.GetString("CustomizationButtonDelete", resourceCulture);
            }
        }
        
        internal static string CustomizationButtonNew {
            get {
                return ResourceManager.GetString("CustomizationButtonNew", resourceCulture);
            }
        }
        
        internal static string CustomizationButtonRename {
            get {
                return ResourceManager.GetString("CustomizationButtonRename", resourceCulture);
            }
        }
        
        internal static string CustomizationButtonReset {
            get {
                return ResourceManager.GetString("CustomizationButtonReset", resourceCulture);
            }
        }
        
        internal static string CustomizationTabCommands {
            get {
                return ResourceManager.GetString("CustomizationTabCommands", resourceCulture);
            }
        }
        
        internal static string CustomizationTabOptions {
            get {
                return ResourceManager.GetString("CustomizationTabOptions", resourceCulture);
            }
        }
        
        internal static string CustomizationTabToolbars {
            get {
                return ResourceManager.GetString("CustomizationTabToolbars", resourceCulture);
            }
        }
        
        internal static string CustomProviderUrlTooltip {
            get {
                return ResourceManager.GetString("CustomProviderUrlTooltip", resourceCulture);
            }
        }
        
        internal static string CustomProxySection {
            get {
                return ResourceManager.GetString("CustomProxySection", resourceCulture);
            }
        }
        
        internal static string CustomToolbarName {
            get {
                return ResourceManager.GetString("CustomToolbarName", resourceCulture);
            }
        }
        
        internal static string DatabaseJsonExample {
            get {
                return ResourceManager.GetString("DatabaseJsonExample", resourceCulture);
            }
        }
        
        internal static string DatabaseJsonSettings {
            get {
                return ResourceManager.GetString("DatabaseJsonSettings", resourceCulture);
            }
        }
        
        internal static string DatabaseNameCannotBeBlank {
            get {
                return ResourceManager.GetString("DatabaseNameCannotBeBlank", resourceCulture);
            }
        }
        
        internal static string DatabaseNameInvalidCharacters {
            get {
                return ResourceManager.GetString("DatabaseNameInvalidCharacters", resourceCulture);
            }
        }
        
        internal static string DatabaseNameMaybeValid {
            get {
                return ResourceManager.GetString("DatabaseNameMaybeValid", resourceCulture);
            }
        }
        
        internal static string DatabaseUsernamePasswordTitle {
            get {
                return ResourceManager.GetString("DatabaseUsernamePasswordTitle", resourceCulture);
            }
        }
        
        internal static string DatabaseWithPlaceholder {
            get {
                return ResourceManager.GetString("DatabaseWithPlaceholder", resourceCulture);
            }
        }
        
        internal static string DatabricksODBCDriverNotInstalled {
            get {
                return ResourceManager.GetString("DatabricksODBCDriverNotInstalled", resourceCulture);
            }
        }
        
        internal static string DatabricksODBCDriverNotInstalledDetails {
            get {
                return ResourceManager.GetString("DatabricksODBCDriverNotInstalledDetails", resourceCulture);
            }
        }
        
        internal static string DataBrowsingPage {
            get {
                return ResourceManager.GetString("DataBrowsingPage", resourceCulture);
            }
        }
        
        internal static string DataColumn {
            get {
                return ResourceManager.GetString("DataColumn", resourceCulture);
            }
        }
        
        internal static string DataLinksCOMTypeNotFound {
            get {
                return ResourceManager.GetString("DataLinksCOMTypeNotFound", resourceCulture);
            }
        }
        
        internal static string DataOnlyRefresh {
            get {
                return ResourceManager.GetString("DataOnlyRefresh", resourceCulture);
            }
        }
        
        internal static string DataOnlyRefreshPartition {
            get {
                return ResourceManager.GetString("DataOnlyRefreshPartition", resourceCulture);
            }
        }
        
        internal static string DataOnlyRefreshTable {
            get {
                return ResourceManager.GetString("DataOnlyRefreshTable", resourceCulture);
            }
        }
        
        internal static string DataPreviewFilterMaxValues {
            get {
                return ResourceManager.GetString("DataPreviewFilterMaxValues", resourceCulture);
            }
        }
        
        internal static string DataPreviewFilterMaxValuesTooltip {
            get {
                return ResourceManager.GetString("DataPreviewFilterMaxValuesTooltip", resourceCulture);
            }
        }
        
        internal static string DataPreviewScrollDisabledDirectQuery {
            get {
                return ResourceManager.GetString("DataPreviewScrollDisabledDirectQuery", resourceCulture);
            }
        }
        
        internal static string DataPreviewScrollDisabledNoPagination {
            get {
                return ResourceManager.GetString("DataPreviewScrollDisabledNoPagination", resourceCulture);
            }
        }
        
        internal static string DataPreviewSortTooManyRows {
            get {
                return ResourceManager.GetString("DataPreviewSortTooManyRows", resourceCulture);
            }
        }
        
        internal static string DataPreviewTrackColumnSelection {
            get {
                return ResourceManager.GetString("DataPreviewTrackColumnSelection", resourceCulture);
            }
        }
        
        internal static string DataPreviewTrackColumnSelectionTooltip {
            get {
                return ResourceManager.GetString("DataPreviewTrackColumnSelectionTooltip", resourceCulture);
            }
        }
        
        internal static string DataRefresh {
            get {
                return ResourceManager.GetString("DataRefresh", resourceCulture);
            }
        }
        
        internal static string DataRefreshNotification {
            get {
                return ResourceManager.GetString("DataRefreshNotification", resourceCulture);
            }
        }
        
        internal static string DatasetPreferencesSection {
            get {
                return ResourceManager.GetString("DatasetPreferencesSection", resourceCulture);
            }
        }
        
        internal static string DataSizeColumnTooltip {
            get {
                return ResourceManager.GetString("DataSizeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string DataSourceLegacy {
            get {
                return ResourceManager.GetString("DataSourceLegacy", resourceCulture);
            }
        }
        
        internal static string DataSourcePowerQuery {
            get {
                return ResourceManager.GetString("DataSourcePowerQuery", resourceCulture);
            }
        }
        
        internal static string DataTypeColumnTooltip {
            get {
                return ResourceManager.GetString("DataTypeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string DataViewCategoryName {
            get {
                return ResourceManager.GetString("DataViewCategoryName", resourceCulture);
            }
        }
        
        internal static string DataViewImpersonationCaption {
            get {
                return ResourceManager.GetString("DataViewImpersonationCaption", resourceCulture);
            }
        }
        
        internal static string DataViewMruImpersonationCaption {
            get {
                return ResourceManager.GetString("DataViewMruImpersonationCaption", resourceCulture);
            }
        }
        
        internal static string DateLiterals {
            get {
                return ResourceManager.GetString("DateLiterals", resourceCulture);
            }
        }
        
        internal static string DateLiteralsTooltip {
            get {
                return ResourceManager.GetString("DateLiteralsTooltip", resourceCulture);
            }
        }
        
        internal static string DaxCategoryName {
            get {
                return ResourceManager.GetString("DaxCategoryName", resourceCulture);
            }
        }
        
        internal static string DAXDebugger {
            get {
                return ResourceManager.GetString("DAXDebugger", resourceCulture);
            }
        }
        
        internal static string DaxDebuggerPage {
            get {
                return ResourceManager.GetString("DaxDebuggerPage", resourceCulture);
            }
        }
        
        internal static string DaxDefineMeasureCaption {
            get {
                return ResourceManager.GetString("DaxDefineMeasureCaption", resourceCulture);
            }
        }
        
        internal static string DaxEditorPage {
            get {
                return ResourceManager.GetString("DaxEditorPage", resourceCulture);
            }
        }
        
        internal static string DaxEditorViewStatusDAXFormatted {
            get {
                return ResourceManager.GetString("DaxEditorViewStatusDAXFormatted", resourceCulture);
            }
        }
        
        internal static string DaxEditorViewStatusFormattingDAX {
            get {
                return ResourceManager.GetString("DaxEditorViewStatusFormattingDAX", resourceCulture);
            }
        }
        
        internal static string DaxEditorViewStatusUnableToFormatDAX {
            get {
                return ResourceManager.GetString("DaxEditorViewStatusUnableToFormatDAX", resourceCulture);
            }
        }
        
        internal static string DaxExpandSelection {
            get {
                return ResourceManager.GetString("DaxExpandSelection", resourceCulture);
            }
        }
        
        internal static string DAXExpressionCaption {
            get {
                return ResourceManager.GetString("DAXExpressionCaption", resourceCulture);
            }
        }
        
        internal static string DaxFormatCaption {
            get {
                return ResourceManager.GetString("DaxFormatCaption", resourceCulture);
            }
        }
        
        internal static string DaxFormatDebugCaption {
            get {
                return ResourceManager.GetString("DaxFormatDebugCaption", resourceCulture);
            }
        }
        
        internal static string daxFormatLongCaption {
            get {
                return ResourceManager.GetString("daxFormatLongCaption", resourceCulture);
            }
        }
        
        internal static string daxFormatLongDefaultCaption {
            get {
                return ResourceManager.GetString("daxFormatLongDefaultCaption", resourceCulture);
            }
        }
        
        internal static string daxFormatShortCaption {
            get {
                return ResourceManager.GetString("daxFormatShortCaption", resourceCulture);
            }
        }
        
        internal static string daxFormatShortDefaultCaption {
            get {
                return ResourceManager.GetString("daxFormatShortDefaultCaption", resourceCulture);
            }
        }
        
        internal static string DaxFormatterConsentMessage {
            get {
                return ResourceManager.GetString("DaxFormatterConsentMessage", resourceCulture);
            }
        }
        
        internal static string DaxFormatterConsentTitle {
            get {
                return ResourceManager.GetString("DaxFormatterConsentTitle", resourceCulture);
            }
        }
        
        internal static string DaxFormatterSection {
            get {
                return ResourceManager.GetString("DaxFormatterSection", resourceCulture);
            }
        }
        
        internal static string DaxFunctionDocumentationSection {
            get {
                return ResourceManager.GetString("DaxFunctionDocumentationSection", resourceCulture);
            }
        }
    }
}
