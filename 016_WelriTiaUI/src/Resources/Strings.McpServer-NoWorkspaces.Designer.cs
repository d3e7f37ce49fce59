namespace WelriTia.UI.Resources {
    internal partial class Strings {
        
        internal static string McpServerCopied {
            get {
                return ResourceManager.GetString("McpServerCopied", resourceCulture);
            }
        }
        
        internal static string McpServerCopy {
            get {
                return ResourceManager.GetString("McpServerCopy", resourceCulture);
            }
        }
        
        internal static string McpServerCopyConfigButton {
            get {
                return ResourceManager.GetString("McpServerCopyConfigButton", resourceCulture);
            }
        }
        
        internal static string McpServerDialogTitle {
            get {
                return ResourceManager.GetString("McpServerDialogTitle", resourceCulture);
            }
        }
        
        internal static string McpServerPage {
            get {
                return ResourceManager.GetString("McpServerPage", resourceCulture);
            }
        }
        
        internal static string McpServerPortInUseError {
            get {
                return ResourceManager.GetString("McpServerPortInUseError", resourceCulture);
            }
        }
        
        internal static string McpServerPortInUsePrompt {
            get {
                return ResourceManager.GetString("McpServerPortInUsePrompt", resourceCulture);
            }
        }
        
        internal static string McpServerPortLockedInUseError {
            get {
                return ResourceManager.GetString("McpServerPortLockedInUseError", resourceCulture);
            }
        }
        
        internal static string McpServerRegenerateToken {
            get {
                return ResourceManager.GetString("McpServerRegenerateToken", resourceCulture);
            }
        }
        
        internal static string McpServerRegenerateTokenConfirm {
            get {
                return ResourceManager.GetString("McpServerRegenerateTokenConfirm", resourceCulture);
            }
        }
        
        internal static string McpServerStart {
            get {
                return ResourceManager.GetString("McpServerStart", resourceCulture);
            }
        }
        
        internal static string McpServerStop {
            get {
                return ResourceManager.GetString("McpServerStop", resourceCulture);
            }
        }
        
        internal static string McpServerTokenLabel {
            get {
                return ResourceManager.GetString("McpServerTokenLabel", resourceCulture);
            }
        }
        
        internal static string McpServerTokenRegenerated {
            get {
                return ResourceManager.GetString("McpServerTokenRegenerated", resourceCulture);
            }
        }
        
        internal static string McpServerUrlLabel {
            get {
                return ResourceManager.GetString("McpServerUrlLabel", resourceCulture);
            }
        }
        
        internal static string McpStatusStarted {
            get {
                return ResourceManager.GetString("McpStatusStarted", resourceCulture);
            }
        }
        
        internal static string McpStatusStopped {
            get {
                return ResourceManager.GetString("McpStatusStopped", resourceCulture);
            }
        }
        
        internal static string McpStatusTooltipRunning {
            get {
                return ResourceManager.GetString("McpStatusTooltipRunning", resourceCulture);
            }
        }
        
        internal static string McpStatusTooltipStopped {
            get {
                return ResourceManager.GetString("McpStatusTooltipStopped", resourceCulture);
            }
        }
        
        internal static string MDXQueryCopied {
            get {
                return ResourceManager.GetString("MDXQueryCopied", resourceCulture);
            }
        }
        
        internal static string Measure {
            get {
                return ResourceManager.GetString("Measure", resourceCulture);
            }
        }
        
        internal static string MeasureAggShortcut {
            get {
                return ResourceManager.GetString("MeasureAggShortcut", resourceCulture);
            }
        }
        
        internal static string MeasureAggShortcutTooltip {
            get {
                return ResourceManager.GetString("MeasureAggShortcutTooltip", resourceCulture);
            }
        }
        
        internal static string MeasureCaption {
            get {
                return ResourceManager.GetString("MeasureCaption", resourceCulture);
            }
        }
        
        internal static string MeasureDescription {
            get {
                return ResourceManager.GetString("MeasureDescription", resourceCulture);
            }
        }
        
        internal static string MeasureNotFound {
            get {
                return ResourceManager.GetString("MeasureNotFound", resourceCulture);
            }
        }
        
        internal static string MeasureNotFoundDetails {
            get {
                return ResourceManager.GetString("MeasureNotFoundDetails", resourceCulture);
            }
        }
        
        internal static string MeasuresNotAdded {
            get {
                return ResourceManager.GetString("MeasuresNotAdded", resourceCulture);
            }
        }
        
        internal static string MeasuresNotAddedMessage {
            get {
                return ResourceManager.GetString("MeasuresNotAddedMessage", resourceCulture);
            }
        }
        
        internal static string MEditor {
            get {
                return ResourceManager.GetString("MEditor", resourceCulture);
            }
        }
        
        internal static string MenuContextCaption {
            get {
                return ResourceManager.GetString("MenuContextCaption", resourceCulture);
            }
        }
        
        internal static string MenuContextCreateCaption {
            get {
                return ResourceManager.GetString("MenuContextCreateCaption", resourceCulture);
            }
        }
        
        internal static string MenuDaxScriptCaption {
            get {
                return ResourceManager.GetString("MenuDaxScriptCaption", resourceCulture);
            }
        }
        
        internal static string MenuDebugCaption {
            get {
                return ResourceManager.GetString("MenuDebugCaption", resourceCulture);
            }
        }
        
        internal static string MenuDebugViewCaption {
            get {
                return ResourceManager.GetString("MenuDebugViewCaption", resourceCulture);
            }
        }
        
        internal static string MenuDocumentsCaption {
            get {
                return ResourceManager.GetString("MenuDocumentsCaption", resourceCulture);
            }
        }
        
        internal static string MenuEditCaption {
            get {
                return ResourceManager.GetString("MenuEditCaption", resourceCulture);
            }
        }
        
        internal static string MenuEditCodeAssistCaption {
            get {
                return ResourceManager.GetString("MenuEditCodeAssistCaption", resourceCulture);
            }
        }
        
        internal static string MenuExpressionEditorCaption {
            get {
                return ResourceManager.GetString("MenuExpressionEditorCaption", resourceCulture);
            }
        }
        
        internal static string MenuFileCaption {
            get {
                return ResourceManager.GetString("MenuFileCaption", resourceCulture);
            }
        }
        
        internal static string MenuFileRecentCaption {
            get {
                return ResourceManager.GetString("MenuFileRecentCaption", resourceCulture);
            }
        }
        
        internal static string MenuFileRecentModelsCaption {
            get {
                return ResourceManager.GetString("MenuFileRecentModelsCaption", resourceCulture);
            }
        }
        
        internal static string MenuHelpCaption {
            get {
                return ResourceManager.GetString("MenuHelpCaption", resourceCulture);
            }
        }
        
        internal static string MenuLayoutsCaption {
            get {
                return ResourceManager.GetString("MenuLayoutsCaption", resourceCulture);
            }
        }
        
        internal static string menuModelCaption {
            get {
                return ResourceManager.GetString("menuModelCaption", resourceCulture);
            }
        }
        
        internal static string MenuNewCaption {
            get {
                return ResourceManager.GetString("MenuNewCaption", resourceCulture);
            }
        }
        
        internal static string MenuQueryCaption {
            get {
                return ResourceManager.GetString("MenuQueryCaption", resourceCulture);
            }
        }
        
        internal static string MenusAndToolbarsCategoryName {
            get {
                return ResourceManager.GetString("MenusAndToolbarsCategoryName", resourceCulture);
            }
        }
        
        internal static string MenuToolbarsCaption {
            get {
                return ResourceManager.GetString("MenuToolbarsCaption", resourceCulture);
            }
        }
        
        internal static string MenuToolsCaption {
            get {
                return ResourceManager.GetString("MenuToolsCaption", resourceCulture);
            }
        }
        
        internal static string MenuViewCaption {
            get {
                return ResourceManager.GetString("MenuViewCaption", resourceCulture);
            }
        }
        
        internal static string MenuWindowCaption {
            get {
                return ResourceManager.GetString("MenuWindowCaption", resourceCulture);
            }
        }
        
        internal static string MergeTmsl {
            get {
                return ResourceManager.GetString("MergeTmsl", resourceCulture);
            }
        }
        
        internal static string MessageType_Error {
            get {
                return ResourceManager.GetString("MessageType_Error", resourceCulture);
            }
        }
        
        internal static string MessageType_Information {
            get {
                return ResourceManager.GetString("MessageType_Information", resourceCulture);
            }
        }
        
        internal static string MessageType_Warning {
            get {
                return ResourceManager.GetString("MessageType_Warning", resourceCulture);
            }
        }
        
        internal static string MetadataSavedNotSyncedMessage {
            get {
                return ResourceManager.GetString("MetadataSavedNotSyncedMessage", resourceCulture);
            }
        }
        
        internal static string MetadataSavedNotSyncedTitle {
            get {
                return ResourceManager.GetString("MetadataSavedNotSyncedTitle", resourceCulture);
            }
        }
        
        internal static string MetadataSynchronizationSection {
            get {
                return ResourceManager.GetString("MetadataSynchronizationSection", resourceCulture);
            }
        }
        
        internal static string MetadataTranslationEditorCaption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorCaption", resourceCulture);
            }
        }
        
        internal static string MetadataTranslationEditorCategoryName {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorCategoryName", resourceCulture);
            }
        }
        
        internal static string MetadataTranslationEditorDescriptionsCaption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorDescriptionsCaption", resourceCulture);
            }
        }
        
        internal static string MetadataTranslationEditorNamesCaption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorNamesCaption", resourceCulture);
            }
        }
        
        internal static string MetadataTranslationEditorNewCaption {
            get {
                return ResourceManager.GetString("MetadataTranslationEditorNewCaption", resourceCulture);
            }
        }
        
        internal static string MetricViewImportDialog_SelectYamlFileCaption_Select_MetricView_YAML_File {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_SelectYamlFileCaption_Select_MetricView_YAML_File", resourceCulture);
            }
        }
        
        internal static string MetricViewImportDialog_YamlFileFilter_YAML_Files {
            get {
                return ResourceManager.GetString("MetricViewImportDialog_YamlFileFilter_YAML_Files", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_DetermineMenuState_TooltipDisabled_Open_or_create_model {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_DetermineMenuState_TooltipDisabled_Open_or_create_model", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_FormatImportResult_Unexpected_import_result_state_contact_support {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_FormatImportResult_Unexpected_import_result_state_contact_suppo" +
                        "rt", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultMessageFailureNoDiagnostics_Import_failed_with_no_diagnostic_messages_contact_support {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultMessageFailureNoDiagnostics_Import_failed_with_no_di" +
                        "agnostic_messages_contact_support", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultMessageFailureWithDiagnostics_Import_failed_with_issues {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultMessageFailureWithDiagnostics_Import_failed_with_issu" +
                        "es", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultMessageSuccessNoDiagnostics_Import_completed_successfully {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultMessageSuccessNoDiagnostics_Import_completed_success" +
                        "fully", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultMessageSuccessWithDiagnostics_Import_completed_successfully_with_issues {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultMessageSuccessWithDiagnostics_Import_completed_succe" +
                        "ssfully_with_issues", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultTitleFailed_Failed_to_import_Metric_View", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ImportResultTitleSucceeded_Successfully_imported_Metric_View {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ImportResultTitleSucceeded_Successfully_imported_Metric_View", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_TooltipEnabled_Import_a_Databricks_Metric_View {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_TooltipEnabled_Import_a_Databricks_Metric_View", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ValidationErrorHostNameRequired_Databricks_host_name_is_required {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ValidationErrorHostNameRequired_Databricks_host_name_is_required", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ValidationErrorHttpPathRequired_Databricks_HTTP_path_is_required {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ValidationErrorHttpPathRequired_Databricks_HTTP_path_is_required", resourceCulture);
            }
        }
        
        internal static string MetricViewImportLogic_ValidationErrorYamlPathRequired_YAML_file_path_is_required {
            get {
                return ResourceManager.GetString("MetricViewImportLogic_ValidationErrorYamlPathRequired_YAML_file_path_is_required", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_DialogTitle_Import_from_Metric_View_YAML {
            get {
                return ResourceManager.GetString("MetricViewImportService_DialogTitle_Import_from_Metric_View_YAML", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_ExecuteImport_Import_Metric_View {
            get {
                return ResourceManager.GetString("MetricViewImportService_ExecuteImport_Import_Metric_View", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_ExecuteImport_No_Model_Loaded {
            get {
                return ResourceManager.GetString("MetricViewImportService_ExecuteImport_No_Model_Loaded", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_ExecuteImport_Please_open_or_create_a_model_before_importing_ {
            get {
                return ResourceManager.GetString("MetricViewImportService_ExecuteImport_Please_open_or_create_a_model_before_importing_", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_ExecuteImport_Semantic_Bridge_Not_Available {
            get {
                return ResourceManager.GetString("MetricViewImportService_ExecuteImport_Semantic_Bridge_Not_Available", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_OK_button {
            get {
                return ResourceManager.GetString("MetricViewImportService_OK_button", resourceCulture);
            }
        }
        
        internal static string MetricViewImportService_ViewDiagnosticsButtonText_View_Diagnostics {
            get {
                return ResourceManager.GetString("MetricViewImportService_ViewDiagnosticsButtonText_View_Diagnostics", resourceCulture);
            }
        }
        
        internal static string Min {
            get {
                return ResourceManager.GetString("Min", resourceCulture);
            }
        }
        
        internal static string MiscellaneousPage {
            get {
                return ResourceManager.GetString("MiscellaneousPage", resourceCulture);
            }
        }
        
        internal static string MissingKeysColumnTooltip {
            get {
                return ResourceManager.GetString("MissingKeysColumnTooltip", resourceCulture);
            }
        }
        
        internal static string MissingWeekBasedCalendarWarning {
            get {
                return ResourceManager.GetString("MissingWeekBasedCalendarWarning", resourceCulture);
            }
        }
        
        internal static string ModeDeployNewDatabase {
            get {
                return ResourceManager.GetString("ModeDeployNewDatabase", resourceCulture);
            }
        }
        
        internal static string ModelBimExample {
            get {
                return ResourceManager.GetString("ModelBimExample", resourceCulture);
            }
        }
        
        internal static string ModelCategoryName {
            get {
                return ResourceManager.GetString("ModelCategoryName", resourceCulture);
            }
        }
        
        internal static string ModelCurrentFormat {
            get {
                return ResourceManager.GetString("ModelCurrentFormat", resourceCulture);
            }
        }
        
        internal static string ModelDeployment {
            get {
                return ResourceManager.GetString("ModelDeployment", resourceCulture);
            }
        }
        
        internal static string ModelDiagramHeaderText {
            get {
                return ResourceManager.GetString("ModelDiagramHeaderText", resourceCulture);
            }
        }
        
        internal static string ModelDiagramHelpText {
            get {
                return ResourceManager.GetString("ModelDiagramHelpText", resourceCulture);
            }
        }
        
        internal static string ModelingOperationsPage {
            get {
                return ResourceManager.GetString("ModelingOperationsPage", resourceCulture);
            }
        }
        
        internal static string ModelLoadCancelled {
            get {
                return ResourceManager.GetString("ModelLoadCancelled", resourceCulture);
            }
        }
        
        internal static string ModelLoaded {
            get {
                return ResourceManager.GetString("ModelLoaded", resourceCulture);
            }
        }
        
        internal static string ModelLoadFailed {
            get {
                return ResourceManager.GetString("ModelLoadFailed", resourceCulture);
            }
        }
        
        internal static string ModelName {
            get {
                return ResourceManager.GetString("ModelName", resourceCulture);
            }
        }
        
        internal static string ModelNotSavedToDisk {
            get {
                return ResourceManager.GetString("ModelNotSavedToDisk", resourceCulture);
            }
        }
        
        internal static string ModelNotValidated {
            get {
                return ResourceManager.GetString("ModelNotValidated", resourceCulture);
            }
        }
        
        internal static string ModelNotValidatedDetails {
            get {
                return ResourceManager.GetString("ModelNotValidatedDetails", resourceCulture);
            }
        }
        
        internal static string ModelReloaded {
            get {
                return ResourceManager.GetString("ModelReloaded", resourceCulture);
            }
        }
        
        internal static string ModelReloadFailed {
            get {
                return ResourceManager.GetString("ModelReloadFailed", resourceCulture);
            }
        }
        
        internal static string ModelReloading {
            get {
                return ResourceManager.GetString("ModelReloading", resourceCulture);
            }
        }
        
        internal static string ModelSaveCancelled {
            get {
                return ResourceManager.GetString("ModelSaveCancelled", resourceCulture);
            }
        }
        
        internal static string ModelSaved {
            get {
                return ResourceManager.GetString("ModelSaved", resourceCulture);
            }
        }
        
        internal static string ModelSaveFailed {
            get {
                return ResourceManager.GetString("ModelSaveFailed", resourceCulture);
            }
        }
        
        internal static string ModelSaving {
            get {
                return ResourceManager.GetString("ModelSaving", resourceCulture);
            }
        }
        
        internal static string ModelSavingOptions {
            get {
                return ResourceManager.GetString("ModelSavingOptions", resourceCulture);
            }
        }
        
        internal static string ModelSerializeOptionsCaption {
            get {
                return ResourceManager.GetString("ModelSerializeOptionsCaption", resourceCulture);
            }
        }
        
        internal static string ModelSerializeOptionsHint {
            get {
                return ResourceManager.GetString("ModelSerializeOptionsHint", resourceCulture);
            }
        }
        
        internal static string ModelSerializeOptionsMenuPath {
            get {
                return ResourceManager.GetString("ModelSerializeOptionsMenuPath", resourceCulture);
            }
        }
        
        internal static string ModelSourceDetailFullPath {
            get {
                return ResourceManager.GetString("ModelSourceDetailFullPath", resourceCulture);
            }
        }
        
        internal static string ModelSourceDetailHidden {
            get {
                return ResourceManager.GetString("ModelSourceDetailHidden", resourceCulture);
            }
        }
        
        internal static string ModelSourceDetailNameOnly {
            get {
                return ResourceManager.GetString("ModelSourceDetailNameOnly", resourceCulture);
            }
        }
        
        internal static string ModeOverwriteExistingDatabase {
            get {
                return ResourceManager.GetString("ModeOverwriteExistingDatabase", resourceCulture);
            }
        }
        
        internal static string MoveSelectedRuleToCollection {
            get {
                return ResourceManager.GetString("MoveSelectedRuleToCollection", resourceCulture);
            }
        }
        
        internal static string MoveToGroup {
            get {
                return ResourceManager.GetString("MoveToGroup", resourceCulture);
            }
        }
        
        internal static string MoveToNewTableGroup {
            get {
                return ResourceManager.GetString("MoveToNewTableGroup", resourceCulture);
            }
        }
        
        internal static string MoveToPivotColumns {
            get {
                return ResourceManager.GetString("MoveToPivotColumns", resourceCulture);
            }
        }
        
        internal static string MoveToPivotFilters {
            get {
                return ResourceManager.GetString("MoveToPivotFilters", resourceCulture);
            }
        }
        
        internal static string MoveToPivotRows {
            get {
                return ResourceManager.GetString("MoveToPivotRows", resourceCulture);
            }
        }
        
        internal static string MParameterDescription {
            get {
                return ResourceManager.GetString("MParameterDescription", resourceCulture);
            }
        }
        
        internal static string MPartition {
            get {
                return ResourceManager.GetString("MPartition", resourceCulture);
            }
        }
        
        internal static string MultiplePartitionsNotAllowed {
            get {
                return ResourceManager.GetString("MultiplePartitionsNotAllowed", resourceCulture);
            }
        }
        
        internal static string MultiplePartitionsNotSupportedMessage {
            get {
                return ResourceManager.GetString("MultiplePartitionsNotSupportedMessage", resourceCulture);
            }
        }
        
        internal static string MultiplePartitionsNotSupportedTitle {
            get {
                return ResourceManager.GetString("MultiplePartitionsNotSupportedTitle", resourceCulture);
            }
        }
        
        internal static string MyWorkspace {
            get {
                return ResourceManager.GetString("MyWorkspace", resourceCulture);
            }
        }
        
        internal static string Name {
            get {
                return ResourceManager.GetString("Name", resourceCulture);
            }
        }
        
        internal static string NameAlreadyInUseByOtherProfile {
            get {
                return ResourceManager.GetString("NameAlreadyInUseByOtherProfile", resourceCulture);
            }
        }
        
        internal static string NameCannotBeBlankMessage {
            get {
                return ResourceManager.GetString("NameCannotBeBlankMessage", resourceCulture);
            }
        }
        
        internal static string NamedExpressionDescription {
            get {
                return ResourceManager.GetString("NamedExpressionDescription", resourceCulture);
            }
        }
        
        internal static string Names {
            get {
                return ResourceManager.GetString("Names", resourceCulture);
            }
        }
        
        internal static string NamesOfFirst10RemovedTablesInDiagram {
            get {
                return ResourceManager.GetString("NamesOfFirst10RemovedTablesInDiagram", resourceCulture);
            }
        }
        
        internal static string NamesOfMultipleTablesRemovedFromDiagram {
            get {
                return ResourceManager.GetString("NamesOfMultipleTablesRemovedFromDiagram", resourceCulture);
            }
        }
        
        internal static string NavigateCallTreeThrough {
            get {
                return ResourceManager.GetString("NavigateCallTreeThrough", resourceCulture);
            }
        }
        
        internal static string NeverAllowDateLiterals {
            get {
                return ResourceManager.GetString("NeverAllowDateLiterals", resourceCulture);
            }
        }
        
        internal static string NeverAllowDirectionalCrossfilter {
            get {
                return ResourceManager.GetString("NeverAllowDirectionalCrossfilter", resourceCulture);
            }
        }
        
        internal static string NeverAllowMeasureAggShortcut {
            get {
                return ResourceManager.GetString("NeverAllowMeasureAggShortcut", resourceCulture);
            }
        }
        
        internal static string NeverAllowMultipleColumns {
            get {
                return ResourceManager.GetString("NeverAllowMultipleColumns", resourceCulture);
            }
        }
        
        internal static string NeverAllowTableNamedVariables {
            get {
                return ResourceManager.GetString("NeverAllowTableNamedVariables", resourceCulture);
            }
        }
        
        internal static string NeverSuggestKpiExpressions {
            get {
                return ResourceManager.GetString("NeverSuggestKpiExpressions", resourceCulture);
            }
        }
        
        internal static string NewAnnotation {
            get {
                return ResourceManager.GetString("NewAnnotation", resourceCulture);
            }
        }
        
        internal static string NewCaption {
            get {
                return ResourceManager.GetString("NewCaption", resourceCulture);
            }
        }
        
        internal static string NewCompatibilityLevelWithPlaceholder {
            get {
                return ResourceManager.GetString("NewCompatibilityLevelWithPlaceholder", resourceCulture);
            }
        }
        
        internal static string NewExtendedProperty {
            get {
                return ResourceManager.GetString("NewExtendedProperty", resourceCulture);
            }
        }
        
        internal static string NewFolder {
            get {
                return ResourceManager.GetString("NewFolder", resourceCulture);
            }
        }
        
        internal static string NewFolderName {
            get {
                return ResourceManager.GetString("NewFolderName", resourceCulture);
            }
        }
        
        internal static string NewlineAfterFunctions {
            get {
                return ResourceManager.GetString("NewlineAfterFunctions", resourceCulture);
            }
        }
        
        internal static string NewlineAfterFunctionsTooltip {
            get {
                return ResourceManager.GetString("NewlineAfterFunctionsTooltip", resourceCulture);
            }
        }
        
        internal static string NewlineBeforeOperator {
            get {
                return ResourceManager.GetString("NewlineBeforeOperator", resourceCulture);
            }
        }
        
        internal static string NewlineBeforeOperatorTooltip {
            get {
                return ResourceManager.GetString("NewlineBeforeOperatorTooltip", resourceCulture);
            }
        }
        
        internal static string NewlineStyle {
            get {
                return ResourceManager.GetString("NewlineStyle", resourceCulture);
            }
        }
        
        internal static string NewlineStyleTooltip {
            get {
                return ResourceManager.GetString("NewlineStyleTooltip", resourceCulture);
            }
        }
        
        internal static string NewMacroName {
            get {
                return ResourceManager.GetString("NewMacroName", resourceCulture);
            }
        }
        
        internal static string NewMember {
            get {
                return ResourceManager.GetString("NewMember", resourceCulture);
            }
        }
        
        internal static string NewModelDialogTitle {
            get {
                return ResourceManager.GetString("NewModelDialogTitle", resourceCulture);
            }
        }
        
        internal static string NewModelsSection {
            get {
                return ResourceManager.GetString("NewModelsSection", resourceCulture);
            }
        }
        
        internal static string NewRefreshOverrideProfile {
            get {
                return ResourceManager.GetString("NewRefreshOverrideProfile", resourceCulture);
            }
        }
        
        internal static string NewRuleFileDialogTitle {
            get {
                return ResourceManager.GetString("NewRuleFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string NewTableName {
            get {
                return ResourceManager.GetString("NewTableName", resourceCulture);
            }
        }
        
        internal static string NewWelriTiaVersionNeededForDiagramFileException {
            get {
                return ResourceManager.GetString("NewWelriTiaVersionNeededForDiagramFileException", resourceCulture);
            }
        }
        
        internal static string NoChangesDetected {
            get {
                return ResourceManager.GetString("NoChangesDetected", resourceCulture);
            }
        }
        
        internal static string NoConnectionCaption {
            get {
                return ResourceManager.GetString("NoConnectionCaption", resourceCulture);
            }
        }
        
        internal static string NoDaxOptimizerRedemptionCodeAvailable {
            get {
                return ResourceManager.GetString("NoDaxOptimizerRedemptionCodeAvailable", resourceCulture);
            }
        }
        
        internal static string NoDaxOptimizerRedemptionCodeAvailableDetails {
            get {
                return ResourceManager.GetString("NoDaxOptimizerRedemptionCodeAvailableDetails", resourceCulture);
            }
        }
        
        internal static string NoDaxPropertiesAvailable {
            get {
                return ResourceManager.GetString("NoDaxPropertiesAvailable", resourceCulture);
            }
        }
        
        internal static string NoImpersonation {
            get {
                return ResourceManager.GetString("NoImpersonation", resourceCulture);
            }
        }
        
        internal static string NoIssuesFoundUnverified {
            get {
                return ResourceManager.GetString("NoIssuesFoundUnverified", resourceCulture);
            }
        }
        
        internal static string NoIssuesFoundVerified {
            get {
                return ResourceManager.GetString("NoIssuesFoundVerified", resourceCulture);
            }
        }
        
        internal static string NoLocalInstancesFound {
            get {
                return ResourceManager.GetString("NoLocalInstancesFound", resourceCulture);
            }
        }
        
        internal static string NoModelLoadedWarning {
            get {
                return ResourceManager.GetString("NoModelLoadedWarning", resourceCulture);
            }
        }
        
        internal static string NoModelMetadataLoadedTitle {
            get {
                return ResourceManager.GetString("NoModelMetadataLoadedTitle", resourceCulture);
            }
        }
        
        internal static string NoModelsAvailable {
            get {
                return ResourceManager.GetString("NoModelsAvailable", resourceCulture);
            }
        }
        
        internal static string NoModelsInPbipFolder {
            get {
                return ResourceManager.GetString("NoModelsInPbipFolder", resourceCulture);
            }
        }
        
        internal static string NoModelsInPbipFolderText {
            get {
                return ResourceManager.GetString("NoModelsInPbipFolderText", resourceCulture);
            }
        }
        
        internal static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        internal static string NoneValueParentheses {
            get {
                return ResourceManager.GetString("NoneValueParentheses", resourceCulture);
            }
        }
        
        internal static string NonResidentColumnsInDirectLakeModel {
            get {
                return ResourceManager.GetString("NonResidentColumnsInDirectLakeModel", resourceCulture);
            }
        }
        
        internal static string NonResidentColumnsInDirectLakeModelDetails {
            get {
                return ResourceManager.GetString("NonResidentColumnsInDirectLakeModelDetails", resourceCulture);
            }
        }
        
        internal static string NoRowsInCalculatedTableExceptionMessage {
            get {
                return ResourceManager.GetString("NoRowsInCalculatedTableExceptionMessage", resourceCulture);
            }
        }
        
        internal static string NoSchemaChangesDetectedAllTables {
            get {
                return ResourceManager.GetString("NoSchemaChangesDetectedAllTables", resourceCulture);
            }
        }
        
        internal static string NoSchemaChangesDetectedSelectedTables {
            get {
                return ResourceManager.GetString("NoSchemaChangesDetectedSelectedTables", resourceCulture);
            }
        }
        
        internal static string NoSchemaChangesDetectedSingleSelectedTable {
            get {
                return ResourceManager.GetString("NoSchemaChangesDetectedSingleSelectedTable", resourceCulture);
            }
        }
        
        internal static string NoSchemaChangesDetectedSingleTable {
            get {
                return ResourceManager.GetString("NoSchemaChangesDetectedSingleTable", resourceCulture);
            }
        }
        
        internal static string NoSchemaChangesDetectedTitle {
            get {
                return ResourceManager.GetString("NoSchemaChangesDetectedTitle", resourceCulture);
            }
        }
        
        internal static string NotActivated {
            get {
                return ResourceManager.GetString("NotActivated", resourceCulture);
            }
        }
        
        internal static string NotConnectedToAnalysisServicesTitle {
            get {
                return ResourceManager.GetString("NotConnectedToAnalysisServicesTitle", resourceCulture);
            }
        }
        
        internal static string NotConnectedToDAXOptimizer {
            get {
                return ResourceManager.GetString("NotConnectedToDAXOptimizer", resourceCulture);
            }
        }
        
        internal static string NotificationsSection {
            get {
                return ResourceManager.GetString("NotificationsSection", resourceCulture);
            }
        }
        
        internal static string NoTranslationDisplayText {
            get {
                return ResourceManager.GetString("NoTranslationDisplayText", resourceCulture);
            }
        }
        
        internal static string NoTrim {
            get {
                return ResourceManager.GetString("NoTrim", resourceCulture);
            }
        }
        
        internal static string NotTabularModeError {
            get {
                return ResourceManager.GetString("NotTabularModeError", resourceCulture);
            }
        }
        
        internal static string NoVersionsAvailable {
            get {
                return ResourceManager.GetString("NoVersionsAvailable", resourceCulture);
            }
        }
        
        internal static string NoWorkspacesAvailable {
            get {
                return ResourceManager.GetString("NoWorkspacesAvailable", resourceCulture);
            }
        }
    }
}
