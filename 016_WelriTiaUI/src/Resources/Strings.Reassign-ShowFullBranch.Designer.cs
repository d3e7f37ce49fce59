namespace WelriTia.UI.Resources {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal partial class Strings {
        
        internal static string ReassignShortcutQuestion {
            get {
                return ResourceManager.GetString("ReassignShortcutQuestion", resourceCulture);
            }
        }
        
        internal static string RecalculateTableMenuCaption {
            get {
                return ResourceManager.GetString("RecalculateTableMenuCaption", resourceCulture);
            }
        }
        
        internal static string RecentFilesSpinEditText {
            get {
                return ResourceManager.GetString("RecentFilesSpinEditText", resourceCulture);
            }
        }
        
        internal static string RecentFilesSpinEditTooltip {
            get {
                return ResourceManager.GetString("RecentFilesSpinEditTooltip", resourceCulture);
            }
        }
        
        internal static string RecentItems {
            get {
                return ResourceManager.GetString("RecentItems", resourceCulture);
            }
        }
        
        internal static string RecentModelsSpinEditText {
            get {
                return ResourceManager.GetString("RecentModelsSpinEditText", resourceCulture);
            }
        }
        
        internal static string RecentModelsSpinEditTooltip {
            get {
                return ResourceManager.GetString("RecentModelsSpinEditTooltip", resourceCulture);
            }
        }
        
        internal static string RecentServersSpinEditText {
            get {
                return ResourceManager.GetString("RecentServersSpinEditText", resourceCulture);
            }
        }
        
        internal static string RecentServersTooltip {
            get {
                return ResourceManager.GetString("RecentServersTooltip", resourceCulture);
            }
        }
        
        internal static string Reconnect {
            get {
                return ResourceManager.GetString("Reconnect", resourceCulture);
            }
        }
        
        internal static string ReconnectingPivotGrid {
            get {
                return ResourceManager.GetString("ReconnectingPivotGrid", resourceCulture);
            }
        }
        
        internal static string RedoText {
            get {
                return ResourceManager.GetString("RedoText", resourceCulture);
            }
        }
        
        internal static string RedoTypingText {
            get {
                return ResourceManager.GetString("RedoTypingText", resourceCulture);
            }
        }
        
        internal static string RedoWithText {
            get {
                return ResourceManager.GetString("RedoWithText", resourceCulture);
            }
        }
        
        internal static string Refactor {
            get {
                return ResourceManager.GetString("Refactor", resourceCulture);
            }
        }
        
        internal static string Refresh {
            get {
                return ResourceManager.GetString("Refresh", resourceCulture);
            }
        }
        
        internal static string RefreshAdvanced {
            get {
                return ResourceManager.GetString("RefreshAdvanced", resourceCulture);
            }
        }
        
        internal static string RefreshFullIgnorePolicy {
            get {
                return ResourceManager.GetString("RefreshFullIgnorePolicy", resourceCulture);
            }
        }
        
        internal static string RefreshMetadataMessage {
            get {
                return ResourceManager.GetString("RefreshMetadataMessage", resourceCulture);
            }
        }
        
        internal static string RefreshMetadataTitle {
            get {
                return ResourceManager.GetString("RefreshMetadataTitle", resourceCulture);
            }
        }
        
        internal static string RefreshMode {
            get {
                return ResourceManager.GetString("RefreshMode", resourceCulture);
            }
        }
        
        internal static string RefreshModel {
            get {
                return ResourceManager.GetString("RefreshModel", resourceCulture);
            }
        }
        
        internal static string RefreshOverridesSettingsSectionTitle {
            get {
                return ResourceManager.GetString("RefreshOverridesSettingsSectionTitle", resourceCulture);
            }
        }
        
        internal static string RefreshOverrideTmslEmptyDescription {
            get {
                return ResourceManager.GetString("RefreshOverrideTmslEmptyDescription", resourceCulture);
            }
        }
        
        internal static string RefreshOverrideTmslEmptyTitle {
            get {
                return ResourceManager.GetString("RefreshOverrideTmslEmptyTitle", resourceCulture);
            }
        }
        
        internal static string RefreshOverrideTmslInvalidDescription {
            get {
                return ResourceManager.GetString("RefreshOverrideTmslInvalidDescription", resourceCulture);
            }
        }
        
        internal static string RefreshOverrideTmslInvalidTitle {
            get {
                return ResourceManager.GetString("RefreshOverrideTmslInvalidTitle", resourceCulture);
            }
        }
        
        internal static string RefreshPolicyChangedMessage {
            get {
                return ResourceManager.GetString("RefreshPolicyChangedMessage", resourceCulture);
            }
        }
        
        internal static string RefreshPolicyChangedTitle {
            get {
                return ResourceManager.GetString("RefreshPolicyChangedTitle", resourceCulture);
            }
        }
        
        internal static string RefreshTmsl {
            get {
                return ResourceManager.GetString("RefreshTmsl", resourceCulture);
            }
        }
        
        internal static string RefreshTypeAdd {
            get {
                return ResourceManager.GetString("RefreshTypeAdd", resourceCulture);
            }
        }
        
        internal static string RefreshTypeAutomatic {
            get {
                return ResourceManager.GetString("RefreshTypeAutomatic", resourceCulture);
            }
        }
        
        internal static string RefreshTypeCalculate {
            get {
                return ResourceManager.GetString("RefreshTypeCalculate", resourceCulture);
            }
        }
        
        internal static string RefreshTypeCaption {
            get {
                return ResourceManager.GetString("RefreshTypeCaption", resourceCulture);
            }
        }
        
        internal static string RefreshTypeClearValues {
            get {
                return ResourceManager.GetString("RefreshTypeClearValues", resourceCulture);
            }
        }
        
        internal static string RefreshTypeDataOnly {
            get {
                return ResourceManager.GetString("RefreshTypeDataOnly", resourceCulture);
            }
        }
        
        internal static string RefreshTypeDefragment {
            get {
                return ResourceManager.GetString("RefreshTypeDefragment", resourceCulture);
            }
        }
        
        internal static string RefreshTypeFull {
            get {
                return ResourceManager.GetString("RefreshTypeFull", resourceCulture);
            }
        }
        
        internal static string RegisterCalendarEditorViewFailedMessage {
            get {
                return ResourceManager.GetString("RegisterCalendarEditorViewFailedMessage", resourceCulture);
            }
        }
        
        internal static string Relationship {
            get {
                return ResourceManager.GetString("Relationship", resourceCulture);
            }
        }
        
        internal static string RelationshipFrom {
            get {
                return ResourceManager.GetString("RelationshipFrom", resourceCulture);
            }
        }
        
        internal static string RelationshipsFromColumnDescription {
            get {
                return ResourceManager.GetString("RelationshipsFromColumnDescription", resourceCulture);
            }
        }
        
        internal static string RelationshipsFromTableDescription {
            get {
                return ResourceManager.GetString("RelationshipsFromTableDescription", resourceCulture);
            }
        }
        
        internal static string RelationshipTo {
            get {
                return ResourceManager.GetString("RelationshipTo", resourceCulture);
            }
        }
        
        internal static string RelationshipValidationTooltip {
            get {
                return ResourceManager.GetString("RelationshipValidationTooltip", resourceCulture);
            }
        }
        
        internal static string Relevance {
            get {
                return ResourceManager.GetString("Relevance", resourceCulture);
            }
        }
        
        internal static string RelevanceTooltip {
            get {
                return ResourceManager.GetString("RelevanceTooltip", resourceCulture);
            }
        }
        
        internal static string ReloadPromptMessage {
            get {
                return ResourceManager.GetString("ReloadPromptMessage", resourceCulture);
            }
        }
        
        internal static string ReloadPromptTitle {
            get {
                return ResourceManager.GetString("ReloadPromptTitle", resourceCulture);
            }
        }
        
        internal static string RelSizeColumnTooltip {
            get {
                return ResourceManager.GetString("RelSizeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string RememberWindowBounds {
            get {
                return ResourceManager.GetString("RememberWindowBounds", resourceCulture);
            }
        }
        
        internal static string RememberWindowState {
            get {
                return ResourceManager.GetString("RememberWindowState", resourceCulture);
            }
        }
        
        internal static string RemoveAllChildObjectsFromPerspectiveWhenTableRemoved {
            get {
                return ResourceManager.GetString("RemoveAllChildObjectsFromPerspectiveWhenTableRemoved", resourceCulture);
            }
        }
        
        internal static string RemoveAllChildObjectsFromPerspectiveWhenTableRemovedTooltip {
            get {
                return ResourceManager.GetString("RemoveAllChildObjectsFromPerspectiveWhenTableRemovedTooltip", resourceCulture);
            }
        }
        
        internal static string RemovedTablesFromDiagramMessage {
            get {
                return ResourceManager.GetString("RemovedTablesFromDiagramMessage", resourceCulture);
            }
        }
        
        internal static string RemoveFromDiagram {
            get {
                return ResourceManager.GetString("RemoveFromDiagram", resourceCulture);
            }
        }
        
        internal static string RemoveFromPivotGrid {
            get {
                return ResourceManager.GetString("RemoveFromPivotGrid", resourceCulture);
            }
        }
        
        internal static string RemoveLicenseKeyPromptMessage {
            get {
                return ResourceManager.GetString("RemoveLicenseKeyPromptMessage", resourceCulture);
            }
        }
        
        internal static string RemoveLicenseKeyPromptTitle {
            get {
                return ResourceManager.GetString("RemoveLicenseKeyPromptTitle", resourceCulture);
            }
        }
        
        internal static string RemoveShortcut {
            get {
                return ResourceManager.GetString("RemoveShortcut", resourceCulture);
            }
        }
        
        internal static string RemoveTableGroup {
            get {
                return ResourceManager.GetString("RemoveTableGroup", resourceCulture);
            }
        }
        
        internal static string RenameObjectUndoOperation {
            get {
                return ResourceManager.GetString("RenameObjectUndoOperation", resourceCulture);
            }
        }
        
        internal static string RenewSeatReservationPromptMessage {
            get {
                return ResourceManager.GetString("RenewSeatReservationPromptMessage", resourceCulture);
            }
        }
        
        internal static string RenewSeatReservationPromptTitle {
            get {
                return ResourceManager.GetString("RenewSeatReservationPromptTitle", resourceCulture);
            }
        }
        
        internal static string ReplaceAllComplete {
            get {
                return ResourceManager.GetString("ReplaceAllComplete", resourceCulture);
            }
        }
        
        internal static string ReplaceAllCompleteMessage {
            get {
                return ResourceManager.GetString("ReplaceAllCompleteMessage", resourceCulture);
            }
        }
        
        internal static string ReplaceRequiresOpenDocument {
            get {
                return ResourceManager.GetString("ReplaceRequiresOpenDocument", resourceCulture);
            }
        }
        
        internal static string RequestingEvaluationLicenseMessage {
            get {
                return ResourceManager.GetString("RequestingEvaluationLicenseMessage", resourceCulture);
            }
        }
        
        internal static string RequestTimeout {
            get {
                return ResourceManager.GetString("RequestTimeout", resourceCulture);
            }
        }
        
        internal static string Requeue {
            get {
                return ResourceManager.GetString("Requeue", resourceCulture);
            }
        }
        
        internal static string ResetAll {
            get {
                return ResourceManager.GetString("ResetAll", resourceCulture);
            }
        }
        
        internal static string ResetKeyboardShortcutsQuestion {
            get {
                return ResourceManager.GetString("ResetKeyboardShortcutsQuestion", resourceCulture);
            }
        }
        
        internal static string ResetShortcutsPromptMessage {
            get {
                return ResourceManager.GetString("ResetShortcutsPromptMessage", resourceCulture);
            }
        }
        
        internal static string ResetToDefault {
            get {
                return ResourceManager.GetString("ResetToDefault", resourceCulture);
            }
        }
        
        internal static string ResetToolbarPromptMessage {
            get {
                return ResourceManager.GetString("ResetToolbarPromptMessage", resourceCulture);
            }
        }
        
        internal static string ResetToolbarPromptTitle {
            get {
                return ResourceManager.GetString("ResetToolbarPromptTitle", resourceCulture);
            }
        }
        
        internal static string ResidentColumnTooltip {
            get {
                return ResourceManager.GetString("ResidentColumnTooltip", resourceCulture);
            }
        }
        
        internal static string RestartRequiredCaption {
            get {
                return ResourceManager.GetString("RestartRequiredCaption", resourceCulture);
            }
        }
        
        internal static string RestoreIncompleteMessage {
            get {
                return ResourceManager.GetString("RestoreIncompleteMessage", resourceCulture);
            }
        }
        
        internal static string RestoreIncompleteTitle {
            get {
                return ResourceManager.GetString("RestoreIncompleteTitle", resourceCulture);
            }
        }
        
        internal static string RetainDaxQueries {
            get {
                return ResourceManager.GetString("RetainDaxQueries", resourceCulture);
            }
        }
        
        internal static string RetainDaxQueriesTooltip {
            get {
                return ResourceManager.GetString("RetainDaxQueriesTooltip", resourceCulture);
            }
        }
        
        internal static string RetainedPivotGridFieldsDroppedText {
            get {
                return ResourceManager.GetString("RetainedPivotGridFieldsDroppedText", resourceCulture);
            }
        }
        
        internal static string RetainedPivotGridsWillBeRebound {
            get {
                return ResourceManager.GetString("RetainedPivotGridsWillBeRebound", resourceCulture);
            }
        }
        
        internal static string RetainedPivotGridsWillBeReboundText {
            get {
                return ResourceManager.GetString("RetainedPivotGridsWillBeReboundText", resourceCulture);
            }
        }
        
        internal static string RetainPivotGrids {
            get {
                return ResourceManager.GetString("RetainPivotGrids", resourceCulture);
            }
        }
        
        internal static string RetainPivotGridsTooltip {
            get {
                return ResourceManager.GetString("RetainPivotGridsTooltip", resourceCulture);
            }
        }
        
        internal static string RevertIncompleteMessage {
            get {
                return ResourceManager.GetString("RevertIncompleteMessage", resourceCulture);
            }
        }
        
        internal static string RevertIncompleteTitle {
            get {
                return ResourceManager.GetString("RevertIncompleteTitle", resourceCulture);
            }
        }
        
        internal static string RiViolationMessageMultiple {
            get {
                return ResourceManager.GetString("RiViolationMessageMultiple", resourceCulture);
            }
        }
        
        internal static string RiViolationMessageWithCount {
            get {
                return ResourceManager.GetString("RiViolationMessageWithCount", resourceCulture);
            }
        }
        
        internal static string RIViolationSamples {
            get {
                return ResourceManager.GetString("RIViolationSamples", resourceCulture);
            }
        }
        
        internal static string RIViolationSamplesTooltip {
            get {
                return ResourceManager.GetString("RIViolationSamplesTooltip", resourceCulture);
            }
        }
        
        internal static string RIViolationsColumnTooltip {
            get {
                return ResourceManager.GetString("RIViolationsColumnTooltip", resourceCulture);
            }
        }
        
        internal static string RLS {
            get {
                return ResourceManager.GetString("RLS", resourceCulture);
            }
        }
        
        internal static string Role {
            get {
                return ResourceManager.GetString("Role", resourceCulture);
            }
        }
        
        internal static string RoleImpersonationListItem {
            get {
                return ResourceManager.GetString("RoleImpersonationListItem", resourceCulture);
            }
        }
        
        internal static string RowContextDaxGenerationError {
            get {
                return ResourceManager.GetString("RowContextDaxGenerationError", resourceCulture);
            }
        }
        
        internal static string RowCountLimitedFormat {
            get {
                return ResourceManager.GetString("RowCountLimitedFormat", resourceCulture);
            }
        }
        
        internal static string RowCountOfTotalFormat {
            get {
                return ResourceManager.GetString("RowCountOfTotalFormat", resourceCulture);
            }
        }
        
        internal static string RowIndexOfTotal {
            get {
                return ResourceManager.GetString("RowIndexOfTotal", resourceCulture);
            }
        }
        
        internal static string RowLevelSecurityCaption {
            get {
                return ResourceManager.GetString("RowLevelSecurityCaption", resourceCulture);
            }
        }
        
        internal static string RowLimit {
            get {
                return ResourceManager.GetString("RowLimit", resourceCulture);
            }
        }
        
        internal static string RowLimitTooltip {
            get {
                return ResourceManager.GetString("RowLimitTooltip", resourceCulture);
            }
        }
        
        internal static string RowsColumnTooltip {
            get {
                return ResourceManager.GetString("RowsColumnTooltip", resourceCulture);
            }
        }
        
        internal static string SameTableRelationshipError {
            get {
                return ResourceManager.GetString("SameTableRelationshipError", resourceCulture);
            }
        }
        
        internal static string SampleViolationsColumnTooltip {
            get {
                return ResourceManager.GetString("SampleViolationsColumnTooltip", resourceCulture);
            }
        }
        
        internal static string SaveAndSyncWorkspace {
            get {
                return ResourceManager.GetString("SaveAndSyncWorkspace", resourceCulture);
            }
        }
        
        internal static string SaveAsDialogTitle {
            get {
                return ResourceManager.GetString("SaveAsDialogTitle", resourceCulture);
            }
        }
        
        internal static string SaveBackupLocation {
            get {
                return ResourceManager.GetString("SaveBackupLocation", resourceCulture);
            }
        }
        
        internal static string SaveChangedBeforeDebuggingDescription {
            get {
                return ResourceManager.GetString("SaveChangedBeforeDebuggingDescription", resourceCulture);
            }
        }
        
        internal static string SaveChangedBeforeDebuggingTitle {
            get {
                return ResourceManager.GetString("SaveChangedBeforeDebuggingTitle", resourceCulture);
            }
        }
        
        internal static string SaveMacroTitle {
            get {
                return ResourceManager.GetString("SaveMacroTitle", resourceCulture);
            }
        }
        
        internal static string SaveModel {
            get {
                return ResourceManager.GetString("SaveModel", resourceCulture);
            }
        }
        
        internal static string SaveModelWithSupportingFiles {
            get {
                return ResourceManager.GetString("SaveModelWithSupportingFiles", resourceCulture);
            }
        }
        
        internal static string SavePbit {
            get {
                return ResourceManager.GetString("SavePbit", resourceCulture);
            }
        }
        
        internal static string SaveSuperTip {
            get {
                return ResourceManager.GetString("SaveSuperTip", resourceCulture);
            }
        }
        
        internal static string SaveTabularModel {
            get {
                return ResourceManager.GetString("SaveTabularModel", resourceCulture);
            }
        }
        
        internal static string SaveTabularModelFolder {
            get {
                return ResourceManager.GetString("SaveTabularModelFolder", resourceCulture);
            }
        }
        
        internal static string SaveTMSLScript {
            get {
                return ResourceManager.GetString("SaveTMSLScript", resourceCulture);
            }
        }
        
        internal static string SaveToDatabase {
            get {
                return ResourceManager.GetString("SaveToDatabase", resourceCulture);
            }
        }
        
        internal static string SaveToFile {
            get {
                return ResourceManager.GetString("SaveToFile", resourceCulture);
            }
        }
        
        internal static string SaveToFileNoSync {
            get {
                return ResourceManager.GetString("SaveToFileNoSync", resourceCulture);
            }
        }
        
        internal static string SaveToFileSyncWorkspace {
            get {
                return ResourceManager.GetString("SaveToFileSyncWorkspace", resourceCulture);
            }
        }
        
        internal static string SaveToFolder {
            get {
                return ResourceManager.GetString("SaveToFolder", resourceCulture);
            }
        }
        
        internal static string SaveToFolderFormat {
            get {
                return ResourceManager.GetString("SaveToFolderFormat", resourceCulture);
            }
        }
        
        internal static string SaveToFolderFormatTooltip {
            get {
                return ResourceManager.GetString("SaveToFolderFormatTooltip", resourceCulture);
            }
        }
        
        internal static string SaveToFolderNoSync {
            get {
                return ResourceManager.GetString("SaveToFolderNoSync", resourceCulture);
            }
        }
        
        internal static string SaveToFolderSerialization {
            get {
                return ResourceManager.GetString("SaveToFolderSerialization", resourceCulture);
            }
        }
        
        internal static string SaveToFolderSyncWorkspace {
            get {
                return ResourceManager.GetString("SaveToFolderSyncWorkspace", resourceCulture);
            }
        }
        
        internal static string SaveToFolderWithDashes {
            get {
                return ResourceManager.GetString("SaveToFolderWithDashes", resourceCulture);
            }
        }
        
        internal static string SaveToPbit {
            get {
                return ResourceManager.GetString("SaveToPbit", resourceCulture);
            }
        }
        
        internal static string SaveToTmdlFolder {
            get {
                return ResourceManager.GetString("SaveToTmdlFolder", resourceCulture);
            }
        }
        
        internal static string SavingChanges {
            get {
                return ResourceManager.GetString("SavingChanges", resourceCulture);
            }
        }
        
        internal static string SavingMetadataBackup {
            get {
                return ResourceManager.GetString("SavingMetadataBackup", resourceCulture);
            }
        }
        
        internal static string ScalarPredicates {
            get {
                return ResourceManager.GetString("ScalarPredicates", resourceCulture);
            }
        }
        
        internal static string ScalarPredicatesTooltip {
            get {
                return ResourceManager.GetString("ScalarPredicatesTooltip", resourceCulture);
            }
        }
        
        internal static string SchemaChangeDetectionSection {
            get {
                return ResourceManager.GetString("SchemaChangeDetectionSection", resourceCulture);
            }
        }
        
        internal static string SchemaChangesNotShown {
            get {
                return ResourceManager.GetString("SchemaChangesNotShown", resourceCulture);
            }
        }
        
        internal static string SchemaCompare {
            get {
                return ResourceManager.GetString("SchemaCompare", resourceCulture);
            }
        }
        
        internal static string SchemaCompareSettingsSection {
            get {
                return ResourceManager.GetString("SchemaCompareSettingsSection", resourceCulture);
            }
        }
        
        internal static string SchemaOnly {
            get {
                return ResourceManager.GetString("SchemaOnly", resourceCulture);
            }
        }
        
        internal static string ScriptBlockedByPolicyStatus {
            get {
                return ResourceManager.GetString("ScriptBlockedByPolicyStatus", resourceCulture);
            }
        }
        
        internal static string ScriptBlockedByPolicyTitle {
            get {
                return ResourceManager.GetString("ScriptBlockedByPolicyTitle", resourceCulture);
            }
        }
        
        internal static string ScriptExecutedSuccessfullyMessage {
            get {
                return ResourceManager.GetString("ScriptExecutedSuccessfullyMessage", resourceCulture);
            }
        }
        
        internal static string ScriptExecutedSuccessfullyWithChangesMessage {
            get {
                return ResourceManager.GetString("ScriptExecutedSuccessfullyWithChangesMessage", resourceCulture);
            }
        }
        
        internal static string ScriptExecutionFailedMessage {
            get {
                return ResourceManager.GetString("ScriptExecutionFailedMessage", resourceCulture);
            }
        }
        
        internal static string ScriptExecutionFailedWithChangesMessage {
            get {
                return ResourceManager.GetString("ScriptExecutionFailedWithChangesMessage", resourceCulture);
            }
        }
        
        internal static string ScriptExecutionTitle {
            get {
                return ResourceManager.GetString("ScriptExecutionTitle", resourceCulture);
            }
        }
        
        internal static string ScriptModelDax {
            get {
                return ResourceManager.GetString("ScriptModelDax", resourceCulture);
            }
        }
        
        internal static string ScriptPreviewDialogTitle {
            get {
                return ResourceManager.GetString("ScriptPreviewDialogTitle", resourceCulture);
            }
        }
        
        internal static string ScriptPreviewFilterChanges {
            get {
                return ResourceManager.GetString("ScriptPreviewFilterChanges", resourceCulture);
            }
        }
        
        internal static string ScriptPreviewNoChanges {
            get {
                return ResourceManager.GetString("ScriptPreviewNoChanges", resourceCulture);
            }
        }
        
        internal static string ScriptPreviewRevertButton {
            get {
                return ResourceManager.GetString("ScriptPreviewRevertButton", resourceCulture);
            }
        }
        
        internal static string ScriptValidationFailedMessage {
            get {
                return ResourceManager.GetString("ScriptValidationFailedMessage", resourceCulture);
            }
        }
        
        internal static string ScriptValidationFailedTitle {
            get {
                return ResourceManager.GetString("ScriptValidationFailedTitle", resourceCulture);
            }
        }
        
        internal static string SearchAndReplaceSection {
            get {
                return ResourceManager.GetString("SearchAndReplaceSection", resourceCulture);
            }
        }
        
        internal static string SearchComplete {
            get {
                return ResourceManager.GetString("SearchComplete", resourceCulture);
            }
        }
        
        internal static string SearchCompleteDocumentEnd {
            get {
                return ResourceManager.GetString("SearchCompleteDocumentEnd", resourceCulture);
            }
        }
        
        internal static string SearchCompleteDocumentStart {
            get {
                return ResourceManager.GetString("SearchCompleteDocumentStart", resourceCulture);
            }
        }
        
        internal static string SearchCompleteSelectionEnd {
            get {
                return ResourceManager.GetString("SearchCompleteSelectionEnd", resourceCulture);
            }
        }
        
        internal static string SearchCompleteSelectionStart {
            get {
                return ResourceManager.GetString("SearchCompleteSelectionStart", resourceCulture);
            }
        }
        
        internal static string SearchFailed {
            get {
                return ResourceManager.GetString("SearchFailed", resourceCulture);
            }
        }
        
        internal static string SearchPreferences {
            get {
                return ResourceManager.GetString("SearchPreferences", resourceCulture);
            }
        }
        
        internal static string SearchPreferencesTooltip {
            get {
                return ResourceManager.GetString("SearchPreferencesTooltip", resourceCulture);
            }
        }
        
        internal static string SeatReservedUntil {
            get {
                return ResourceManager.GetString("SeatReservedUntil", resourceCulture);
            }
        }
        
        internal static string SegmentsColumnTooltip {
            get {
                return ResourceManager.GetString("SegmentsColumnTooltip", resourceCulture);
            }
        }
        
        internal static string SelectDatabase {
            get {
                return ResourceManager.GetString("SelectDatabase", resourceCulture);
            }
        }
        
        internal static string SelectDataModel {
            get {
                return ResourceManager.GetString("SelectDataModel", resourceCulture);
            }
        }
        
        internal static string SelectImpersonationTitle {
            get {
                return ResourceManager.GetString("SelectImpersonationTitle", resourceCulture);
            }
        }
        
        internal static string SelectPrivateKeyFileDialogTitle {
            get {
                return ResourceManager.GetString("SelectPrivateKeyFileDialogTitle", resourceCulture);
            }
        }
        
        internal static string SelectWithPlaceholder {
            get {
                return ResourceManager.GetString("SelectWithPlaceholder", resourceCulture);
            }
        }
        
        internal static string SemanticEngine {
            get {
                return ResourceManager.GetString("SemanticEngine", resourceCulture);
            }
        }
        
        internal static string SemanticEngineTooltip {
            get {
                return ResourceManager.GetString("SemanticEngineTooltip", resourceCulture);
            }
        }
        
        internal static string SemanticModelWithPlaceholder {
            get {
                return ResourceManager.GetString("SemanticModelWithPlaceholder", resourceCulture);
            }
        }
        
        internal static string SendErrorReports {
            get {
                return ResourceManager.GetString("SendErrorReports", resourceCulture);
            }
        }
        
        internal static string SendErrorReportsTooltip {
            get {
                return ResourceManager.GetString("SendErrorReportsTooltip", resourceCulture);
            }
        }
        
        internal static string SerializationDepth {
            get {
                return ResourceManager.GetString("SerializationDepth", resourceCulture);
            }
        }
        
        internal static string SerializationSettingsTitle {
            get {
                return ResourceManager.GetString("SerializationSettingsTitle", resourceCulture);
            }
        }
        
        internal static string SerializePerspectiveMembershipInfoOnObjects {
            get {
                return ResourceManager.GetString("SerializePerspectiveMembershipInfoOnObjects", resourceCulture);
            }
        }
        
        internal static string SerializePerspectives {
            get {
                return ResourceManager.GetString("SerializePerspectives", resourceCulture);
            }
        }
        
        internal static string SerializeRelationships {
            get {
                return ResourceManager.GetString("SerializeRelationships", resourceCulture);
            }
        }
        
        internal static string SerializeRelationshipsOnFromTables {
            get {
                return ResourceManager.GetString("SerializeRelationshipsOnFromTables", resourceCulture);
            }
        }
        
        internal static string SerializeTranslations {
            get {
                return ResourceManager.GetString("SerializeTranslations", resourceCulture);
            }
        }
        
        internal static string SerializeTranslationsOnTranslatedObjects {
            get {
                return ResourceManager.GetString("SerializeTranslationsOnTranslatedObjects", resourceCulture);
            }
        }
        
        internal static string ServerNameWithPlaceholders {
            get {
                return ResourceManager.GetString("ServerNameWithPlaceholders", resourceCulture);
            }
        }
        
        internal static string ServerTypeWithPlaceholders {
            get {
                return ResourceManager.GetString("ServerTypeWithPlaceholders", resourceCulture);
            }
        }
        
        internal static string ServiceAccount {
            get {
                return ResourceManager.GetString("ServiceAccount", resourceCulture);
            }
        }
        
        internal static string ServiceEndpoint {
            get {
                return ResourceManager.GetString("ServiceEndpoint", resourceCulture);
            }
        }
        
        internal static string ServiceEndpointTooltip {
            get {
                return ResourceManager.GetString("ServiceEndpointTooltip", resourceCulture);
            }
        }
        
        internal static string SetColumnWidths {
            get {
                return ResourceManager.GetString("SetColumnWidths", resourceCulture);
            }
        }
        
        internal static string SetGroupingColumns {
            get {
                return ResourceManager.GetString("SetGroupingColumns", resourceCulture);
            }
        }
        
        internal static string SetPropertyUndoTransaction {
            get {
                return ResourceManager.GetString("SetPropertyUndoTransaction", resourceCulture);
            }
        }
        
        internal static string SetWidth {
            get {
                return ResourceManager.GetString("SetWidth", resourceCulture);
            }
        }
        
        internal static string SharedExpression {
            get {
                return ResourceManager.GetString("SharedExpression", resourceCulture);
            }
        }
        
        internal static string ShortcutAlreadyInUse {
            get {
                return ResourceManager.GetString("ShortcutAlreadyInUse", resourceCulture);
            }
        }
        
        internal static string ShortcutsForSelectedCommand {
            get {
                return ResourceManager.GetString("ShortcutsForSelectedCommand", resourceCulture);
            }
        }
        
        internal static string ShortFormatLineLimit {
            get {
                return ResourceManager.GetString("ShortFormatLineLimit", resourceCulture);
            }
        }
        
        internal static string ShortFormatLineLimitTooltip {
            get {
                return ResourceManager.GetString("ShortFormatLineLimitTooltip", resourceCulture);
            }
        }
        
        internal static string ShortLines {
            get {
                return ResourceManager.GetString("ShortLines", resourceCulture);
            }
        }
        
        internal static string ShowActualDaxQuery {
            get {
                return ResourceManager.GetString("ShowActualDaxQuery", resourceCulture);
            }
        }
        
        internal static string ShowAllColumnsMenuItem {
            get {
                return ResourceManager.GetString("ShowAllColumnsMenuItem", resourceCulture);
            }
        }
        
        internal static string ShowAutoCompletePopupAutomatically {
            get {
                return ResourceManager.GetString("ShowAutoCompletePopupAutomatically", resourceCulture);
            }
        }
        
        internal static string ShowCodeActions {
            get {
                return ResourceManager.GetString("ShowCodeActions", resourceCulture);
            }
        }
        
        internal static string ShowCodeActionsTooltip {
            get {
                return ResourceManager.GetString("ShowCodeActionsTooltip", resourceCulture);
            }
        }
        
        internal static string ShowCommandsContaining {
            get {
                return ResourceManager.GetString("ShowCommandsContaining", resourceCulture);
            }
        }
        
        internal static string ShowCustomInstructionIndicatorLabel {
            get {
                return ResourceManager.GetString("ShowCustomInstructionIndicatorLabel", resourceCulture);
            }
        }
        
        internal static string ShowCustomInstructionsIndicatorTooltip {
            get {
                return ResourceManager.GetString("ShowCustomInstructionsIndicatorTooltip", resourceCulture);
            }
        }
        
        internal static string ShowDependencies {
            get {
                return ResourceManager.GetString("ShowDependencies", resourceCulture);
            }
        }
        
        internal static string ShowDeprecatedFunctions {
            get {
                return ResourceManager.GetString("ShowDeprecatedFunctions", resourceCulture);
            }
        }
        
        internal static string ShowDetails {
            get {
                return ResourceManager.GetString("ShowDetails", resourceCulture);
            }
        }
        
        internal static string ShowFullBranch {
            get {
                return ResourceManager.GetString("ShowFullBranch", resourceCulture);
            }
        }
        
        internal static string ShowFullBranchTooltip {
            get {
                return ResourceManager.GetString("ShowFullBranchTooltip", resourceCulture);
            }
        }
    }
}
