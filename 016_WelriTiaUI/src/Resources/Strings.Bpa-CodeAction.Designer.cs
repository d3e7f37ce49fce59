namespace WelriTia.UI.Resources {
    internal partial class Strings {
        /// <summary>
        /// Each property here is a read-only lookup. It calls ResourceManager.GetString with its
        /// own key and resourceCulture on every access, and keeps no copy. So a text read after the
        /// culture changes comes from the new culture, while a caller that stored an earlier result
        /// still holds the old text. When resourceCulture is null, GetString uses the calling
        /// thread's current UI culture. A key missing from that culture falls back through the
        /// parent cultures to the neutral resources. If no culture holds the key at all, the getter
        /// returns null instead of throwing, and callers that format or display the result get that
        /// null. The properties are sorted alphabetically by key, and that order has no effect on
        /// lookup.
        /// </summary>
        internal static string BpaCouldNotApplyFix {
            get {
                return ResourceManager.GetString("BpaCouldNotApplyFix", resourceCulture);
            }
        }
        /// <summary>
        /// The literal passed to GetString is the resource name and matches the property name
        /// exactly. Renaming the property leaves the lookup unchanged, but changing the literal
        /// without also changing the resource entry makes the getter fall through to null.
        /// </summary>
        internal static string BpaCSharpScriptCaption {
            get {
                return ResourceManager.GetString("BpaCSharpScriptCaption", resourceCulture);
            }
        }
        /// <summary>
        /// BpaDisableAll and BpaEnableAll are separate entries. A culture that translates only one
        /// of them shows the other in the fallback language, even though the two texts usually
        /// appear side by side.
        /// </summary>
        internal static string BpaDisableAll {
            get {
                return ResourceManager.GetString("BpaDisableAll", resourceCulture);
            }
        }
        internal static string BpaEnableAll {
            get {
                return ResourceManager.GetString("BpaEnableAll", resourceCulture);
            }
        }
        /// <summary>
        /// The fix texts below are separate entries: BpaFixForRule, BpaFixingBpaIssues and
        /// BpaCouldNotApplyFix (above). Editing one changes only the places that read that
        /// property.
        /// </summary>
        internal static string BpaFixForRule {
            get {
                return ResourceManager.GetString("BpaFixForRule", resourceCulture);
            }
        }
        internal static string BpaFixingBpaIssues {
            get {
                return ResourceManager.GetString("BpaFixingBpaIssues", resourceCulture);
            }
        }
        internal static string BpaIgnoreBpaRules {
            get {
                return ResourceManager.GetString("BpaIgnoreBpaRules", resourceCulture);
            }
        }
        internal static string BpaInvalidRuleId {
            get {
                return ResourceManager.GetString("BpaInvalidRuleId", resourceCulture);
            }
        }
        internal static string BpaPotentiallyMaliciousWarning {
            get {
                return ResourceManager.GetString("BpaPotentiallyMaliciousWarning", resourceCulture);
            }
        }
        /// <summary>
        /// BpaRuleError and BpRuleError further down use different keys. Each resolves on its own,
        /// so changing the text of one leaves the other as it was.
        /// </summary>
        internal static string BpaRuleError {
            get {
                return ResourceManager.GetString("BpaRuleError", resourceCulture);
            }
        }
        internal static string BpaRuleIdReservedMessage {
            get {
                return ResourceManager.GetString("BpaRuleIdReservedMessage", resourceCulture);
            }
        }
        /// <summary>
        /// This key starts with upper-case "BPA", unlike the Bpa keys around it. ResourceManager
        /// compares names case-sensitively by default, so the literal has to keep the casing its
        /// resource entry uses.
        /// </summary>
        internal static string BPARuleManagement {
            get {
                return ResourceManager.GetString("BPARuleManagement", resourceCulture);
            }
        }
        internal static string BpaRuleSeverityTooltip {
            get {
                return ResourceManager.GetString("BpaRuleSeverityTooltip", resourceCulture);
            }
        }
        internal static string BpaStatusMessage {
            get {
                return ResourceManager.GetString("BpaStatusMessage", resourceCulture);
            }
        }
        /// <summary>
        /// This is a separate entry from BpaRuleError, not another name for it. Both can be read in
        /// the same screen and still differ per culture.
        /// </summary>
        internal static string BpRuleError {
            get {
                return ResourceManager.GetString("BpRuleError", resourceCulture);
            }
        }
        internal static string BpRuleObjectCount {
            get {
                return ResourceManager.GetString("BpRuleObjectCount", resourceCulture);
            }
        }
        internal static string BrowseRowContextIterator {
            get {
                return ResourceManager.GetString("BrowseRowContextIterator", resourceCulture);
            }
        }
        internal static string BrowseServer {
            get {
                return ResourceManager.GetString("BrowseServer", resourceCulture);
            }
        }
        /// <summary>
        /// The build-number texts are four independent entries: footer, plain info, latest, and
        /// with an available build. The getters choose no variant; the caller decides which one
        /// fits.
        /// </summary>
        internal static string BuildNumberFooter {
            get {
                return ResourceManager.GetString("BuildNumberFooter", resourceCulture);
            }
        }
        internal static string BuildNumberInfo {
            get {
                return ResourceManager.GetString("BuildNumberInfo", resourceCulture);
            }
        }
        internal static string BuildNumberInfoLatest {
            get {
                return ResourceManager.GetString("BuildNumberInfoLatest", resourceCulture);
            }
        }
        internal static string BuildNumberInfoWithAvailableBuild {
            get {
                return ResourceManager.GetString("BuildNumberInfoWithAvailableBuild", resourceCulture);
            }
        }
        internal static string BulletPoint {
            get {
                return ResourceManager.GetString("BulletPoint", resourceCulture);
            }
        }
        internal static string BypassList {
            get {
                return ResourceManager.GetString("BypassList", resourceCulture);
            }
        }
        internal static string BypassOnLocal {
            get {
                return ResourceManager.GetString("BypassOnLocal", resourceCulture);
            }
        }
        /// <summary>
        /// Calculate and the CalculateRefresh family below are separate keys. A caption changed for
        /// one refresh target does not carry over to the model, table or calculate-only variants.
        /// </summary>
        internal static string Calculate {
            get {
                return ResourceManager.GetString("Calculate", resourceCulture);
            }
        }
        internal static string CalculatedColumn {
            get {
                return ResourceManager.GetString("CalculatedColumn", resourceCulture);
            }
        }
        internal static string CalculatedColumnDescription {
            get {
                return ResourceManager.GetString("CalculatedColumnDescription", resourceCulture);
            }
        }
        internal static string CalculatedTable {
            get {
                return ResourceManager.GetString("CalculatedTable", resourceCulture);
            }
        }
        internal static string CalculatedTableDescription {
            get {
                return ResourceManager.GetString("CalculatedTableDescription", resourceCulture);
            }
        }
        /// <summary>
        /// The refresh captions for model, table and partition each have their own key under both
        /// the Calculate and Clear prefixes. A culture can translate some of them and fall back on
        /// the rest.
        /// </summary>
        internal static string CalculateOnlyRefresh {
            get {
                return ResourceManager.GetString("CalculateOnlyRefresh", resourceCulture);
            }
        }
        internal static string CalculateRefresh {
            get {
                return ResourceManager.GetString("CalculateRefresh", resourceCulture);
            }
        }
        internal static string CalculateRefreshModel {
            get {
                return ResourceManager.GetString("CalculateRefreshModel", resourceCulture);
            }
        }
        internal static string CalculateRefreshTable {
            get {
                return ResourceManager.GetString("CalculateRefreshTable", resourceCulture);
            }
        }
        internal static string CalculateTablesPluralized {
            get {
                return ResourceManager.GetString("CalculateTablesPluralized", resourceCulture);
            }
        }
        internal static string CalculationGroup {
            get {
                return ResourceManager.GetString("CalculationGroup", resourceCulture);
            }
        }
        internal static string CalculationGroupDescription {
            get {
                return ResourceManager.GetString("CalculationGroupDescription", resourceCulture);
            }
        }
        /// <summary>
        /// This is a caption/message pair. Each half resolves through its own culture fallback, so
        /// a culture that holds only one of the two keys shows a dialog with a translated title and
        /// a fallback-language body, or the reverse. The same applies to the other Caption/Message,
        /// Title/Message and name/Description pairs in this class.
        /// </summary>
        internal static string CalculationGroupsNotSupported {
            get {
                return ResourceManager.GetString("CalculationGroupsNotSupported", resourceCulture);
            }
        }
        internal static string CalculationGroupsNotSupportedMessage {
            get {
                return ResourceManager.GetString("CalculationGroupsNotSupportedMessage", resourceCulture);
            }
        }
        internal static string CalculationItem {
            get {
                return ResourceManager.GetString("CalculationItem", resourceCulture);
            }
        }
        internal static string CalculationItemCaption {
            get {
                return ResourceManager.GetString("CalculationItemCaption", resourceCulture);
            }
        }
        internal static string CalculationItemDescription {
            get {
                return ResourceManager.GetString("CalculationItemDescription", resourceCulture);
            }
        }
        internal static string CalculationItemIssuesTooltip {
            get {
                return ResourceManager.GetString("CalculationItemIssuesTooltip", resourceCulture);
            }
        }
        internal static string CalculationItemNotFound {
            get {
                return ResourceManager.GetString("CalculationItemNotFound", resourceCulture);
            }
        }
        internal static string CalculationItemNotFoundDetails {
            get {
                return ResourceManager.GetString("CalculationItemNotFoundDetails", resourceCulture);
            }
        }
        internal static string Calendar {
            get {
                return ResourceManager.GetString("Calendar", resourceCulture);
            }
        }
        internal static string CalendarBaseName {
            get {
                return ResourceManager.GetString("CalendarBaseName", resourceCulture);
            }
        }
        internal static string CalendarChangesUndoAction {
            get {
                return ResourceManager.GetString("CalendarChangesUndoAction", resourceCulture);
            }
        }
        internal static string CalendarCompatibilityLevelWarning {
            get {
                return ResourceManager.GetString("CalendarCompatibilityLevelWarning", resourceCulture);
            }
        }
        internal static string CalendarDeleteFailed {
            get {
                return ResourceManager.GetString("CalendarDeleteFailed", resourceCulture);
            }
        }
        internal static string CalendarDescription {
            get {
                return ResourceManager.GetString("CalendarDescription", resourceCulture);
            }
        }
        internal static string CalendarEditorInitializationFailed {
            get {
                return ResourceManager.GetString("CalendarEditorInitializationFailed", resourceCulture);
            }
        }
        internal static string CalendarEditorViewCaption {
            get {
                return ResourceManager.GetString("CalendarEditorViewCaption", resourceCulture);
            }
        }
        /// <summary>
        /// This validation text is one of several calendar checks, each with its own key. A message
        /// shown for one failed rule never comes from another rule's entry.
        /// </summary>
        internal static string CalendarHasTimeUnitMappingsButNoTableValidationMessage {
            get {
                return ResourceManager.GetString("CalendarHasTimeUnitMappingsButNoTableValidationMessage", resourceCulture);
            }
        }
        internal static string CalendarLoadFromModelFailed {
            get {
                return ResourceManager.GetString("CalendarLoadFromModelFailed", resourceCulture);
            }
        }
        internal static string CalendarMustHaveNameValidationMessage {
            get {
                return ResourceManager.GetString("CalendarMustHaveNameValidationMessage", resourceCulture);
            }
        }
        internal static string CalendarNotFoundMessage {
            get {
                return ResourceManager.GetString("CalendarNotFoundMessage", resourceCulture);
            }
        }
        internal static string CalendarRenameFailed {
            get {
                return ResourceManager.GetString("CalendarRenameFailed", resourceCulture);
            }
        }
        internal static string CalendarRequiresCompatibilityLevelMessage {
            get {
                return ResourceManager.GetString("CalendarRequiresCompatibilityLevelMessage", resourceCulture);
            }
        }
        internal static string CalendarTableChangeFailed {
            get {
                return ResourceManager.GetString("CalendarTableChangeFailed", resourceCulture);
            }
        }
        internal static string CalendarWithNameAlreadyExistsMessage {
            get {
                return ResourceManager.GetString("CalendarWithNameAlreadyExistsMessage", resourceCulture);
            }
        }
        /// <summary>
        /// Tooltip texts are read from their own keys, apart from the captions they explain. A
        /// missing tooltip entry yields null even when the caption itself resolves.
        /// </summary>
        internal static string CalltipsModeTooltip {
            get {
                return ResourceManager.GetString("CalltipsModeTooltip", resourceCulture);
            }
        }
        internal static string CamelCase {
            get {
                return ResourceManager.GetString("CamelCase", resourceCulture);
            }
        }
        /// <summary>
        /// Many dialogs can read this one generic entry. Changing its text in any culture changes
        /// every place that uses this property.
        /// </summary>
        internal static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        internal static string CannotCreateCalendarTableNotFoundMessage {
            get {
                return ResourceManager.GetString("CannotCreateCalendarTableNotFoundMessage", resourceCulture);
            }
        }
        internal static string CannotDeleteObject {
            get {
                return ResourceManager.GetString("CannotDeleteObject", resourceCulture);
            }
        }
        internal static string CannotLoadDaxQueryFileMessage {
            get {
                return ResourceManager.GetString("CannotLoadDaxQueryFileMessage", resourceCulture);
            }
        }
        internal static string CannotLoadDaxScriptFileMessage {
            get {
                return ResourceManager.GetString("CannotLoadDaxScriptFileMessage", resourceCulture);
            }
        }
        internal static string CannotLoadDiagramFileMessage {
            get {
                return ResourceManager.GetString("CannotLoadDiagramFileMessage", resourceCulture);
            }
        }
        internal static string CannotMoveCalendarTableNotFoundMessage {
            get {
                return ResourceManager.GetString("CannotMoveCalendarTableNotFoundMessage", resourceCulture);
            }
        }
        internal static string CannotOpenPivotGridMessage {
            get {
                return ResourceManager.GetString("CannotOpenPivotGridMessage", resourceCulture);
            }
        }
        /// <summary>
        /// This key and the other CannotCreate and CannotMove calendar messages are separate
        /// entries. Only the message for the failed step is read, never a shared one.
        /// </summary>
        internal static string CannotUpdateCalendarTableCannotBeEmptyMessage {
            get {
                return ResourceManager.GetString("CannotUpdateCalendarTableCannotBeEmptyMessage", resourceCulture);
            }
        }
        internal static string CanOnlyPreviewTableDataWhenConnectedError {
            get {
                return ResourceManager.GetString("CanOnlyPreviewTableDataWhenConnectedError", resourceCulture);
            }
        }
        /// <summary>
        /// This title pairs with the Message key on the next property. Both must exist in a culture
        /// for the dialog to appear fully in that language.
        /// </summary>
        internal static string CantConvertExistingTableToCalculationGroup {
            get {
                return ResourceManager.GetString("CantConvertExistingTableToCalculationGroup", resourceCulture);
            }
        }
        internal static string CantConvertExistingTableToCalculationGroupMessage {
            get {
                return ResourceManager.GetString("CantConvertExistingTableToCalculationGroupMessage", resourceCulture);
            }
        }
        internal static string CantCreateCalculatedColumn {
            get {
                return ResourceManager.GetString("CantCreateCalculatedColumn", resourceCulture);
            }
        }
        internal static string CantCreateCalculatedColumnMessage {
            get {
                return ResourceManager.GetString("CantCreateCalculatedColumnMessage", resourceCulture);
            }
        }
        internal static string CantCreateCalculatedTable {
            get {
                return ResourceManager.GetString("CantCreateCalculatedTable", resourceCulture);
            }
        }
        internal static string CantCreateCalculatedTableMessage {
            get {
                return ResourceManager.GetString("CantCreateCalculatedTableMessage", resourceCulture);
            }
        }
        /// <summary>
        /// The imported column, imported table and property texts each come as their own title and
        /// message pair. Six separate keys back these three dialogs.
        /// </summary>
        internal static string CantModifyImportedColumn {
            get {
                return ResourceManager.GetString("CantModifyImportedColumn", resourceCulture);
            }
        }
        internal static string CantModifyImportedColumnMessage {
            get {
                return ResourceManager.GetString("CantModifyImportedColumnMessage", resourceCulture);
            }
        }
        internal static string CantModifyImportedTable {
            get {
                return ResourceManager.GetString("CantModifyImportedTable", resourceCulture);
            }
        }
        internal static string CantModifyImportedTableMessage {
            get {
                return ResourceManager.GetString("CantModifyImportedTableMessage", resourceCulture);
            }
        }
        internal static string CantModifyProperty {
            get {
                return ResourceManager.GetString("CantModifyProperty", resourceCulture);
            }
        }
        internal static string CantModifyPropertyMessage {
            get {
                return ResourceManager.GetString("CantModifyPropertyMessage", resourceCulture);
            }
        }
        internal static string CapitalizeFirstLetterOnly {
            get {
                return ResourceManager.GetString("CapitalizeFirstLetterOnly", resourceCulture);
            }
        }
        /// <summary>
        /// This tooltip has no paired caption key here. Its text stands alone wherever the caller
        /// places it.
        /// </summary>
        internal static string CardinalityColumnTooltip {
            get {
                return ResourceManager.GetString("CardinalityColumnTooltip", resourceCulture);
            }
        }
        internal static string Cases {
            get {
                return ResourceManager.GetString("Cases", resourceCulture);
            }
        }
        internal static string CasingsAndQuotes {
            get {
                return ResourceManager.GetString("CasingsAndQuotes", resourceCulture);
            }
        }
        internal static string CasingStyle {
            get {
                return ResourceManager.GetString("CasingStyle", resourceCulture);
            }
        }
        internal static string CasingStyleTooltip {
            get {
                return ResourceManager.GetString("CasingStyleTooltip", resourceCulture);
            }
        }
        /// <summary>
        /// In this pair the Message key comes before the Title key only because of alphabetical
        /// order. Callers fetch them independently, and which one is used first does not matter for
        /// the lookup.
        /// </summary>
        internal static string ChangeConflictMessage {
            get {
                return ResourceManager.GetString("ChangeConflictMessage", resourceCulture);
            }
        }
        internal static string ChangeConflictTitle {
            get {
                return ResourceManager.GetString("ChangeConflictTitle", resourceCulture);
            }
        }
        /// <summary>
        /// ChangeLicenseKey and CheckingLicenseMessage further down are interface texts only. No
        /// key value is read or passed through these getters.
        /// </summary>
        internal static string ChangeLicenseKey {
            get {
                return ResourceManager.GetString("ChangeLicenseKey", resourceCulture);
            }
        }
        internal static string ChatDisplaySettingsLabel {
            get {
                return ResourceManager.GetString("ChatDisplaySettingsLabel", resourceCulture);
            }
        }
        /// <summary>
        /// The update-check settings each have a label and a tooltip as separate entries. Changing
        /// one text leaves its partner untouched.
        /// </summary>
        internal static string CheckForKbUpdatesLabel {
            get {
                return ResourceManager.GetString("CheckForKbUpdatesLabel", resourceCulture);
            }
        }
        internal static string CheckForKbUpdatesTooltip {
            get {
                return ResourceManager.GetString("CheckForKbUpdatesTooltip", resourceCulture);
            }
        }
        internal static string CheckForUpdatesButton {
            get {
                return ResourceManager.GetString("CheckForUpdatesButton", resourceCulture);
            }
        }
        internal static string CheckForUpdatesButtonTooltip {
            get {
                return ResourceManager.GetString("CheckForUpdatesButtonTooltip", resourceCulture);
            }
        }
        internal static string CheckForUpdatesOnStartup {
            get {
                return ResourceManager.GetString("CheckForUpdatesOnStartup", resourceCulture);
            }
        }
        internal static string CheckForUpdatesOnStartupTooltip {
            get {
                return ResourceManager.GetString("CheckForUpdatesOnStartupTooltip", resourceCulture);
            }
        }
        internal static string CheckingLicenseMessage {
            get {
                return ResourceManager.GetString("CheckingLicenseMessage", resourceCulture);
            }
        }
        internal static string ChooseAiProvider {
            get {
                return ResourceManager.GetString("ChooseAiProvider", resourceCulture);
            }
        }
        internal static string ChooseCultureCaption {
            get {
                return ResourceManager.GetString("ChooseCultureCaption", resourceCulture);
            }
        }
        /// <summary>
        /// The ChooseX ForSchemaUpdate prompts each use their own key per source kind. Adding a new
        /// source kind needs its own property and resource entry rather than reusing one of these.
        /// </summary>
        internal static string ChooseFabricItemForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseFabricItemForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseFileFormat {
            get {
                return ResourceManager.GetString("ChooseFileFormat", resourceCulture);
            }
        }
        internal static string ChooseFileFormatText {
            get {
                return ResourceManager.GetString("ChooseFileFormatText", resourceCulture);
            }
        }
        internal static string ChooseFolder {
            get {
                return ResourceManager.GetString("ChooseFolder", resourceCulture);
            }
        }
        internal static string ChooseItem {
            get {
                return ResourceManager.GetString("ChooseItem", resourceCulture);
            }
        }
        internal static string ChooseLakehouseForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseLakehouseForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseMirroredDatabaseForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseMirroredDatabaseForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseObjectContextMenuHint {
            get {
                return ResourceManager.GetString("ChooseObjectContextMenuHint", resourceCulture);
            }
        }
        internal static string ChooseObjectShortcutHint {
            get {
                return ResourceManager.GetString("ChooseObjectShortcutHint", resourceCulture);
            }
        }
        internal static string ChooseOdbcSource {
            get {
                return ResourceManager.GetString("ChooseOdbcSource", resourceCulture);
            }
        }
        internal static string ChooseOdbcSourceForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseOdbcSourceForSchemaUpdate", resourceCulture);
            }
        }
        /// <summary>
        /// This is a message/title pair for one prompt. Each half falls back on its own when a
        /// culture lacks it.
        /// </summary>
        internal static string ChoosePartitionSourceMessage {
            get {
                return ResourceManager.GetString("ChoosePartitionSourceMessage", resourceCulture);
            }
        }
        internal static string ChoosePartitionSourceTitle {
            get {
                return ResourceManager.GetString("ChoosePartitionSourceTitle", resourceCulture);
            }
        }
        internal static string ChoosePowerBIWorkspaceForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChoosePowerBIWorkspaceForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseSQLDatabaseForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseSQLDatabaseForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseTranslationsFile {
            get {
                return ResourceManager.GetString("ChooseTranslationsFile", resourceCulture);
            }
        }
        internal static string ChooseWarehouseForSchemaUpdate {
            get {
                return ResourceManager.GetString("ChooseWarehouseForSchemaUpdate", resourceCulture);
            }
        }
        internal static string ChooseWithPlaceholder {
            get {
                return ResourceManager.GetString("ChooseWithPlaceholder", resourceCulture);
            }
        }
        internal static string ChooseWSDB {
            get {
                return ResourceManager.GetString("ChooseWSDB", resourceCulture);
            }
        }
        internal static string ClassicLayoutCaption {
            get {
                return ResourceManager.GetString("ClassicLayoutCaption", resourceCulture);
            }
        }
        internal static string CleanupOrphanedTracesButton {
            get {
                return ResourceManager.GetString("CleanupOrphanedTracesButton", resourceCulture);
            }
        }
        internal static string CleanupOrphanedTracesTooltip {
            get {
                return ResourceManager.GetString("CleanupOrphanedTracesTooltip", resourceCulture);
            }
        }
        /// <summary>
        /// This is a generic entry reused across screens. Its text affects every caller, not just
        /// one list or filter.
        /// </summary>
        internal static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        /// <summary>
        /// Each recent-items list has its own clear text and its own tooltip key: all items, files,
        /// models and servers. None of them falls back to another list's entry.
        /// </summary>
        internal static string ClearAllRecentItemsText {
            get {
                return ResourceManager.GetString("ClearAllRecentItemsText", resourceCulture);
            }
        }
        internal static string ClearAllRefresh {
            get {
                return ResourceManager.GetString("ClearAllRefresh", resourceCulture);
            }
        }
        internal static string ClearAllWatches {
            get {
                return ResourceManager.GetString("ClearAllWatches", resourceCulture);
            }
        }
        /// <summary>
        /// This is a prompt message/title pair for clearing watches. Both are separate from the
        /// ClearAllWatches button caption above.
        /// </summary>
        internal static string ClearAllWatchesPromptMessage {
            get {
                return ResourceManager.GetString("ClearAllWatchesPromptMessage", resourceCulture);
            }
        }
        internal static string ClearAllWatchesPromptTitle {
            get {
                return ResourceManager.GetString("ClearAllWatchesPromptTitle", resourceCulture);
            }
        }
        internal static string ClearFilter {
            get {
                return ResourceManager.GetString("ClearFilter", resourceCulture);
            }
        }
        /// <summary>
        /// This is another message/title pair. A culture missing either key shows that half in the
        /// fallback language.
        /// </summary>
        internal static string ClearModelDataMessage {
            get {
                return ResourceManager.GetString("ClearModelDataMessage", resourceCulture);
            }
        }
        internal static string ClearModelDataTitle {
            get {
                return ResourceManager.GetString("ClearModelDataTitle", resourceCulture);
            }
        }
        internal static string ClearRecentFilesButtonTooltip {
            get {
                return ResourceManager.GetString("ClearRecentFilesButtonTooltip", resourceCulture);
            }
        }
        internal static string ClearRecentFilesText {
            get {
                return ResourceManager.GetString("ClearRecentFilesText", resourceCulture);
            }
        }
        internal static string ClearRecentItemsButtonTooltip {
            get {
                return ResourceManager.GetString("ClearRecentItemsButtonTooltip", resourceCulture);
            }
        }
        internal static string ClearRecentModelButtonTooltip {
            get {
                return ResourceManager.GetString("ClearRecentModelButtonTooltip", resourceCulture);
            }
        }
        internal static string ClearRecentModelsText {
            get {
                return ResourceManager.GetString("ClearRecentModelsText", resourceCulture);
            }
        }
        internal static string ClearRecentServersButtonTooltip {
            get {
                return ResourceManager.GetString("ClearRecentServersButtonTooltip", resourceCulture);
            }
        }
        internal static string ClearRecentServersText {
            get {
                return ResourceManager.GetString("ClearRecentServersText", resourceCulture);
            }
        }
        internal static string ClearRefresh {
            get {
                return ResourceManager.GetString("ClearRefresh", resourceCulture);
            }
        }
        internal static string ClearRefreshModel {
            get {
                return ResourceManager.GetString("ClearRefreshModel", resourceCulture);
            }
        }
        internal static string ClearRefreshPartition {
            get {
                return ResourceManager.GetString("ClearRefreshPartition", resourceCulture);
            }
        }
        internal static string ClearRefreshTable {
            get {
                return ResourceManager.GetString("ClearRefreshTable", resourceCulture);
            }
        }
        internal static string ClickToSignIn {
            get {
                return ResourceManager.GetString("ClickToSignIn", resourceCulture);
            }
        }
        internal static string ClickToSignInToPowerBIService {
            get {
                return ResourceManager.GetString("ClickToSignInToPowerBIService", resourceCulture);
            }
        }
        /// <summary>
        /// These entries return only the label texts shown next to the client id and secret fields.
        /// No credential value passes through these getters.
        /// </summary>
        internal static string ClientIdWithColon {
            get {
                return ResourceManager.GetString("ClientIdWithColon", resourceCulture);
            }
        }
        internal static string ClientSecretWithColon {
            get {
                return ResourceManager.GetString("ClientSecretWithColon", resourceCulture);
            }
        }
        internal static string ClipboardOperationsSection {
            get {
                return ResourceManager.GetString("ClipboardOperationsSection", resourceCulture);
            }
        }
        internal static string CloneRuleToCollection {
            get {
                return ResourceManager.GetString("CloneRuleToCollection", resourceCulture);
            }
        }
        /// <summary>
        /// The close-all and close-one actions each have a button text and a warning text under
        /// separate keys. Wording changed for one does not reach the other.
        /// </summary>
        internal static string CloseAllDocumentsButtonText {
            get {
                return ResourceManager.GetString("CloseAllDocumentsButtonText", resourceCulture);
            }
        }
        internal static string CloseAllDocumentsWarningMessage {
            get {
                return ResourceManager.GetString("CloseAllDocumentsWarningMessage", resourceCulture);
            }
        }
        internal static string CloseApplication {
            get {
                return ResourceManager.GetString("CloseApplication", resourceCulture);
            }
        }
        internal static string CloseDocumentButtonText {
            get {
                return ResourceManager.GetString("CloseDocumentButtonText", resourceCulture);
            }
        }
        internal static string CloseDocumentWarningMessage {
            get {
                return ResourceManager.GetString("CloseDocumentWarningMessage", resourceCulture);
            }
        }
        /// <summary>
        /// Each code action has a short name key and a matching Description key. Both are needed
        /// for a culture to show the action fully translated, because each resolves and falls back
        /// separately.
        /// </summary>
        internal static string CodeActionAddTableQualifier {
            get {
                return ResourceManager.GetString("CodeActionAddTableQualifier", resourceCulture);
            }
        }
        internal static string CodeActionAddTableQualifierDescription {
            get {
                return ResourceManager.GetString("CodeActionAddTableQualifierDescription", resourceCulture);
            }
        }
        /// <summary>
        /// This title and CodeActionInvokeForAllOccurences below are distinct entries. Both are
        /// read by exact name.
        /// </summary>
        internal static string CodeActionAllOccurrencesTitle {
            get {
                return ResourceManager.GetString("CodeActionAllOccurrencesTitle", resourceCulture);
            }
        }
        internal static string CodeActionAvoidCalculateShortcutSyntax {
            get {
                return ResourceManager.GetString("CodeActionAvoidCalculateShortcutSyntax", resourceCulture);
            }
        }
        internal static string CodeActionAvoidCalculateShortcutSyntaxDescription {
            get {
                return ResourceManager.GetString("CodeActionAvoidCalculateShortcutSyntaxDescription", resourceCulture);
            }
        }
        internal static string CodeActionConvertToScalarPredicate {
            get {
                return ResourceManager.GetString("CodeActionConvertToScalarPredicate", resourceCulture);
            }
        }
        internal static string CodeActionConvertToScalarPredicateDescription {
            get {
                return ResourceManager.GetString("CodeActionConvertToScalarPredicateDescription", resourceCulture);
            }
        }
        internal static string CodeActionInvertIf {
            get {
                return ResourceManager.GetString("CodeActionInvertIf", resourceCulture);
            }
        }
        internal static string CodeActionInvertIfDescription {
            get {
                return ResourceManager.GetString("CodeActionInvertIfDescription", resourceCulture);
            }
        }
        /// <summary>
        /// The literal must keep the exact spelling its resource entry has. Lookup matches the name
        /// character by character, and any change in the string alone makes the getter return null.
        /// </summary>
        internal static string CodeActionInvokeForAllOccurences {
            get {
                return ResourceManager.GetString("CodeActionInvokeForAllOccurences", resourceCulture);
            }
        }
        internal static string CodeActionMoveConstantAggToVariable {
            get {
                return ResourceManager.GetString("CodeActionMoveConstantAggToVariable", resourceCulture);
            }
        }
        internal static string CodeActionMoveConstantAggToVariableDescription {
            get {
                return ResourceManager.GetString("CodeActionMoveConstantAggToVariableDescription", resourceCulture);
            }
        }
        internal static string CodeActionPrefixExtensionColumn {
            get {
                return ResourceManager.GetString("CodeActionPrefixExtensionColumn", resourceCulture);
            }
        }
        internal static string CodeActionPrefixExtensionColumnDescription {
            get {
                return ResourceManager.GetString("CodeActionPrefixExtensionColumnDescription", resourceCulture);
            }
        }
        internal static string CodeActionPrefixVariable {
            get {
                return ResourceManager.GetString("CodeActionPrefixVariable", resourceCulture);
            }
        }
        internal static string CodeActionPrefixVariableDescription {
            get {
                return ResourceManager.GetString("CodeActionPrefixVariableDescription", resourceCulture);
            }
        }
        internal static string CodeActionRemoveAllUnusedVariables {
            get {
                return ResourceManager.GetString("CodeActionRemoveAllUnusedVariables", resourceCulture);
            }
        }
        internal static string CodeActionRemoveAllUnusedVariablesDescription {
            get {
                return ResourceManager.GetString("CodeActionRemoveAllUnusedVariablesDescription", resourceCulture);
            }
        }
        internal static string CodeActionRemoveSuperfluousCalculate {
            get {
                return ResourceManager.GetString("CodeActionRemoveSuperfluousCalculate", resourceCulture);
            }
        }
        internal static string CodeActionRemoveSuperfluousCalculateDescription {
            get {
                return ResourceManager.GetString("CodeActionRemoveSuperfluousCalculateDescription", resourceCulture);
            }
        }
        internal static string CodeActionRemoveTableQualifier {
            get {
                return ResourceManager.GetString("CodeActionRemoveTableQualifier", resourceCulture);
            }
        }
        internal static string CodeActionRemoveTableQualifierDescription {
            get {
                return ResourceManager.GetString("CodeActionRemoveTableQualifierDescription", resourceCulture);
            }
        }
        internal static string CodeActionRemoveUnnecessaryBlank {
            get {
                return ResourceManager.GetString("CodeActionRemoveUnnecessaryBlank", resourceCulture);
            }
        }
        internal static string CodeActionRemoveUnnecessaryBlankDescription {
            get {
                return ResourceManager.GetString("CodeActionRemoveUnnecessaryBlankDescription", resourceCulture);
            }
        }
        internal static string CodeActionRemoveUnusedVariable {
            get {
                return ResourceManager.GetString("CodeActionRemoveUnusedVariable", resourceCulture);
            }
        }
        internal static string CodeActionRemoveUnusedVariableDescription {
            get {
                return ResourceManager.GetString("CodeActionRemoveUnusedVariableDescription", resourceCulture);
            }
        }
        internal static string CodeActionReplaceIfErrorWithDivide {
            get {
                return ResourceManager.GetString("CodeActionReplaceIfErrorWithDivide", resourceCulture);
            }
        }
        internal static string CodeActionReplaceIfErrorWithDivideDescription {
            get {
                return ResourceManager.GetString("CodeActionReplaceIfErrorWithDivideDescription", resourceCulture);
            }
        }
        internal static string CodeActionReplaceIfWithDivide {
            get {
                return ResourceManager.GetString("CodeActionReplaceIfWithDivide", resourceCulture);
            }
        }
        internal static string CodeActionReplaceIfWithDivideDescription {
            get {
                return ResourceManager.GetString("CodeActionReplaceIfWithDivideDescription", resourceCulture);
            }
        }
        /// <summary>
        /// This caption has its own key apart from the scalar-predicate rewrite that follows. The
        /// two texts change independently.
        /// </summary>
        internal static string CodeActionRewriteTableFilterAsColumnFilters {
            get {
                return ResourceManager.GetString("CodeActionRewriteTableFilterAsColumnFilters", resourceCulture);
            }
        }
        internal static string CodeActionRewriteTableFilterAsScalarPredicate {
            get {
                return ResourceManager.GetString("CodeActionRewriteTableFilterAsScalarPredicate", resourceCulture);
            }
        }
        internal static string CodeActionRewriteTableFilterAsScalarPredicateDescription {
            get {
                return ResourceManager.GetString("CodeActionRewriteTableFilterAsScalarPredicateDescription", resourceCulture);
            }
        }
        internal static string CodeActionRewriteTotalXtd {
            get {
                return ResourceManager.GetString("CodeActionRewriteTotalXtd", resourceCulture);
            }
        }
        internal static string CodeActionRewriteTotalXtdDescription {
            get {
                return ResourceManager.GetString("CodeActionRewriteTotalXtdDescription", resourceCulture);
            }
        }
        internal static string CodeActionRewriteUsingFilter {
            get {
                return ResourceManager.GetString("CodeActionRewriteUsingFilter", resourceCulture);
            }
        }
        internal static string CodeActionRewriteUsingFilterDescription {
            get {
                return ResourceManager.GetString("CodeActionRewriteUsingFilterDescription", resourceCulture);
            }
        }
        internal static string CodeActionRewriteUsingX {
            get {
                return ResourceManager.GetString("CodeActionRewriteUsingX", resourceCulture);
            }
        }
        internal static string CodeActionRewriteUsingXDescription {
            get {
                return ResourceManager.GetString("CodeActionRewriteUsingXDescription", resourceCulture);
            }
        }
        /// <summary>
        /// This entry is the general heading for code actions and is separate from the individual
        /// action names and descriptions around it.
        /// </summary>
        internal static string CodeActions {
            get {
                return ResourceManager.GetString("CodeActions", resourceCulture);
            }
        }
        internal static string CodeActionSimplifyMultiVariableBlock {
            get {
                return ResourceManager.GetString("CodeActionSimplifyMultiVariableBlock", resourceCulture);
            }
        }
        internal static string CodeActionSimplifyMultiVariableBlockDescription {
            get {
                return ResourceManager.GetString("CodeActionSimplifyMultiVariableBlockDescription", resourceCulture);
            }
        }
        internal static string CodeActionSimplifyNegatedLogic {
            get {
                return ResourceManager.GetString("CodeActionSimplifyNegatedLogic", resourceCulture);
            }
        }
        internal static string CodeActionSimplifyNegatedLogicDescription {
            get {
                return ResourceManager.GetString("CodeActionSimplifyNegatedLogicDescription", resourceCulture);
            }
        }
    }
}
