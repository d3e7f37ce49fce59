namespace WelriTia.UI.Resources {
    internal partial class Strings {
        
        internal static string DiagramAddTablesTipText {
            get {
                return ResourceManager.GetString("DiagramAddTablesTipText", resourceCulture);
            }
        }
        
        internal static string DiagramAnnotationText {
            get {
                return ResourceManager.GetString("DiagramAnnotationText", resourceCulture);
            }
        }
        
        internal static string DiagramAutoArrangeCaption {
            get {
                return ResourceManager.GetString("DiagramAutoArrangeCaption", resourceCulture);
            }
        }
        
        internal static string DiagramAutoArrangeTipText {
            get {
                return ResourceManager.GetString("DiagramAutoArrangeTipText", resourceCulture);
            }
        }
        
        internal static string DiagramCaption {
            get {
                return ResourceManager.GetString("DiagramCaption", resourceCulture);
            }
        }
        
        internal static string DiagramCategoryName {
            get {
                return ResourceManager.GetString("DiagramCategoryName", resourceCulture);
            }
        }
        
        internal static string DiagramEditRelationshipCaption {
            get {
                return ResourceManager.GetString("DiagramEditRelationshipCaption", resourceCulture);
            }
        }
        
        internal static string DiagramEditRelationshipTipText {
            get {
                return ResourceManager.GetString("DiagramEditRelationshipTipText", resourceCulture);
            }
        }
        
        internal static string DiagramFitToPageCaption {
            get {
                return ResourceManager.GetString("DiagramFitToPageCaption", resourceCulture);
            }
        }
        
        internal static string DiagramFitToPageTipText {
            get {
                return ResourceManager.GetString("DiagramFitToPageTipText", resourceCulture);
            }
        }
        
        internal static string DiagramPageName {
            get {
                return ResourceManager.GetString("DiagramPageName", resourceCulture);
            }
        }
        
        internal static string DiagramRemoveCaption {
            get {
                return ResourceManager.GetString("DiagramRemoveCaption", resourceCulture);
            }
        }
        
        internal static string DiagramRemoveTipText {
            get {
                return ResourceManager.GetString("DiagramRemoveTipText", resourceCulture);
            }
        }
        
        internal static string DialogOpacityWhenInactive {
            get {
                return ResourceManager.GetString("DialogOpacityWhenInactive", resourceCulture);
            }
        }
        
        internal static string DictionarySIzeColumnTooltip {
            get {
                return ResourceManager.GetString("DictionarySIzeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string DifferentDataTypeRelationshipWarning {
            get {
                return ResourceManager.GetString("DifferentDataTypeRelationshipWarning", resourceCulture);
            }
        }
        
        internal static string DirectionalCF {
            get {
                return ResourceManager.GetString("DirectionalCF", resourceCulture);
            }
        }
        
        internal static string DirectionalCFTooltip {
            get {
                return ResourceManager.GetString("DirectionalCFTooltip", resourceCulture);
            }
        }
        
        internal static string DirectLake {
            get {
                return ResourceManager.GetString("DirectLake", resourceCulture);
            }
        }
        
        internal static string DirectLakeGuidanceLink {
            get {
                return ResourceManager.GetString("DirectLakeGuidanceLink", resourceCulture);
            }
        }
        
        internal static string DirectLakeNotAllowed {
            get {
                return ResourceManager.GetString("DirectLakeNotAllowed", resourceCulture);
            }
        }
        
        internal static string DirectLakeStatsFull {
            get {
                return ResourceManager.GetString("DirectLakeStatsFull", resourceCulture);
            }
        }
        
        internal static string DirectLakeStatsReferencedOnly {
            get {
                return ResourceManager.GetString("DirectLakeStatsReferencedOnly", resourceCulture);
            }
        }
        
        internal static string DirectLakeStatsResidentOnly {
            get {
                return ResourceManager.GetString("DirectLakeStatsResidentOnly", resourceCulture);
            }
        }
        
        internal static string DirectLakeWithParentheses {
            get {
                return ResourceManager.GetString("DirectLakeWithParentheses", resourceCulture);
            }
        }
        
        internal static string DirectQueryMaxRows {
            get {
                return ResourceManager.GetString("DirectQueryMaxRows", resourceCulture);
            }
        }
        
        internal static string DirectQuerySection {
            get {
                return ResourceManager.GetString("DirectQuerySection", resourceCulture);
            }
        }
        
        internal static string DirectQueryWithParentheses {
            get {
                return ResourceManager.GetString("DirectQueryWithParentheses", resourceCulture);
            }
        }
        
        internal static string DirectReferences {
            get {
                return ResourceManager.GetString("DirectReferences", resourceCulture);
            }
        }
        
        internal static string DirectReferencesTooltip {
            get {
                return ResourceManager.GetString("DirectReferencesTooltip", resourceCulture);
            }
        }
        
        internal static string DisableAllMenu {
            get {
                return ResourceManager.GetString("DisableAllMenu", resourceCulture);
            }
        }
        
        internal static string Disabled {
            get {
                return ResourceManager.GetString("Disabled", resourceCulture);
            }
        }
        
        internal static string DisplayAndFilteringSection {
            get {
                return ResourceManager.GetString("DisplayAndFilteringSection", resourceCulture);
            }
        }
        
        internal static string DisplayFolder {
            get {
                return ResourceManager.GetString("DisplayFolder", resourceCulture);
            }
        }
        
        internal static string DisplayFolders {
            get {
                return ResourceManager.GetString("DisplayFolders", resourceCulture);
            }
        }
        
        internal static string DocumentationUrl {
            get {
                return ResourceManager.GetString("DocumentationUrl", resourceCulture);
            }
        }
        
        internal static string DocumentationUrlTooltip {
            get {
                return ResourceManager.GetString("DocumentationUrlTooltip", resourceCulture);
            }
        }
        
        internal static string DocumentCategoryName {
            get {
                return ResourceManager.GetString("DocumentCategoryName", resourceCulture);
            }
        }
        
        internal static string DocumentGoToDefinitionCaption {
            get {
                return ResourceManager.GetString("DocumentGoToDefinitionCaption", resourceCulture);
            }
        }
        
        internal static string DocumentPeekDefinitionCaption {
            get {
                return ResourceManager.GetString("DocumentPeekDefinitionCaption", resourceCulture);
            }
        }
        
        internal static string DontAskAgain {
            get {
                return ResourceManager.GetString("DontAskAgain", resourceCulture);
            }
        }
        
        internal static string DontAskAgainTooltip {
            get {
                return ResourceManager.GetString("DontAskAgainTooltip", resourceCulture);
            }
        }
        
        internal static string DontUseOverrideProfileText {
            get {
                return ResourceManager.GetString("DontUseOverrideProfileText", resourceCulture);
            }
        }
        
        internal static string DownloadingRules {
            get {
                return ResourceManager.GetString("DownloadingRules", resourceCulture);
            }
        }
        
        internal static string DownloadingVersionDetailsFromDAXOptimizer {
            get {
                return ResourceManager.GetString("DownloadingVersionDetailsFromDAXOptimizer", resourceCulture);
            }
        }
        
        internal static string DsiplayValueNullPivotFieldValue {
            get {
                return ResourceManager.GetString("DsiplayValueNullPivotFieldValue", resourceCulture);
            }
        }
        
        internal static string DuplicateCalendarNameValidationMessage {
            get {
                return ResourceManager.GetString("DuplicateCalendarNameValidationMessage", resourceCulture);
            }
        }
        
        internal static string DuplicateObject {
            get {
                return ResourceManager.GetString("DuplicateObject", resourceCulture);
            }
        }
        
        internal static string DuplicateObjectWithName {
            get {
                return ResourceManager.GetString("DuplicateObjectWithName", resourceCulture);
            }
        }
        
        internal static string DuplicateValuesInOneCardinalityWarning {
            get {
                return ResourceManager.GetString("DuplicateValuesInOneCardinalityWarning", resourceCulture);
            }
        }
        
        internal static string DuplicateWatch {
            get {
                return ResourceManager.GetString("DuplicateWatch", resourceCulture);
            }
        }
        
        internal static string EditCaption {
            get {
                return ResourceManager.GetString("EditCaption", resourceCulture);
            }
        }
        
        internal static string EditCategoryName {
            get {
                return ResourceManager.GetString("EditCategoryName", resourceCulture);
            }
        }
        
        internal static string EditColumnMappings {
            get {
                return ResourceManager.GetString("EditColumnMappings", resourceCulture);
            }
        }
        
        internal static string EditExpressionMenuCaption {
            get {
                return ResourceManager.GetString("EditExpressionMenuCaption", resourceCulture);
            }
        }
        
        internal static string EditFindCaption {
            get {
                return ResourceManager.GetString("EditFindCaption", resourceCulture);
            }
        }
        
        internal static string EditionErrorNoEnterprise {
            get {
                return ResourceManager.GetString("EditionErrorNoEnterprise", resourceCulture);
            }
        }
        
        internal static string EditionErrorNoEnterpriseDeploy {
            get {
                return ResourceManager.GetString("EditionErrorNoEnterpriseDeploy", resourceCulture);
            }
        }
        
        internal static string EditionErrorNoEnterpriseServer {
            get {
                return ResourceManager.GetString("EditionErrorNoEnterpriseServer", resourceCulture);
            }
        }
        
        internal static string EditionErrorNoFiles {
            get {
                return ResourceManager.GetString("EditionErrorNoFiles", resourceCulture);
            }
        }
        
        internal static string EditionErrorNoPbiDesktop {
            get {
                return ResourceManager.GetString("EditionErrorNoPbiDesktop", resourceCulture);
            }
        }
        
        internal static string EditionErrorOnlyPbiDesktop {
            get {
                return ResourceManager.GetString("EditionErrorOnlyPbiDesktop", resourceCulture);
            }
        }
        
        internal static string EditMenuAutocompleteCaption {
            get {
                return ResourceManager.GetString("EditMenuAutocompleteCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuCommentCodeCaption {
            get {
                return ResourceManager.GetString("EditMenuCommentCodeCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuCopyCaption {
            get {
                return ResourceManager.GetString("EditMenuCopyCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuCutCaption {
            get {
                return ResourceManager.GetString("EditMenuCutCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuDeleteCaption {
            get {
                return ResourceManager.GetString("EditMenuDeleteCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuPasteCaption {
            get {
                return ResourceManager.GetString("EditMenuPasteCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuRedoCaption {
            get {
                return ResourceManager.GetString("EditMenuRedoCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuRefactorCaption {
            get {
                return ResourceManager.GetString("EditMenuRefactorCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuSelectAllCaption {
            get {
                return ResourceManager.GetString("EditMenuSelectAllCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuShowCalltipCaption {
            get {
                return ResourceManager.GetString("EditMenuShowCalltipCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuUncommentCodeCaption {
            get {
                return ResourceManager.GetString("EditMenuUncommentCodeCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuUndoCaption {
            get {
                return ResourceManager.GetString("EditMenuUndoCaption", resourceCulture);
            }
        }
        
        internal static string EditMenuWordWrapCaption {
            get {
                return ResourceManager.GetString("EditMenuWordWrapCaption", resourceCulture);
            }
        }
        
        internal static string EditMoveLinesDownCaption {
            get {
                return ResourceManager.GetString("EditMoveLinesDownCaption", resourceCulture);
            }
        }
        
        internal static string EditMoveLinesUpCaption {
            get {
                return ResourceManager.GetString("EditMoveLinesUpCaption", resourceCulture);
            }
        }
        
        internal static string EditRelationship {
            get {
                return ResourceManager.GetString("EditRelationship", resourceCulture);
            }
        }
        
        internal static string EditRelationshipDialogTitle {
            get {
                return ResourceManager.GetString("EditRelationshipDialogTitle", resourceCulture);
            }
        }
        
        internal static string EditRelationshipUndoOperation {
            get {
                return ResourceManager.GetString("EditRelationshipUndoOperation", resourceCulture);
            }
        }
        
        internal static string EditReplaceCaption {
            get {
                return ResourceManager.GetString("EditReplaceCaption", resourceCulture);
            }
        }
        
        internal static string EditResetZoomCaption {
            get {
                return ResourceManager.GetString("EditResetZoomCaption", resourceCulture);
            }
        }
        
        internal static string EditResetZoomTipText {
            get {
                return ResourceManager.GetString("EditResetZoomTipText", resourceCulture);
            }
        }
        
        internal static string EditRoleMembers {
            get {
                return ResourceManager.GetString("EditRoleMembers", resourceCulture);
            }
        }
        
        internal static string EditToggleCommentCaption {
            get {
                return ResourceManager.GetString("EditToggleCommentCaption", resourceCulture);
            }
        }
        
        internal static string EffectiveDateCaption {
            get {
                return ResourceManager.GetString("EffectiveDateCaption", resourceCulture);
            }
        }
        
        internal static string EnableAllMenu {
            get {
                return ResourceManager.GetString("EnableAllMenu", resourceCulture);
            }
        }
        
        internal static string EnableBuiltInBpaRules {
            get {
                return ResourceManager.GetString("EnableBuiltInBpaRules", resourceCulture);
            }
        }
        
        internal static string EnableBuiltInBpaRulesTooltip {
            get {
                return ResourceManager.GetString("EnableBuiltInBpaRulesTooltip", resourceCulture);
            }
        }
        
        internal static string Enabled {
            get {
                return ResourceManager.GetString("Enabled", resourceCulture);
            }
        }
        
        internal static string EnableGitIntegration {
            get {
                return ResourceManager.GetString("EnableGitIntegration", resourceCulture);
            }
        }
        
        internal static string EnableGitIntegrationTooltip {
            get {
                return ResourceManager.GetString("EnableGitIntegrationTooltip", resourceCulture);
            }
        }
        
        internal static string Encoding {
            get {
                return ResourceManager.GetString("Encoding", resourceCulture);
            }
        }
        
        internal static string EncodingTooltip {
            get {
                return ResourceManager.GetString("EncodingTooltip", resourceCulture);
            }
        }
        
        internal static string EnterpriseEditionRequiredTitle {
            get {
                return ResourceManager.GetString("EnterpriseEditionRequiredTitle", resourceCulture);
            }
        }
        
        internal static string EntityPartition {
            get {
                return ResourceManager.GetString("EntityPartition", resourceCulture);
            }
        }
        
        internal static string EntraIdMember {
            get {
                return ResourceManager.GetString("EntraIdMember", resourceCulture);
            }
        }
        
        internal static string ErrorCantConnectDataSource {
            get {
                return ResourceManager.GetString("ErrorCantConnectDataSource", resourceCulture);
            }
        }
        
        internal static string ErrorDBNotFound {
            get {
                return ResourceManager.GetString("ErrorDBNotFound", resourceCulture);
            }
        }
        
        internal static string ErrorDBNotFoundTitle {
            get {
                return ResourceManager.GetString("ErrorDBNotFoundTitle", resourceCulture);
            }
        }
        
        internal static string ErrorExecutingQuerySeeResults {
            get {
                return ResourceManager.GetString("ErrorExecutingQuerySeeResults", resourceCulture);
            }
        }
        
        internal static string ErrorInRegularExpression {
            get {
                return ResourceManager.GetString("ErrorInRegularExpression", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingDB {
            get {
                return ResourceManager.GetString("ErrorLoadingDB", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingFile {
            get {
                return ResourceManager.GetString("ErrorLoadingFile", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingModelFromFile {
            get {
                return ResourceManager.GetString("ErrorLoadingModelFromFile", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingModelMetadata {
            get {
                return ResourceManager.GetString("ErrorLoadingModelMetadata", resourceCulture);
            }
        }
        
        internal static string ErrorLoadingRuleFileFromUrl {
            get {
                return ResourceManager.GetString("ErrorLoadingRuleFileFromUrl", resourceCulture);
            }
        }
        
        internal static string ErrorMessagePrefix {
            get {
                return ResourceManager.GetString("ErrorMessagePrefix", resourceCulture);
            }
        }
        
        internal static string ErrorProcessingMessage {
            get {
                return ResourceManager.GetString("ErrorProcessingMessage", resourceCulture);
            }
        }
        
        internal static string ErrorReport {
            get {
                return ResourceManager.GetString("ErrorReport", resourceCulture);
            }
        }
        
        internal static string ErrorsAndWarningsSection {
            get {
                return ResourceManager.GetString("ErrorsAndWarningsSection", resourceCulture);
            }
        }
        
        internal static string ErrorUnableToLoadColumnMetadata {
            get {
                return ResourceManager.GetString("ErrorUnableToLoadColumnMetadata", resourceCulture);
            }
        }
        
        internal static string ErrorUnableToLoadColumnMetadataWithSource {
            get {
                return ResourceManager.GetString("ErrorUnableToLoadColumnMetadataWithSource", resourceCulture);
            }
        }
        
        internal static string ErrorUnableToPreviewData {
            get {
                return ResourceManager.GetString("ErrorUnableToPreviewData", resourceCulture);
            }
        }
        
        internal static string ErrorUnableToPreviewDataWithSource {
            get {
                return ResourceManager.GetString("ErrorUnableToPreviewDataWithSource", resourceCulture);
            }
        }
        
        internal static string EstablishingConnection {
            get {
                return ResourceManager.GetString("EstablishingConnection", resourceCulture);
            }
        }
        
        internal static string ExecutingDebugQuery {
            get {
                return ResourceManager.GetString("ExecutingDebugQuery", resourceCulture);
            }
        }
        
        internal static string ExecutingMacro {
            get {
                return ResourceManager.GetString("ExecutingMacro", resourceCulture);
            }
        }
        
        internal static string ExecutingScriptMessage {
            get {
                return ResourceManager.GetString("ExecutingScriptMessage", resourceCulture);
            }
        }
        
        internal static string Executions {
            get {
                return ResourceManager.GetString("Executions", resourceCulture);
            }
        }
        
        internal static string ExecutionsTooltip {
            get {
                return ResourceManager.GetString("ExecutionsTooltip", resourceCulture);
            }
        }
        
        internal static string ExistingRelationshipWarning {
            get {
                return ResourceManager.GetString("ExistingRelationshipWarning", resourceCulture);
            }
        }
        
        internal static string ExpandAllChanges {
            get {
                return ResourceManager.GetString("ExpandAllChanges", resourceCulture);
            }
        }
        
        internal static string ExportBuildChooseFolderCaption {
            get {
                return ResourceManager.GetString("ExportBuildChooseFolderCaption", resourceCulture);
            }
        }
        
        internal static string ExportBuildConfirmOverwrite {
            get {
                return ResourceManager.GetString("ExportBuildConfirmOverwrite", resourceCulture);
            }
        }
        
        internal static string ExportBuildConfirmOverwriteCaption {
            get {
                return ResourceManager.GetString("ExportBuildConfirmOverwriteCaption", resourceCulture);
            }
        }
        
        internal static string ExportBuildSuccess {
            get {
                return ResourceManager.GetString("ExportBuildSuccess", resourceCulture);
            }
        }
        
        internal static string ExportBuildSuccessCaption {
            get {
                return ResourceManager.GetString("ExportBuildSuccessCaption", resourceCulture);
            }
        }
        
        internal static string ExportDataCompleteMessage {
            get {
                return ResourceManager.GetString("ExportDataCompleteMessage", resourceCulture);
            }
        }
        
        internal static string ExportDataCompleteTitle {
            get {
                return ResourceManager.GetString("ExportDataCompleteTitle", resourceCulture);
            }
        }
        
        internal static string ExportDataDialogTitle {
            get {
                return ResourceManager.GetString("ExportDataDialogTitle", resourceCulture);
            }
        }
        
        internal static string ExportDataErrorTitle {
            get {
                return ResourceManager.GetString("ExportDataErrorTitle", resourceCulture);
            }
        }
        
        internal static string ExportDataResultWorksheetName {
            get {
                return ResourceManager.GetString("ExportDataResultWorksheetName", resourceCulture);
            }
        }
        
        internal static string ExportDataWaitTitle {
            get {
                return ResourceManager.GetString("ExportDataWaitTitle", resourceCulture);
            }
        }
        
        internal static string ExportDataWorksheetName {
            get {
                return ResourceManager.GetString("ExportDataWorksheetName", resourceCulture);
            }
        }
        
        internal static string ExportScript {
            get {
                return ResourceManager.GetString("ExportScript", resourceCulture);
            }
        }
        
        internal static string ExportTMSLScript {
            get {
                return ResourceManager.GetString("ExportTMSLScript", resourceCulture);
            }
        }
        
        internal static string ExportTranslations {
            get {
                return ResourceManager.GetString("ExportTranslations", resourceCulture);
            }
        }
        
        internal static string ExportTranslationsDialogTitle {
            get {
                return ResourceManager.GetString("ExportTranslationsDialogTitle", resourceCulture);
            }
        }
        
        internal static string Expressions {
            get {
                return ResourceManager.GetString("Expressions", resourceCulture);
            }
        }
        
        internal static string ExpressionTrimStyle {
            get {
                return ResourceManager.GetString("ExpressionTrimStyle", resourceCulture);
            }
        }
        
        internal static string ExpressionTrimStyleTooltip {
            get {
                return ResourceManager.GetString("ExpressionTrimStyleTooltip", resourceCulture);
            }
        }
        
        internal static string ExtendedProperties {
            get {
                return ResourceManager.GetString("ExtendedProperties", resourceCulture);
            }
        }
        
        internal static string ExtendedPropertiesFolder {
            get {
                return ResourceManager.GetString("ExtendedPropertiesFolder", resourceCulture);
            }
        }
        
        internal static string ExtendedPropertyName {
            get {
                return ResourceManager.GetString("ExtendedPropertyName", resourceCulture);
            }
        }
        
        internal static string ExtendedPropertyValue {
            get {
                return ResourceManager.GetString("ExtendedPropertyValue", resourceCulture);
            }
        }
        
        internal static string ExtensionColumnDescription {
            get {
                return ResourceManager.GetString("ExtensionColumnDescription", resourceCulture);
            }
        }
        
        internal static string ExtensionColumnPrefix {
            get {
                return ResourceManager.GetString("ExtensionColumnPrefix", resourceCulture);
            }
        }
        
        internal static string ExtensionColumnPrefixTooltip {
            get {
                return ResourceManager.GetString("ExtensionColumnPrefixTooltip", resourceCulture);
            }
        }
        
        internal static string ExternalChangesDetectedMessage {
            get {
                return ResourceManager.GetString("ExternalChangesDetectedMessage", resourceCulture);
            }
        }
        
        internal static string ExternalChangesDetectedOnDiskMessage {
            get {
                return ResourceManager.GetString("ExternalChangesDetectedOnDiskMessage", resourceCulture);
            }
        }
        
        internal static string ExternalChangesDetectedTitle {
            get {
                return ResourceManager.GetString("ExternalChangesDetectedTitle", resourceCulture);
            }
        }
        
        internal static string ExternalChangesIgnoreButton {
            get {
                return ResourceManager.GetString("ExternalChangesIgnoreButton", resourceCulture);
            }
        }
        
        internal static string ExternalChangesReloadButton {
            get {
                return ResourceManager.GetString("ExternalChangesReloadButton", resourceCulture);
            }
        }
        
        internal static string FieldHeadersSection {
            get {
                return ResourceManager.GetString("FieldHeadersSection", resourceCulture);
            }
        }
        
        internal static string FieldListPanelTitle {
            get {
                return ResourceManager.GetString("FieldListPanelTitle", resourceCulture);
            }
        }
        
        internal static string FieldListSection {
            get {
                return ResourceManager.GetString("FieldListSection", resourceCulture);
            }
        }
        
        internal static string FileCategoryName {
            get {
                return ResourceManager.GetString("FileCategoryName", resourceCulture);
            }
        }
        
        internal static string FileCloseDocumentCaption {
            get {
                return ResourceManager.GetString("FileCloseDocumentCaption", resourceCulture);
            }
        }
        
        internal static string FileCloseModelCaption {
            get {
                return ResourceManager.GetString("FileCloseModelCaption", resourceCulture);
            }
        }
        
        internal static string FileExitCaption {
            get {
                return ResourceManager.GetString("FileExitCaption", resourceCulture);
            }
        }
        
        internal static string FileExitTipText {
            get {
                return ResourceManager.GetString("FileExitTipText", resourceCulture);
            }
        }
        
        internal static string FileFormats {
            get {
                return ResourceManager.GetString("FileFormats", resourceCulture);
            }
        }
        
        internal static string FileMenuNewCSharpScriptCaption {
            get {
                return ResourceManager.GetString("FileMenuNewCSharpScriptCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuNewCSharpScriptTipText {
            get {
                return ResourceManager.GetString("FileMenuNewCSharpScriptTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDAXQueryCaption {
            get {
                return ResourceManager.GetString("FileMenuNewDAXQueryCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDAXQueryTipText {
            get {
                return ResourceManager.GetString("FileMenuNewDAXQueryTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDAXScriptCaption {
            get {
                return ResourceManager.GetString("FileMenuNewDAXScriptCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDAXScriptTipText {
            get {
                return ResourceManager.GetString("FileMenuNewDAXScriptTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDiagramCaption {
            get {
                return ResourceManager.GetString("FileMenuNewDiagramCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuNewDiagramTipText {
            get {
                return ResourceManager.GetString("FileMenuNewDiagramTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuNewPivotGridCaption {
            get {
                return ResourceManager.GetString("FileMenuNewPivotGridCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuNewPivotGridTipText {
            get {
                return ResourceManager.GetString("FileMenuNewPivotGridTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuOpenCaption {
            get {
                return ResourceManager.GetString("FileMenuOpenCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveAsCaption {
            get {
                return ResourceManager.GetString("FileMenuSaveAsCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveAsTipText {
            get {
                return ResourceManager.GetString("FileMenuSaveAsTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveCaption {
            get {
                return ResourceManager.GetString("FileMenuSaveCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveModelCaption {
            get {
                return ResourceManager.GetString("FileMenuSaveModelCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveModelTipText {
            get {
                return ResourceManager.GetString("FileMenuSaveModelTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveTipText {
            get {
                return ResourceManager.GetString("FileMenuSaveTipText", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveToFolderCaption {
            get {
                return ResourceManager.GetString("FileMenuSaveToFolderCaption", resourceCulture);
            }
        }
        
        internal static string FileMenuSaveToFolderTipText {
            get {
                return ResourceManager.GetString("FileMenuSaveToFolderTipText", resourceCulture);
            }
        }
        
        internal static string FileModelBim {
            get {
                return ResourceManager.GetString("FileModelBim", resourceCulture);
            }
        }
        
        internal static string FileModelCaption {
            get {
                return ResourceManager.GetString("FileModelCaption", resourceCulture);
            }
        }
        
        internal static string FileModelTipText {
            get {
                return ResourceManager.GetString("FileModelTipText", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuImportFromMetricViewCaption {
            get {
                return ResourceManager.GetString("FileOpenMenuImportFromMetricViewCaption", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromDBCaption {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromDBCaption", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromDBCaptionTipText {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromDBCaptionTipText", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromFileCaption {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromFileCaption", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromFileTipText {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromFileTipText", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromFolderCaption {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromFolderCaption", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuModelFromFolderTipText {
            get {
                return ResourceManager.GetString("FileOpenMenuModelFromFolderTipText", resourceCulture);
            }
        }
        
        internal static string FileOpenMenuOtherFileCaption {
            get {
                return ResourceManager.GetString("FileOpenMenuOtherFileCaption", resourceCulture);
            }
        }
        
        internal static string FileOpenOtherFileCaption {
            get {
                return ResourceManager.GetString("FileOpenOtherFileCaption", resourceCulture);
            }
        }
        
        internal static string FileReloadCaption {
            get {
                return ResourceManager.GetString("FileReloadCaption", resourceCulture);
            }
        }
        
        internal static string FileReloadFromDiskCaption {
            get {
                return ResourceManager.GetString("FileReloadFromDiskCaption", resourceCulture);
            }
        }
        
        internal static string FileReloadFromServerCaption {
            get {
                return ResourceManager.GetString("FileReloadFromServerCaption", resourceCulture);
            }
        }
        
        internal static string FileReloadTipText {
            get {
                return ResourceManager.GetString("FileReloadTipText", resourceCulture);
            }
        }
        
        internal static string FileSaveAllCaption {
            get {
                return ResourceManager.GetString("FileSaveAllCaption", resourceCulture);
            }
        }
        
        internal static string FileTypeAllFiles {
            get {
                return ResourceManager.GetString("FileTypeAllFiles", resourceCulture);
            }
        }
        
        internal static string FileTypeAllSupported {
            get {
                return ResourceManager.GetString("FileTypeAllSupported", resourceCulture);
            }
        }
        
        internal static string FileTypeCSharp {
            get {
                return ResourceManager.GetString("FileTypeCSharp", resourceCulture);
            }
        }
        
        internal static string FileTypeCsv {
            get {
                return ResourceManager.GetString("FileTypeCsv", resourceCulture);
            }
        }
        
        internal static string FileTypeDaxQuery {
            get {
                return ResourceManager.GetString("FileTypeDaxQuery", resourceCulture);
            }
        }
        
        internal static string FileTypeDaxScript {
            get {
                return ResourceManager.GetString("FileTypeDaxScript", resourceCulture);
            }
        }
        
        internal static string FileTypeDiagram {
            get {
                return ResourceManager.GetString("FileTypeDiagram", resourceCulture);
            }
        }
        
        internal static string FileTypeDict {
            get {
                return ResourceManager.GetString("FileTypeDict", resourceCulture);
            }
        }
        
        internal static string FileTypeExcel {
            get {
                return ResourceManager.GetString("FileTypeExcel", resourceCulture);
            }
        }
        
        internal static string FileTypeModelFile {
            get {
                return ResourceManager.GetString("FileTypeModelFile", resourceCulture);
            }
        }
        
        internal static string FileTypeModelFolder {
            get {
                return ResourceManager.GetString("FileTypeModelFolder", resourceCulture);
            }
        }
        
        internal static string FileTypeOvpax {
            get {
                return ResourceManager.GetString("FileTypeOvpax", resourceCulture);
            }
        }
    }
}
