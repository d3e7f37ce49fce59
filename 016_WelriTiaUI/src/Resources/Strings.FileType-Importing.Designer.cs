namespace WelriTia.UI.Resources {
    internal partial class Strings {
        
        internal static string FileTypePbip {
            get {
                return ResourceManager.GetString("FileTypePbip", resourceCulture);
            }
        }
        
        internal static string FileTypePbism {
            get {
                return ResourceManager.GetString("FileTypePbism", resourceCulture);
            }
        }
        
        internal static string FileTypePbit {
            get {
                return ResourceManager.GetString("FileTypePbit", resourceCulture);
            }
        }
        
        internal static string FileTypePivotGrid {
            get {
                return ResourceManager.GetString("FileTypePivotGrid", resourceCulture);
            }
        }
        
        internal static string FileTypeTmdl {
            get {
                return ResourceManager.GetString("FileTypeTmdl", resourceCulture);
            }
        }
        
        internal static string FileTypeTmsl {
            get {
                return ResourceManager.GetString("FileTypeTmsl", resourceCulture);
            }
        }
        
        internal static string FileTypeTranslation {
            get {
                return ResourceManager.GetString("FileTypeTranslation", resourceCulture);
            }
        }
        
        internal static string FileTypeVpax {
            get {
                return ResourceManager.GetString("FileTypeVpax", resourceCulture);
            }
        }
        
        internal static string FindInTomExplorer {
            get {
                return ResourceManager.GetString("FindInTomExplorer", resourceCulture);
            }
        }
        
        internal static string FindResultsPanelText {
            get {
                return ResourceManager.GetString("FindResultsPanelText", resourceCulture);
            }
        }
        
        internal static string FitToPage {
            get {
                return ResourceManager.GetString("FitToPage", resourceCulture);
            }
        }
        
        internal static string FixDaxScriptSyntaxErrors {
            get {
                return ResourceManager.GetString("FixDaxScriptSyntaxErrors", resourceCulture);
            }
        }
        
        internal static string FixKeywordFunctionCasing {
            get {
                return ResourceManager.GetString("FixKeywordFunctionCasing", resourceCulture);
            }
        }
        
        internal static string FixKeywordFunctionCasingTooltip {
            get {
                return ResourceManager.GetString("FixKeywordFunctionCasingTooltip", resourceCulture);
            }
        }
        
        internal static string FixMeasureColumnQualifiers {
            get {
                return ResourceManager.GetString("FixMeasureColumnQualifiers", resourceCulture);
            }
        }
        
        internal static string FixMeasureColumnQualifiersTooltip {
            get {
                return ResourceManager.GetString("FixMeasureColumnQualifiersTooltip", resourceCulture);
            }
        }
        
        internal static string FixObjectReferenceCasing {
            get {
                return ResourceManager.GetString("FixObjectReferenceCasing", resourceCulture);
            }
        }
        
        internal static string FixObjectReferenceCasingTooltip {
            get {
                return ResourceManager.GetString("FixObjectReferenceCasingTooltip", resourceCulture);
            }
        }
        
        internal static string FixupTableReferencesUponPaste {
            get {
                return ResourceManager.GetString("FixupTableReferencesUponPaste", resourceCulture);
            }
        }
        
        internal static string FixupTableReferencesUponPasteTooltip {
            get {
                return ResourceManager.GetString("FixupTableReferencesUponPasteTooltip", resourceCulture);
            }
        }
        
        internal static string FolderCaption {
            get {
                return ResourceManager.GetString("FolderCaption", resourceCulture);
            }
        }
        
        internal static string FolderDatabaseJson {
            get {
                return ResourceManager.GetString("FolderDatabaseJson", resourceCulture);
            }
        }
        
        internal static string FontAndLanguageChangeRestartMessage {
            get {
                return ResourceManager.GetString("FontAndLanguageChangeRestartMessage", resourceCulture);
            }
        }
        
        internal static string FontChangeRestartMessage {
            get {
                return ResourceManager.GetString("FontChangeRestartMessage", resourceCulture);
            }
        }
        
        internal static string FontSizePoints {
            get {
                return ResourceManager.GetString("FontSizePoints", resourceCulture);
            }
        }
        
        internal static string FontsSection {
            get {
                return ResourceManager.GetString("FontsSection", resourceCulture);
            }
        }
        
        internal static string FooterText {
            get {
                return ResourceManager.GetString("FooterText", resourceCulture);
            }
        }
        
        internal static string FormatDAXErrorMessage {
            get {
                return ResourceManager.GetString("FormatDAXErrorMessage", resourceCulture);
            }
        }
        
        internal static string FormatDAXErrorTitle {
            get {
                return ResourceManager.GetString("FormatDAXErrorTitle", resourceCulture);
            }
        }
        
        internal static string FormatString {
            get {
                return ResourceManager.GetString("FormatString", resourceCulture);
            }
        }
        
        internal static string FormatStrings {
            get {
                return ResourceManager.GetString("FormatStrings", resourceCulture);
            }
        }
        
        internal static string FormattingRules {
            get {
                return ResourceManager.GetString("FormattingRules", resourceCulture);
            }
        }
        
        internal static string FormulaFixUpSection {
            get {
                return ResourceManager.GetString("FormulaFixUpSection", resourceCulture);
            }
        }
        
        internal static string FreezeBandMenuItem {
            get {
                return ResourceManager.GetString("FreezeBandMenuItem", resourceCulture);
            }
        }
        
        internal static string FullRefresh {
            get {
                return ResourceManager.GetString("FullRefresh", resourceCulture);
            }
        }
        
        internal static string FullRefreshModel {
            get {
                return ResourceManager.GetString("FullRefreshModel", resourceCulture);
            }
        }
        
        internal static string FullRefreshModelParentheses {
            get {
                return ResourceManager.GetString("FullRefreshModelParentheses", resourceCulture);
            }
        }
        
        internal static string FullRefreshPartition {
            get {
                return ResourceManager.GetString("FullRefreshPartition", resourceCulture);
            }
        }
        
        internal static string FullRefreshTable {
            get {
                return ResourceManager.GetString("FullRefreshTable", resourceCulture);
            }
        }
        
        internal static string FunctionDescription {
            get {
                return ResourceManager.GetString("FunctionDescription", resourceCulture);
            }
        }
        
        internal static string FunctionNodeGoToDefinitionCaption {
            get {
                return ResourceManager.GetString("FunctionNodeGoToDefinitionCaption", resourceCulture);
            }
        }
        
        internal static string FunctionReturnsFormat {
            get {
                return ResourceManager.GetString("FunctionReturnsFormat", resourceCulture);
            }
        }
        
        internal static string General {
            get {
                return ResourceManager.GetString("General", resourceCulture);
            }
        }
        
        internal static string GeneralRefreshSettingsSectionTitle {
            get {
                return ResourceManager.GetString("GeneralRefreshSettingsSectionTitle", resourceCulture);
            }
        }
        
        internal static string GeneralSerializationSettings {
            get {
                return ResourceManager.GetString("GeneralSerializationSettings", resourceCulture);
            }
        }
        
        internal static string GeneralSerializationSettingsTooltip {
            get {
                return ResourceManager.GetString("GeneralSerializationSettingsTooltip", resourceCulture);
            }
        }
        
        internal static string GenerateQuery {
            get {
                return ResourceManager.GetString("GenerateQuery", resourceCulture);
            }
        }
        
        internal static string GeneratingManualActivationUrlMessage {
            get {
                return ResourceManager.GetString("GeneratingManualActivationUrlMessage", resourceCulture);
            }
        }
        
        internal static string GetConnectionInfoNoModelLoaded {
            get {
                return ResourceManager.GetString("GetConnectionInfoNoModelLoaded", resourceCulture);
            }
        }
        
        internal static string GetScalarFromDmvResultExceptionMessage {
            get {
                return ResourceManager.GetString("GetScalarFromDmvResultExceptionMessage", resourceCulture);
            }
        }
        
        internal static string GetStartedBrowserCouldNotStart {
            get {
                return ResourceManager.GetString("GetStartedBrowserCouldNotStart", resourceCulture);
            }
        }
        
        internal static string GetStartedBrowserStopped {
            get {
                return ResourceManager.GetString("GetStartedBrowserStopped", resourceCulture);
            }
        }
        
        internal static string GettingListOfDatabases {
            get {
                return ResourceManager.GetString("GettingListOfDatabases", resourceCulture);
            }
        }
        
        internal static string GitCommitAll {
            get {
                return ResourceManager.GetString("GitCommitAll", resourceCulture);
            }
        }
        
        internal static string GitCommitAllAndPush {
            get {
                return ResourceManager.GetString("GitCommitAllAndPush", resourceCulture);
            }
        }
        
        internal static string GitCommitAllAndSync {
            get {
                return ResourceManager.GetString("GitCommitAllAndSync", resourceCulture);
            }
        }
        
        internal static string GitCommitInProgress {
            get {
                return ResourceManager.GetString("GitCommitInProgress", resourceCulture);
            }
        }
        
        internal static string GitCommitStaged {
            get {
                return ResourceManager.GetString("GitCommitStaged", resourceCulture);
            }
        }
        
        internal static string GitCommitStagedAndPush {
            get {
                return ResourceManager.GetString("GitCommitStagedAndPush", resourceCulture);
            }
        }
        
        internal static string GitCommitStagedAndSync {
            get {
                return ResourceManager.GetString("GitCommitStagedAndSync", resourceCulture);
            }
        }
        
        internal static string GitConfirmDeleteMessage {
            get {
                return ResourceManager.GetString("GitConfirmDeleteMessage", resourceCulture);
            }
        }
        
        internal static string GitConfirmDeleteTitle {
            get {
                return ResourceManager.GetString("GitConfirmDeleteTitle", resourceCulture);
            }
        }
        
        internal static string GitConfirmUndoMessage {
            get {
                return ResourceManager.GetString("GitConfirmUndoMessage", resourceCulture);
            }
        }
        
        internal static string GitConfirmUndoTitle {
            get {
                return ResourceManager.GetString("GitConfirmUndoTitle", resourceCulture);
            }
        }
        
        internal static string GitDelete {
            get {
                return ResourceManager.GetString("GitDelete", resourceCulture);
            }
        }
        
        internal static string GitFetchInProgress {
            get {
                return ResourceManager.GetString("GitFetchInProgress", resourceCulture);
            }
        }
        
        internal static string GitIgnoreTheseItems {
            get {
                return ResourceManager.GetString("GitIgnoreTheseItems", resourceCulture);
            }
        }
        
        internal static string GitIgnoreThisExtension {
            get {
                return ResourceManager.GetString("GitIgnoreThisExtension", resourceCulture);
            }
        }
        
        internal static string GitIntegrationPage {
            get {
                return ResourceManager.GetString("GitIntegrationPage", resourceCulture);
            }
        }
        
        internal static string GitIntegrationSection {
            get {
                return ResourceManager.GetString("GitIntegrationSection", resourceCulture);
            }
        }
        
        internal static string GitModifiedGroupCaptionNoCount {
            get {
                return ResourceManager.GetString("GitModifiedGroupCaptionNoCount", resourceCulture);
            }
        }
        
        internal static string GitModifiedGroupCaptionWithCount {
            get {
                return ResourceManager.GetString("GitModifiedGroupCaptionWithCount", resourceCulture);
            }
        }
        
        internal static string GitNoUnstagedChanges {
            get {
                return ResourceManager.GetString("GitNoUnstagedChanges", resourceCulture);
            }
        }
        
        internal static string GitPullInProgress {
            get {
                return ResourceManager.GetString("GitPullInProgress", resourceCulture);
            }
        }
        
        internal static string GitPushInProgress {
            get {
                return ResourceManager.GetString("GitPushInProgress", resourceCulture);
            }
        }
        
        internal static string GitRepoNotAvailable {
            get {
                return ResourceManager.GetString("GitRepoNotAvailable", resourceCulture);
            }
        }
        
        internal static string GitRepoNotAvailableWithReason {
            get {
                return ResourceManager.GetString("GitRepoNotAvailableWithReason", resourceCulture);
            }
        }
        
        internal static string GitNotFound {
            get {
                return ResourceManager.GetString("GitNotFound", resourceCulture);
            }
        }
        
        internal static string GitDownloadGit {
            get {
                return ResourceManager.GetString("GitDownloadGit", resourceCulture);
            }
        }
        
        internal static string GitRetry {
            get {
                return ResourceManager.GetString("GitRetry", resourceCulture);
            }
        }
        
        internal static string GitStatusFailed {
            get {
                return ResourceManager.GetString("GitStatusFailed", resourceCulture);
            }
        }
        
        internal static string GitStatusTimedOut {
            get {
                return ResourceManager.GetString("GitStatusTimedOut", resourceCulture);
            }
        }
        
        internal static string GitRetryErrorTitle {
            get {
                return ResourceManager.GetString("GitRetryErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitPushErrorTitle {
            get {
                return ResourceManager.GetString("GitPushErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitPullErrorTitle {
            get {
                return ResourceManager.GetString("GitPullErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitFetchErrorTitle {
            get {
                return ResourceManager.GetString("GitFetchErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitSyncErrorTitle {
            get {
                return ResourceManager.GetString("GitSyncErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitStageErrorTitle {
            get {
                return ResourceManager.GetString("GitStageErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitUnstageErrorTitle {
            get {
                return ResourceManager.GetString("GitUnstageErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitDeleteErrorTitle {
            get {
                return ResourceManager.GetString("GitDeleteErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitIgnoreErrorTitle {
            get {
                return ResourceManager.GetString("GitIgnoreErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitBranchListErrorTitle {
            get {
                return ResourceManager.GetString("GitBranchListErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitCommittedTitle {
            get {
                return ResourceManager.GetString("GitCommittedTitle", resourceCulture);
            }
        }
        
        internal static string GitCommittedPushFailed {
            get {
                return ResourceManager.GetString("GitCommittedPushFailed", resourceCulture);
            }
        }
        
        internal static string GitCommittedPullFailed {
            get {
                return ResourceManager.GetString("GitCommittedPullFailed", resourceCulture);
            }
        }
        
        internal static string GitOperationCancelled {
            get {
                return ResourceManager.GetString("GitOperationCancelled", resourceCulture);
            }
        }
        
        internal static string GitFilesOutsideModelFolder {
            get {
                return ResourceManager.GetString("GitFilesOutsideModelFolder", resourceCulture);
            }
        }
        
        internal static string GitUndoUntrackedNotAffected {
            get {
                return ResourceManager.GetString("GitUndoUntrackedNotAffected", resourceCulture);
            }
        }
        
        internal static string GitAndMoreFiles {
            get {
                return ResourceManager.GetString("GitAndMoreFiles", resourceCulture);
            }
        }
        
        internal static string GitConfirmCommitAllTitle {
            get {
                return ResourceManager.GetString("GitConfirmCommitAllTitle", resourceCulture);
            }
        }
        
        internal static string GitConfirmCommitAllMessage {
            get {
                return ResourceManager.GetString("GitConfirmCommitAllMessage", resourceCulture);
            }
        }
        
        internal static string GitConflictsGroupCaption {
            get {
                return ResourceManager.GetString("GitConflictsGroupCaption", resourceCulture);
            }
        }
        
        internal static string GitOperationInProgressGroupCaption {
            get {
                return ResourceManager.GetString("GitOperationInProgressGroupCaption", resourceCulture);
            }
        }
        
        internal static string GitResolveConflictsExternally {
            get {
                return ResourceManager.GetString("GitResolveConflictsExternally", resourceCulture);
            }
        }
        
        internal static string GitConcludeOperationExternally {
            get {
                return ResourceManager.GetString("GitConcludeOperationExternally", resourceCulture);
            }
        }
        
        internal static string GitRefresh {
            get {
                return ResourceManager.GetString("GitRefresh", resourceCulture);
            }
        }
        
        internal static string GitStatusConflict {
            get {
                return ResourceManager.GetString("GitStatusConflict", resourceCulture);
            }
        }
        
        internal static string GitConfirmAbortOperationTitle {
            get {
                return ResourceManager.GetString("GitConfirmAbortOperationTitle", resourceCulture);
            }
        }
        
        internal static string GitAbortDiscardsUnsavedEdits {
            get {
                return ResourceManager.GetString("GitAbortDiscardsUnsavedEdits", resourceCulture);
            }
        }
        
        internal static string GitConfirmAbortOperationMessage {
            get {
                return ResourceManager.GetString("GitConfirmAbortOperationMessage", resourceCulture);
            }
        }
        
        internal static string GitAbortOperationInProgress {
            get {
                return ResourceManager.GetString("GitAbortOperationInProgress", resourceCulture);
            }
        }
        
        internal static string GitAbortOperationErrorTitle {
            get {
                return ResourceManager.GetString("GitAbortOperationErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitAbortOperationCaption {
            get {
                return ResourceManager.GetString("GitAbortOperationCaption", resourceCulture);
            }
        }
        
        internal static string GitOperationMerge {
            get {
                return ResourceManager.GetString("GitOperationMerge", resourceCulture);
            }
        }
        
        internal static string GitOperationRebase {
            get {
                return ResourceManager.GetString("GitOperationRebase", resourceCulture);
            }
        }
        
        internal static string GitOperationCherryPick {
            get {
                return ResourceManager.GetString("GitOperationCherryPick", resourceCulture);
            }
        }
        
        internal static string GitOperationRevert {
            get {
                return ResourceManager.GetString("GitOperationRevert", resourceCulture);
            }
        }
        
        internal static string GitSaveModelFirstTitle {
            get {
                return ResourceManager.GetString("GitSaveModelFirstTitle", resourceCulture);
            }
        }
        
        internal static string GitSaveModelFirstMessage {
            get {
                return ResourceManager.GetString("GitSaveModelFirstMessage", resourceCulture);
            }
        }
        
        internal static string GitSaveModelFirstButton {
            get {
                return ResourceManager.GetString("GitSaveModelFirstButton", resourceCulture);
            }
        }
        
        internal static string GitDeleteInProgress {
            get {
                return ResourceManager.GetString("GitDeleteInProgress", resourceCulture);
            }
        }
        
        internal static string GitUndoInProgress {
            get {
                return ResourceManager.GetString("GitUndoInProgress", resourceCulture);
            }
        }
        
        internal static string GitSwitchBranchInProgress {
            get {
                return ResourceManager.GetString("GitSwitchBranchInProgress", resourceCulture);
            }
        }
        
        internal static string GitOverwriteChangedFilesTitle {
            get {
                return ResourceManager.GetString("GitOverwriteChangedFilesTitle", resourceCulture);
            }
        }
        
        internal static string GitOverwriteChangedFilesMessage {
            get {
                return ResourceManager.GetString("GitOverwriteChangedFilesMessage", resourceCulture);
            }
        }
        
        internal static string GitOverwriteChangedFilesButton {
            get {
                return ResourceManager.GetString("GitOverwriteChangedFilesButton", resourceCulture);
            }
        }
        
        internal static string GitStage {
            get {
                return ResourceManager.GetString("GitStage", resourceCulture);
            }
        }
        
        internal static string GitStagedGroupCaption {
            get {
                return ResourceManager.GetString("GitStagedGroupCaption", resourceCulture);
            }
        }
        
        internal static string GitStatusAdded {
            get {
                return ResourceManager.GetString("GitStatusAdded", resourceCulture);
            }
        }
        
        internal static string GitStatusCopied {
            get {
                return ResourceManager.GetString("GitStatusCopied", resourceCulture);
            }
        }
        
        internal static string GitStatusRenamed {
            get {
                return ResourceManager.GetString("GitStatusRenamed", resourceCulture);
            }
        }
        
        internal static string GitSwitchBranchErrorTitle {
            get {
                return ResourceManager.GetString("GitSwitchBranchErrorTitle", resourceCulture);
            }
        }
        
        internal static string GitSyncInProgress {
            get {
                return ResourceManager.GetString("GitSyncInProgress", resourceCulture);
            }
        }
        
        internal static string GitUnableToCommitTitle {
            get {
                return ResourceManager.GetString("GitUnableToCommitTitle", resourceCulture);
            }
        }
        
        internal static string GitUnableToUndoTitle {
            get {
                return ResourceManager.GetString("GitUnableToUndoTitle", resourceCulture);
            }
        }
        
        internal static string GitUndoChanges {
            get {
                return ResourceManager.GetString("GitUndoChanges", resourceCulture);
            }
        }
        
        internal static string GitUnstage {
            get {
                return ResourceManager.GetString("GitUnstage", resourceCulture);
            }
        }
        
        internal static string GoTo {
            get {
                return ResourceManager.GetString("GoTo", resourceCulture);
            }
        }
        
        internal static string GotoDefinitionCaption {
            get {
                return ResourceManager.GetString("GotoDefinitionCaption", resourceCulture);
            }
        }
        
        internal static string GoToFunctionErrorMessage {
            get {
                return ResourceManager.GetString("GoToFunctionErrorMessage", resourceCulture);
            }
        }
        
        internal static string GoToFunctionErrorTitle {
            get {
                return ResourceManager.GetString("GoToFunctionErrorTitle", resourceCulture);
            }
        }
        
        internal static string GoToItemMenuCaption {
            get {
                return ResourceManager.GetString("GoToItemMenuCaption", resourceCulture);
            }
        }
        
        internal static string Great {
            get {
                return ResourceManager.GetString("Great", resourceCulture);
            }
        }
        
        internal static string GreatVerified {
            get {
                return ResourceManager.GetString("GreatVerified", resourceCulture);
            }
        }
        
        internal static string GroupDeletedObjects {
            get {
                return ResourceManager.GetString("GroupDeletedObjects", resourceCulture);
            }
        }
        
        internal static string GroupDeletedObjectsTooltip {
            get {
                return ResourceManager.GetString("GroupDeletedObjectsTooltip", resourceCulture);
            }
        }
        
        internal static string GroupUdfsByNamespaceCaption {
            get {
                return ResourceManager.GetString("GroupUdfsByNamespaceCaption", resourceCulture);
            }
        }
        
        internal static string GroupUdfsByNamespaceTipText {
            get {
                return ResourceManager.GetString("GroupUdfsByNamespaceTipText", resourceCulture);
            }
        }
        
        internal static string HandleCharacterDeletion {
            get {
                return ResourceManager.GetString("HandleCharacterDeletion", resourceCulture);
            }
        }
        
        internal static string HandleModelUnloadedEventFailedMessage {
            get {
                return ResourceManager.GetString("HandleModelUnloadedEventFailedMessage", resourceCulture);
            }
        }
        
        internal static string HelpCategoryName {
            get {
                return ResourceManager.GetString("HelpCategoryName", resourceCulture);
            }
        }
        
        internal static string HelpImproveByCollectingAnonymousUsageData {
            get {
                return ResourceManager.GetString("HelpImproveByCollectingAnonymousUsageData", resourceCulture);
            }
        }
        
        internal static string HelpImproveByCollectingAnonymousUsageDataTooltip {
            get {
                return ResourceManager.GetString("HelpImproveByCollectingAnonymousUsageDataTooltip", resourceCulture);
            }
        }
        
        internal static string HelpMenuAboutWelriTiaCaption {
            get {
                return ResourceManager.GetString("HelpMenuAboutWelriTiaCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuCommunitySupportCaption {
            get {
                return ResourceManager.GetString("HelpMenuCommunitySupportCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuCommunitySupportTipText {
            get {
                return ResourceManager.GetString("HelpMenuCommunitySupportTipText", resourceCulture);
            }
        }
        
        internal static string HelpMenuDedicatedSupportCaption {
            get {
                return ResourceManager.GetString("HelpMenuDedicatedSupportCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuDedicatedSupportTipText {
            get {
                return ResourceManager.GetString("HelpMenuDedicatedSupportTipText", resourceCulture);
            }
        }
        
        internal static string HelpMenuOnboardingGuideCaption {
            get {
                return ResourceManager.GetString("HelpMenuOnboardingGuideCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuOnboardingGuideTipText {
            get {
                return ResourceManager.GetString("HelpMenuOnboardingGuideTipText", resourceCulture);
            }
        }
        
        internal static string HelpMenuOnlineDocumentationCaption {
            get {
                return ResourceManager.GetString("HelpMenuOnlineDocumentationCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuOnlineDocumentationTipText {
            get {
                return ResourceManager.GetString("HelpMenuOnlineDocumentationTipText", resourceCulture);
            }
        }
        
        internal static string HelpMenuWhatsNewCaption {
            get {
                return ResourceManager.GetString("HelpMenuWhatsNewCaption", resourceCulture);
            }
        }
        
        internal static string HelpMenuWhatsNewTipText {
            get {
                return ResourceManager.GetString("HelpMenuWhatsNewTipText", resourceCulture);
            }
        }
        
        internal static string HideAutoDateTimeWarnings {
            get {
                return ResourceManager.GetString("HideAutoDateTimeWarnings", resourceCulture);
            }
        }
        
        internal static string HideAutoDateTimeWarningsTooltip {
            get {
                return ResourceManager.GetString("HideAutoDateTimeWarningsTooltip", resourceCulture);
            }
        }
        
        internal static string HideBandMenuItem {
            get {
                return ResourceManager.GetString("HideBandMenuItem", resourceCulture);
            }
        }
        
        internal static string HideColumnMenuItem {
            get {
                return ResourceManager.GetString("HideColumnMenuItem", resourceCulture);
            }
        }
        
        internal static string HideInactiveMenus {
            get {
                return ResourceManager.GetString("HideInactiveMenus", resourceCulture);
            }
        }
        
        internal static string HideInactiveToolbars {
            get {
                return ResourceManager.GetString("HideInactiveToolbars", resourceCulture);
            }
        }
        
        internal static string HideInAllPerspectives {
            get {
                return ResourceManager.GetString("HideInAllPerspectives", resourceCulture);
            }
        }
        
        internal static string HideValue {
            get {
                return ResourceManager.GetString("HideValue", resourceCulture);
            }
        }
        
        internal static string HideVersionNumber {
            get {
                return ResourceManager.GetString("HideVersionNumber", resourceCulture);
            }
        }
        
        internal static string HideVersionNumberTooltip {
            get {
                return ResourceManager.GetString("HideVersionNumberTooltip", resourceCulture);
            }
        }
        
        internal static string Hierarchy {
            get {
                return ResourceManager.GetString("Hierarchy", resourceCulture);
            }
        }
        
        internal static string HierSizeColumnTooltip {
            get {
                return ResourceManager.GetString("HierSizeColumnTooltip", resourceCulture);
            }
        }
        
        internal static string HighlightRelationships {
            get {
                return ResourceManager.GetString("HighlightRelationships", resourceCulture);
            }
        }
        
        internal static string HighlightRelationshipsTooltip {
            get {
                return ResourceManager.GetString("HighlightRelationshipsTooltip", resourceCulture);
            }
        }
        
        internal static string Hyphens {
            get {
                return ResourceManager.GetString("Hyphens", resourceCulture);
            }
        }
        
        internal static string IdCannotBeBlankMessage {
            get {
                return ResourceManager.GetString("IdCannotBeBlankMessage", resourceCulture);
            }
        }
        
        internal static string IdentifyingLocalInstances {
            get {
                return ResourceManager.GetString("IdentifyingLocalInstances", resourceCulture);
            }
        }
        
        internal static string IgnoreColumnDataTypeChanges {
            get {
                return ResourceManager.GetString("IgnoreColumnDataTypeChanges", resourceCulture);
            }
        }
        
        internal static string IgnoreColumnDataTypeChangesTooltip {
            get {
                return ResourceManager.GetString("IgnoreColumnDataTypeChangesTooltip", resourceCulture);
            }
        }
        
        internal static string IgnoreColumnDescriptionChanges {
            get {
                return ResourceManager.GetString("IgnoreColumnDescriptionChanges", resourceCulture);
            }
        }
        
        internal static string IgnoreColumnDescriptionChangesTooltip {
            get {
                return ResourceManager.GetString("IgnoreColumnDescriptionChangesTooltip", resourceCulture);
            }
        }
        
        internal static string IgnoreDataSources {
            get {
                return ResourceManager.GetString("IgnoreDataSources", resourceCulture);
            }
        }
        
        internal static string IgnoreDecimalToFloatingPointChanges {
            get {
                return ResourceManager.GetString("IgnoreDecimalToFloatingPointChanges", resourceCulture);
            }
        }
        
        internal static string IgnoreDecimalToFloatingPointChangesTooltip {
            get {
                return ResourceManager.GetString("IgnoreDecimalToFloatingPointChangesTooltip", resourceCulture);
            }
        }
        
        internal static string IgnoreIncrementalRefreshPartitions {
            get {
                return ResourceManager.GetString("IgnoreIncrementalRefreshPartitions", resourceCulture);
            }
        }
        
        internal static string IgnoreIncrementalRefreshPartitionsTooltip {
            get {
                return ResourceManager.GetString("IgnoreIncrementalRefreshPartitionsTooltip", resourceCulture);
            }
        }
        
        internal static string IgnoreInferredObjects {
            get {
                return ResourceManager.GetString("IgnoreInferredObjects", resourceCulture);
            }
        }
        
        internal static string IgnoreInferredProperties {
            get {
                return ResourceManager.GetString("IgnoreInferredProperties", resourceCulture);
            }
        }
        
        internal static string IgnoreLineageTags {
            get {
                return ResourceManager.GetString("IgnoreLineageTags", resourceCulture);
            }
        }
        
        internal static string IgnoreLinguisticMetadata {
            get {
                return ResourceManager.GetString("IgnoreLinguisticMetadata", resourceCulture);
            }
        }
        
        internal static string IgnoreModelRoleMembers {
            get {
                return ResourceManager.GetString("IgnoreModelRoleMembers", resourceCulture);
            }
        }
        
        internal static string IgnoreModelRoles {
            get {
                return ResourceManager.GetString("IgnoreModelRoles", resourceCulture);
            }
        }
        
        internal static string IgnoreNewColumnImports {
            get {
                return ResourceManager.GetString("IgnoreNewColumnImports", resourceCulture);
            }
        }
        
        internal static string IgnoreNewColumnImportsTooltip {
            get {
                return ResourceManager.GetString("IgnoreNewColumnImportsTooltip", resourceCulture);
            }
        }
        
        internal static string IgnorePartitions {
            get {
                return ResourceManager.GetString("IgnorePartitions", resourceCulture);
            }
        }
        
        internal static string IgnorePrivacySettings {
            get {
                return ResourceManager.GetString("IgnorePrivacySettings", resourceCulture);
            }
        }
        
        internal static string IgnorePrivacySettingsTooltip {
            get {
                return ResourceManager.GetString("IgnorePrivacySettingsTooltip", resourceCulture);
            }
        }
        
        internal static string IgnoreRefreshPolicyPartitions {
            get {
                return ResourceManager.GetString("IgnoreRefreshPolicyPartitions", resourceCulture);
            }
        }
        
        internal static string IgnoreSharedExpressions {
            get {
                return ResourceManager.GetString("IgnoreSharedExpressions", resourceCulture);
            }
        }
        
        internal static string IgnoreTimestamps {
            get {
                return ResourceManager.GetString("IgnoreTimestamps", resourceCulture);
            }
        }
        
        internal static string Impact {
            get {
                return ResourceManager.GetString("Impact", resourceCulture);
            }
        }
        
        internal static string ImpactTooltip {
            get {
                return ResourceManager.GetString("ImpactTooltip", resourceCulture);
            }
        }
        
        internal static string ImpersonationCredentialsTitle {
            get {
                return ResourceManager.GetString("ImpersonationCredentialsTitle", resourceCulture);
            }
        }
        
        internal static string ImpersonationCustomDataTooltip {
            get {
                return ResourceManager.GetString("ImpersonationCustomDataTooltip", resourceCulture);
            }
        }
        
        internal static string ImpersonationTypeAnonymous {
            get {
                return ResourceManager.GetString("ImpersonationTypeAnonymous", resourceCulture);
            }
        }
        
        internal static string ImportColumn {
            get {
                return ResourceManager.GetString("ImportColumn", resourceCulture);
            }
        }
        
        internal static string ImportingTablesWaitText {
            get {
                return ResourceManager.GetString("ImportingTablesWaitText", resourceCulture);
            }
        }
    }
}
