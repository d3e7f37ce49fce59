namespace WelriTia.UI.Resources {
    using System;
    
    
    internal partial class Strings 
    {
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide calendars in treeview.
        /// </summary>
        internal static string TomExplorerToggleCalendarsTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleCalendarsTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changed objects only.
        /// </summary>
        internal static string TomExplorerToggleChangedOnlyCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleChangedOnlyCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show only changed objects in the treeview.
        /// </summary>
        internal static string TomExplorerToggleChangedOnlyTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleChangedOnlyTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Columns.
        /// </summary>
        internal static string TomExplorerToggleColumnsCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleColumnsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide data columns in treeview.
        /// </summary>
        internal static string TomExplorerToggleColumnsTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleColumnsTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display folders.
        /// </summary>
        internal static string TomExplorerToggleFoldersCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleFoldersCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Display objects inside folders, or show a flattened list of objects.
        /// </summary>
        internal static string TomExplorerToggleFoldersTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleFoldersTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hidden.
        /// </summary>
        internal static string TomExplorerToggleHiddenCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleHiddenCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide hidden objects in the treeview.
        /// </summary>
        internal static string TomExplorerToggleHiddenTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleHiddenTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hierarchies.
        /// </summary>
        internal static string TomExplorerToggleHierarchiesCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleHierarchiesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide hierarchies in treeview.
        /// </summary>
        internal static string TomExplorerToggleHierarchiesTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleHierarchiesTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Info variations.
        /// </summary>
        internal static string TomExplorerToggleInfoColumnsCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleInfoColumnsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide Info columns in treeview.
        /// </summary>
        internal static string TomExplorerToggleInfoColumnsTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleInfoColumnsTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Measures.
        /// </summary>
        internal static string TomExplorerToggleMeasuresCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleMeasuresCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide measures in treeview.
        /// </summary>
        internal static string TomExplorerToggleMeasuresTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleMeasuresTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partitions.
        /// </summary>
        internal static string TomExplorerTogglePartitionsCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerTogglePartitionsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide partitions in treeview.
        /// </summary>
        internal static string TomExplorerTogglePartitionsTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerTogglePartitionsTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Table groups.
        /// </summary>
        internal static string TomExplorerToggleTableGroupsCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleTableGroupsCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Show/hide table groups in the treeview.
        /// </summary>
        internal static string TomExplorerToggleTableGroupsTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerToggleTableGroupsTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation language(s).
        /// </summary>
        internal static string TomExplorerTranslationCaption
            {
            get {
                return ResourceManager.GetString("TomExplorerTranslationCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Browse/edit translations.
        /// </summary>
        internal static string TomExplorerTranslationTipText
            {
            get {
                return ResourceManager.GetString("TomExplorerTranslationTipText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX expression.
        /// </summary>
        internal static string TomExpressionColumnTooltip
            {
            get {
                return ResourceManager.GetString("TomExpressionColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Format string of a measure or calculated item.
        /// </summary>
        internal static string TomFormatStringColumnTooltip
            {
            get {
                return ResourceManager.GetString("TomFormatStringColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Name of the object.
        /// </summary>
        internal static string TomNameColumnTooltip
            {
            get {
                return ResourceManager.GetString("TomNameColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Expression.
        /// </summary>
        internal static string TomObjectPropertyExpression
            {
            get {
                return ResourceManager.GetString("TomObjectPropertyExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type of the object.
        /// </summary>
        internal static string TomObjectTypeColumnTooltip
            {
            get {
                return ResourceManager.GetString("TomObjectTypeColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any additional options that apply to a column.
        /// </summary>
        internal static string TomVertiPaqColumnTooltip
            {
            get {
                return ResourceManager.GetString("TomVertiPaqColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Any additional options that apply to a table.
        /// </summary>
        internal static string TomVertiPaqTableTooltip
            {
            get {
                return ResourceManager.GetString("TomVertiPaqTableTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Toolbars and menus.
        /// </summary>
        internal static string ToolbarsAndMenusSection
            {
            get {
                return ResourceManager.GetString("ToolbarsAndMenusSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string ToolsCategoryName
            {
            get {
                return ResourceManager.GetString("ToolsCategoryName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tools.
        /// </summary>
        internal static string ToolsMenuCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Customize...
        /// </summary>
        internal static string ToolsMenuCustomizeCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuCustomizeCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Deploy...
        /// </summary>
        internal static string ToolsMenuDeployCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuDeployCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Best Practice Rules...
        /// </summary>
        internal static string ToolsMenuManageBPARulesCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuManageBPARulesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Start MCP Server...
        /// </summary>
        internal static string ToolsMenuMcpServerCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuMcpServerCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Preferences...
        /// </summary>
        internal static string ToolsMenuPreferencesCaption
            {
            get {
                return ResourceManager.GetString("ToolsMenuPreferencesCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Click to select {0} for time-related function{1}.
        /// </summary>
        internal static string TooltipClickToSelectTimeRelated
            {
            get {
                return ResourceManager.GetString("TooltipClickToSelectTimeRelated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This column already has a time-related calculation group assigned.
        /// </summary>
        internal static string TooltipColumnAlreadyInUse
            {
            get {
                return ResourceManager.GetString("TooltipColumnAlreadyInUse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This column is assigned to the {0} time unit for {1}.
        /// </summary>
        internal static string TooltipColumnAssignedToTimeUnit
            {
            get {
                return ResourceManager.GetString("TooltipColumnAssignedToTimeUnit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This column is already assigned to the {0} time unit for a different segment type.
        /// </summary>
        internal static string TooltipColumnCategoryConflict
            {
            get {
                return ResourceManager.GetString("TooltipColumnCategoryConflict", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot sort by a primary key column.
        /// </summary>
        internal static string TooltipColumnIsPrimary
            {
            get {
                return ResourceManager.GetString("TooltipColumnIsPrimary", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Cannot sort by a column that is used as the &apos;Sort by Column&apos; of another column in the table.
        /// </summary>
        internal static string TooltipColumnIsSortByColumn
            {
            get {
                return ResourceManager.GetString("TooltipColumnIsSortByColumn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Complete Category.
        /// </summary>
        internal static string TooltipCompleteTypeBadge
            {
            get {
                return ResourceManager.GetString("TooltipCompleteTypeBadge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values: All dates across the entire date range (e.g. every date from 2015-2025).
        /// </summary>
        internal static string TooltipCompleteTypeDescription
            {
            get {
                return ResourceManager.GetString("TooltipCompleteTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Examples:.
        /// </summary>
        internal static string TooltipExamplesLabel
            {
            get {
                return ResourceManager.GetString("TooltipExamplesLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Partial Category.
        /// </summary>
        internal static string TooltipPartialTypeBadge
            {
            get {
                return ResourceManager.GetString("TooltipPartialTypeBadge", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Values: Only dates within the fact table&apos;s range (e.g. only dates with sales, ignoring gaps).
        /// </summary>
        internal static string TooltipPartialTypeDescription
            {
            get {
                return ResourceManager.GetString("TooltipPartialTypeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Requires one of these fields on the DATE column:.
        /// </summary>
        internal static string TooltipRequiresOneOfLabel
            {
            get {
                return ResourceManager.GetString("TooltipRequiresOneOfLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select 1 date table first.
        /// </summary>
        internal static string TooltipSelectTableFirst
            {
            get {
                return ResourceManager.GetString("TooltipSelectTableFirst", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Please select 1 date/fact table pair and 1 field to add time-related functions.
        /// </summary>
        internal static string TooltipSelectTableForTimeRelated
            {
            get {
                return ResourceManager.GetString("TooltipSelectTableForTimeRelated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Best Practice Analyzer.
        /// </summary>
        internal static string ToolViewBestPracticeAnalyzer
            {
            get {
                return ResourceManager.GetString("ToolViewBestPracticeAnalyzer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Changed objects.
        /// </summary>
        internal static string ToolViewChangedCaptionFormat
            {
            get {
                return ResourceManager.GetString("ToolViewChangedCaptionFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Dependencies.
        /// </summary>
        internal static string ToolViewDaxDependencies
            {
            get {
                return ResourceManager.GetString("ToolViewDaxDependencies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DAX Optimizer.
        /// </summary>
        internal static string ToolViewDaxOptimizer
            {
            get {
                return ResourceManager.GetString("ToolViewDaxOptimizer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call stack.
        /// </summary>
        internal static string ToolViewDebugCallStack
            {
            get {
                return ResourceManager.GetString("ToolViewDebugCallStack", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Call tree.
        /// </summary>
        internal static string ToolViewDebugCallTree
            {
            get {
                return ResourceManager.GetString("ToolViewDebugCallTree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Locals.
        /// </summary>
        internal static string ToolViewDebugLocals
            {
            get {
                return ResourceManager.GetString("ToolViewDebugLocals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Watch.
        /// </summary>
        internal static string ToolViewDebugWatch
            {
            get {
                return ResourceManager.GetString("ToolViewDebugWatch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Find and Replace.
        /// </summary>
        internal static string ToolViewFindReplace
            {
            get {
                return ResourceManager.GetString("ToolViewFindReplace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Source Control.
        /// </summary>
        internal static string ToolViewGitChanges
            {
            get {
                return ResourceManager.GetString("ToolViewGitChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Manage Macros.
        /// </summary>
        internal static string ToolViewManageMacros
            {
            get {
                return ResourceManager.GetString("ToolViewManageMacros", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Messages.
        /// </summary>
        internal static string ToolViewMessages
            {
            get {
                return ResourceManager.GetString("ToolViewMessages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Metadata Translations.
        /// </summary>
        internal static string ToolViewMetadataTranslationEditor
            {
            get {
                return ResourceManager.GetString("ToolViewMetadataTranslationEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model Processing.
        /// </summary>
        internal static string ToolViewModelProcessing
            {
            get {
                return ResourceManager.GetString("ToolViewModelProcessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Perspective Editor.
        /// </summary>
        internal static string ToolViewPerspectiveEditor
            {
            get {
                return ResourceManager.GetString("ToolViewPerspectiveEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Property Grid.
        /// </summary>
        internal static string ToolViewPropertyGrid
            {
            get {
                return ResourceManager.GetString("ToolViewPropertyGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Quick Editor.
        /// </summary>
        internal static string ToolViewQuickEditor
            {
            get {
                return ResourceManager.GetString("ToolViewQuickEditor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tabular Explorer.
        /// </summary>
        internal static string ToolViewTabularExplorer
            {
            get {
                return ResourceManager.GetString("ToolViewTabularExplorer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to VertiPaq Analyzer.
        /// </summary>
        internal static string ToolViewVertiPaqAnalyzer
            {
            get {
                return ResourceManager.GetString("ToolViewVertiPaqAnalyzer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to What&apos;s New.
        /// </summary>
        internal static string ToolViewWhatsNew
            {
            get {
                return ResourceManager.GetString("ToolViewWhatsNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Total number of distinct VertiPaq segments.
        /// </summary>
        internal static string TotalSegmentsColumnTooltip
            {
            get {
                return ResourceManager.GetString("TotalSegmentsColumnTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track deleted objects.
        /// </summary>
        internal static string TrackDeletedObjects
            {
            get {
                return ResourceManager.GetString("TrackDeletedObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When enabled, WelriTia will keep track of objects that are deleted from the model and display these in the Changed Object view.
        /// </summary>
        internal static string TrackDeletedObjectsTooltip
            {
            get {
                return ResourceManager.GetString("TrackDeletedObjectsTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Track changes to linked workspace.
        /// </summary>
        internal static string TrackExternalModelChanges
            {
            get {
                return ResourceManager.GetString("TrackExternalModelChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to When enabled, WelriTia will continously monitor any changes to the linked workspace.
        ///
        ///&lt;b&gt;Note:&lt;/b&gt; Disabling this option can help to improve performance in large models.
        /// </summary>
        internal static string TrackExternalModelChangesTooltip
            {
            get {
                return ResourceManager.GetString("TrackExternalModelChangesTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated description.
        /// </summary>
        internal static string TranslatedDescription
            {
            get {
                return ResourceManager.GetString("TranslatedDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated Descriptions.
        /// </summary>
        internal static string TranslatedDescriptionsFolder
            {
            get {
                return ResourceManager.GetString("TranslatedDescriptionsFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated Display Folder.
        /// </summary>
        internal static string TranslatedDisplayFolder
            {
            get {
                return ResourceManager.GetString("TranslatedDisplayFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated Display Folders.
        /// </summary>
        internal static string TranslatedDisplayFoldersFolder
            {
            get {
                return ResourceManager.GetString("TranslatedDisplayFoldersFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated name.
        /// </summary>
        internal static string TranslatedName
            {
            get {
                return ResourceManager.GetString("TranslatedName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translated Names.
        /// </summary>
        internal static string TranslatedNamesFolder
            {
            get {
                return ResourceManager.GetString("TranslatedNamesFolder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Translation.
        /// </summary>
        internal static string Translation
            {
            get {
                return ResourceManager.GetString("Translation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select a translation and click Update tables button to preview changes.
        /// </summary>
        internal static string TranslationComboBoxEmptyText
            {
            get {
                return ResourceManager.GetString("TranslationComboBoxEmptyText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your trial for WelriTia 3 Preview has ended. 
        ///Please contact us for options to purchase a license.
        ///
        ///Since your trial has ended, WelriTia 3 will now close.
        /// </summary>
        internal static string TrialLicenseExpiredText
            {
            get {
                return ResourceManager.GetString("TrialLicenseExpiredText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Your WelriTia 3 Preview trial has ended.
        /// </summary>
        internal static string TrialLicenseExpiredTitle
            {
            get {
                return ResourceManager.GetString("TrialLicenseExpiredTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trial version of the software automatically opens a Power BI Desktop model when launched and prohibits saving the model.
        ///
        ///Please contact sales for options to purchase a fully featured version of the software.
        /// </summary>
        internal static string TrialNotAvailableText
            {
            get {
                return ResourceManager.GetString("TrialNotAvailableText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The trial version is only available for Power BI Desktop.
        /// </summary>
        internal static string TrialNotAvailableTitle
            {
            get {
                return ResourceManager.GetString("TrialNotAvailableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trim leading common whitespaces.
        /// </summary>
        internal static string TrimLeadingCommonWhitespaces
            {
            get {
                return ResourceManager.GetString("TrimLeadingCommonWhitespaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Trim trailing whitespaces.
        /// </summary>
        internal static string TrimTrailingWhitespaces
            {
            get {
                return ResourceManager.GetString("TrimTrailingWhitespaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Type.
        /// </summary>
        internal static string Type
            {
            get {
                return ResourceManager.GetString("Type", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to UDFs are not supported.
        /// </summary>
        internal static string UdfsNotSupported
            {
            get {
                return ResourceManager.GetString("UdfsNotSupported", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &apos;{0}&apos; has user-defined functions, which are not yet supported by the model processing API.
        /// </summary>
        internal static string UdfsNotSupportedMessage
            {
            get {
                return ResourceManager.GetString("UdfsNotSupportedMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Tahoma, Microsoft Sans Serif, Segoe UI, Calibri.
        /// </summary>
        internal static string UiFontFamilyConfigDefault
            {
            get {
                return ResourceManager.GetString("UiFontFamilyConfigDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Default.
        /// </summary>
        internal static string UiFontFamilyDefault
            {
            get {
                return ResourceManager.GetString("UiFontFamilyDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Select font family for Tooltips and popups:.
        /// </summary>
        internal static string UiFontFamilyLabel
            {
            get {
                return ResourceManager.GetString("UiFontFamilyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This setting controls which is used. The font defaults to Tahoma if the specified font is not installed.
        ///&lt;br&gt;&lt;br&gt;You may specify multiple font names as a comma-separated list (e.g. Consolas, Liberation Mono, Courier New).
        ///&lt;br&gt;&lt;br&gt;The font must be installed on your computer, and must be a &lt;b&gt;monospace&lt;/b&gt; font, with the same width for every character.
        ///&lt;br&gt;&lt;br&gt;WelriTia 3 will use the first installed font in the list.
        /// </summary>
        internal static string UiFontFamilyTooltip
            {
            get {
                return ResourceManager.GetString("UiFontFamilyTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Font size:.
        /// </summary>
        internal static string UiFontSizeLabel
            {
            get {
                return ResourceManager.GetString("UiFontSizeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjusts the font size in the Tooltip popups.
        /// </summary>
        internal static string UiFontSizeTooltip
            {
            get {
                return ResourceManager.GetString("UiFontSizeTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Model source name:.
        /// </summary>
        internal static string UIPreferencesModelSourceDetailComboBox
            {
            get {
                return ResourceManager.GetString("UIPreferencesModelSourceDetailComboBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The selected setting determines how the model source is displayed in the window title of WelriTia.
        ///&lt;br /&gt;&lt;br /&gt;
        ///Enabling this option makes it easier for certain remote desktop setups to differentiate between WelriTia windows.
        /// </summary>
        internal static string UIPreferencesModelSourceDetailTooltip
            {
            get {
                return ResourceManager.GetString("UIPreferencesModelSourceDetailTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to apply script.
        /// </summary>
        internal static string UnableToApplyScript
            {
            get {
                return ResourceManager.GetString("UnableToApplyScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change impersonation..
        /// </summary>
        internal static string UnableToChangeImpersonation
            {
            get {
                return ResourceManager.GetString("UnableToChangeImpersonation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Alert - impersonation.
        /// </summary>
        internal static string UnableToChangeImpersonationTitle
            {
            get {
                return ResourceManager.GetString("UnableToChangeImpersonationTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to change impersonation for change workspace user to: {Username} because of errors..
        /// </summary>
        internal static string UnableToChangeImpersonationWithUser
            {
            get {
                return ResourceManager.GetString("UnableToChangeImpersonationWithUser", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to complete action.
        /// </summary>
        internal static string UnableToCompleteAction
            {
            get {
                return ResourceManager.GetString("UnableToCompleteAction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to SQL Server.
        /// </summary>
        internal static string UnableToConnectToSqlServer
            {
            get {
                return ResourceManager.GetString("UnableToConnectToSqlServer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Would you like to start a new workspace?.
        /// </summary>
        internal static string UnableToConnectWorkspaceMessage
            {
            get {
                return ResourceManager.GetString("UnableToConnectWorkspaceMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to connect to existing workspace.
        /// </summary>
        internal static string UnableToConnectWorkspaceTitle
            {
            get {
                return ResourceManager.GetString("UnableToConnectWorkspaceTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to debug.
        /// </summary>
        internal static string UnableToDebug
            {
            get {
                return ResourceManager.GetString("UnableToDebug", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debugging is not supported for format string expressions..
        /// </summary>
        internal static string UnableToDebugFormatStringExpression
            {
            get {
                return ResourceManager.GetString("UnableToDebugFormatStringExpression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debugging a calculated column, measure, or calculation item  that references an index column using DAX function &apos;{0}&apos; is not supported because the model contains one or more objects that reference the Index function. Add new table &apos;{1}&apos; to the debug options to enable debugging..
        /// </summary>
        internal static string UnableToDebugFunctionWithIndexTable
            {
            get {
                return ResourceManager.GetString("UnableToDebugFunctionWithIndexTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to debug {0}. Debugging measures on query-scoped measures is not supported..
        /// </summary>
        internal static string UnableToDebugQueryScopedMeasures
            {
            get {
                return ResourceManager.GetString("UnableToDebugQueryScopedMeasures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debugging a calculated column, measure, or calculation item  that references an index column using DAX function &apos;{0}&apos; is not supported because the model contains one or more objects that reference the Index function. SubstituteWithIndex requires specifying an index table, a sort order column, and optionally a granularity column as arguments..
        /// </summary>
        internal static string UnableToDebugSubstituteWithIndexMissingIndexTable
            {
            get {
                return ResourceManager.GetString("UnableToDebugSubstituteWithIndexMissingIndexTable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Debugging a calculated column, measure, or calculation item  that references an index column using DAX function &apos;{0}&apos; is not supported because the model contains one or more objects that reference the Index function. When using an INTEGER as the sort order column for SubstituteWithIndex, only the DESC option is supported.
        ///
        ///Example: SubstituteWithIndex(MyOrdersTable, OrderDateIndex[Year], DESC).
        /// </summary>
        internal static string UnableToDebugSubstituteWithIndexSortOrder
            {
            get {
                return ResourceManager.GetString("UnableToDebugSubstituteWithIndexSortOrder", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to delete [{0}]?.
        /// </summary>
        internal static string UnableToDeleteObjectsMessage
            {
            get {
                return ResourceManager.GetString("UnableToDeleteObjectsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to delete objects.
        /// </summary>
        internal static string UnableToDeleteObjectsTitle
            {
            get {
                return ResourceManager.GetString("UnableToDeleteObjectsTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to read ODBC settings.
        /// </summary>
        internal static string UnableToDetectOdbcSettings
            {
            get {
                return ResourceManager.GetString("UnableToDetectOdbcSettings", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to detect schema changes..
        /// </summary>
        internal static string UnableToDetectSchemaChangesMessage
            {
            get {
                return ResourceManager.GetString("UnableToDetectSchemaChangesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Schema changes check.
        /// </summary>
        internal static string UnableToDetectSchemaChangesTitle
            {
            get {
                return ResourceManager.GetString("UnableToDetectSchemaChangesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to download DAX Optimizer results: \r\n{0}.
        /// </summary>
        internal static string UnableToDownloadDAXOptimizerResultsX0
            {
            get {
                return ResourceManager.GetString("UnableToDownloadDAXOptimizerResultsX0", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Some of the selected objects could not be dragged.
        ///
        ///Please make sure that the selected objects can be dragged, i.e. named objects that are not currently inside a folder..
        /// </summary>
        internal static string UnableToDragObjects
            {
            get {
                return ResourceManager.GetString("UnableToDragObjects", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to generate row context.
        /// </summary>
        internal static string UnableToGenerateRowContextDax
            {
            get {
                return ResourceManager.GetString("UnableToGenerateRowContextDax", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to generate TMSL script.
        /// </summary>
        internal static string UnableToGenerateTmslScript
            {
            get {
                return ResourceManager.GetString("UnableToGenerateTmslScript", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to generate TMSL script because the Analysis Services server operation returned an error..
        /// </summary>
        internal static string UnableToGenerateTmslScriptMessage
            {
            get {
                return ResourceManager.GetString("UnableToGenerateTmslScriptMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to import column metadata.
        /// </summary>
        internal static string UnableToImportColumnMetadata
            {
            get {
                return ResourceManager.GetString("UnableToImportColumnMetadata", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Either:\\r\\n1. Your data source credentials are not setup in Power BI Desktop or the data source is behind a firewall.\\r\\n2. There are no rows in the table..
        /// </summary>
        internal static string UnableToImportColumnMetadataDetails
            {
            get {
                return ResourceManager.GetString("UnableToImportColumnMetadataDetails", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load model from path {0}.
        /// </summary>
        internal static string UnableToLoadModelFromPath
            {
            get {
                return ResourceManager.GetString("UnableToLoadModelFromPath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to load pivot grid layout.
        /// </summary>
        internal static string UnableToLoadPivotGridLayout
            {
            get {
                return ResourceManager.GetString("UnableToLoadPivotGridLayout", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to obtain list of workspaces.
        /// </summary>
        internal static string UnableToObtainListOfWorkspaces
            {
            get {
                return ResourceManager.GetString("UnableToObtainListOfWorkspaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred trying to open the OLE DB connection..
        /// </summary>
        internal static string UnableToOpenOleDbConnection
            {
            get {
                return ResourceManager.GetString("UnableToOpenOleDbConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to An error occurred while trying to preview model data.
        /// </summary>
        internal static string UnableToPreviewDataInTableTitle
            {
            get {
                return ResourceManager.GetString("UnableToPreviewDataInTableTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to query ODBC data sources..
        /// </summary>
        internal static string UnableToQueryOdbcDataSources
            {
            get {
                return ResourceManager.GetString("UnableToQueryOdbcDataSources", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to query the pivot grid..
        /// </summary>
        internal static string UnableToQueryPivotGrid
            {
            get {
                return ResourceManager.GetString("UnableToQueryPivotGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to reload model from disk because WelriTia 3 is currently editing a Power BI Desktop model. Please reload the model from the server.
        /// </summary>
        internal static string UnableToReloadModelFromDiskMessage
            {
            get {
                return ResourceManager.GetString("UnableToReloadModelFromDiskMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to reload model because WelriTia 3 is currently editing a Power BI Desktop model. Please close the model.
        /// </summary>
        internal static string UnableToReloadModelFromServerMessage
            {
            get {
                return ResourceManager.GetString("UnableToReloadModelFromServerMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to reload model.
        /// </summary>
        internal static string UnableToReloadModelTitle
            {
            get {
                return ResourceManager.GetString("UnableToReloadModelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save metadata backup to folder {0}..
        /// </summary>
        internal static string UnableToSaveMetadataBackup
            {
            get {
                return ResourceManager.GetString("UnableToSaveMetadataBackup", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save metadata in the linked instance of Power BI Desktop. The changes may have been reverted because WelriTia 3 lost connection to Power BI Desktop..
        /// </summary>
        internal static string UnableToSaveMetadataMessage
            {
            get {
                return ResourceManager.GetString("UnableToSaveMetadataMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save metadata.
        /// </summary>
        internal static string UnableToSaveMetadataTitle
            {
            get {
                return ResourceManager.GetString("UnableToSaveMetadataTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to save table schema.
        /// </summary>
        internal static string UnableToUpdateTableSchemaTitle
            {
            get {
                return ResourceManager.GetString("UnableToUpdateTableSchemaTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unattended Account.
        /// </summary>
        internal static string UnattendedAccount
            {
            get {
                return ResourceManager.GetString("UnattendedAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to (Uncategorized).
        /// </summary>
        internal static string UncategorizedGroupText
            {
            get {
                return ResourceManager.GetString("UncategorizedGroupText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Undo.
        /// </summary>
        internal static string UndoText
            {
            get {
                return ResourceManager.GetString("UndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Undo Typing.
        /// </summary>
        internal static string UndoTypingText
            {
            get {
                return ResourceManager.GetString("UndoTypingText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Undo &apos;{0}&apos;.
        /// </summary>
        internal static string UndoWithText
            {
            get {
                return ResourceManager.GetString("UndoWithText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unhandled exception occurred!.
        /// </summary>
        internal static string UnhandledExceptionCaption
            {
            get {
                return ResourceManager.GetString("UnhandledExceptionCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;unknown&gt;.
        /// </summary>
        internal static string Unknown
            {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error occurred. Please restart TE3 and retry. Also note rule &lt;{0}&gt; that was executing when the error occurred.
        /// </summary>
        internal static string UnknownError
            {
            get {
                return ResourceManager.GetString("UnknownError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error encountered.
        /// </summary>
        internal static string UnknownErrorEncounteredTitle
            {
            get {
                return ResourceManager.GetString("UnknownErrorEncounteredTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error occurred..
        /// </summary>
        internal static string UnknownErrorMessage
            {
            get {
                return ResourceManager.GetString("UnknownErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown error.
        /// </summary>
        internal static string UnknownErrorTitle
            {
            get {
                return ResourceManager.GetString("UnknownErrorTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The file type &apos;{0}&apos; is not supported..
        /// </summary>
        internal static string UnknownFileTypeMessage
            {
            get {
                return ResourceManager.GetString("UnknownFileTypeMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unknown file type.
        /// </summary>
        internal static string UnknownFileTypeTitle
            {
            get {
                return ResourceManager.GetString("UnknownFileTypeTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unpin.
        /// </summary>
        internal static string UnpinCaption
            {
            get {
                return ResourceManager.GetString("UnpinCaption", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The user performing the action does not have permissions to disable OLS rules..
        /// </summary>
        internal static string UnrestrictedPbiDesktopMessageText
            {
            get {
                return ResourceManager.GetString("UnrestrictedPbiDesktopMessageText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to disable OLS rules.
        /// </summary>
        internal static string UnrestrictedPbiDesktopMessageTitle
            {
            get {
                return ResourceManager.GetString("UnrestrictedPbiDesktopMessageTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard unsaved changes to {0}?.
        /// </summary>
        internal static string UnsavedChanges_Description
            {
            get {
                return ResourceManager.GetString("UnsavedChanges_Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsaved changes detected.
        /// </summary>
        internal static string UnsavedChanges_Title
            {
            get {
                return ResourceManager.GetString("UnsavedChanges_Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The metadata does not have unsaved changes..
        /// </summary>
        internal static string UnsavedChangesMessage
            {
            get {
                return ResourceManager.GetString("UnsavedChangesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsaved changes.
        /// </summary>
        internal static string UnsavedChangesSection
            {
            get {
                return ResourceManager.GetString("UnsavedChangesSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsaved Changes.
        /// </summary>
        internal static string UnsavedChangesTitle
            {
            get {
                return ResourceManager.GetString("UnsavedChangesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to discard your changes and end the debug session?.
        /// </summary>
        internal static string UnsavedCheckDebugSessionWarning
            {
            get {
                return ResourceManager.GetString("UnsavedCheckDebugSessionWarning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard unsaved changes to multiple objects?.
        /// </summary>
        internal static string UnsavedCheckMultipleItemsMessage
            {
            get {
                return ResourceManager.GetString("UnsavedCheckMultipleItemsMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Discard unsaved changes to {0}?.
        /// </summary>
        internal static string UnsavedCheckSingleItemMessage
            {
            get {
                return ResourceManager.GetString("UnsavedCheckSingleItemMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsaved model.
        /// </summary>
        internal static string UnsavedModel
            {
            get {
                return ResourceManager.GetString("UnsavedModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unsupported Data Source see \r\nThe Kind: &apos;{0}&apos; is not currently supported.
        /// </summary>
        internal static string UnsupportedDataSourceError
            {
            get {
                return ResourceManager.GetString("UnsupportedDataSourceError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update LastUpdate annotations.
        /// </summary>
        internal static string UpdateCalendarsUndoText
            {
            get {
                return ResourceManager.GetString("UpdateCalendarsUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Remove table ({0} of {1}).
        /// </summary>
        internal static string UpdateOperationFour
            {
            get {
                return ResourceManager.GetString("UpdateOperationFour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Create missing tables ({0} of {1}).
        /// </summary>
        internal static string UpdateOperationOne
            {
            get {
                return ResourceManager.GetString("UpdateOperationOne", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync columns in common tables ({0} of {1}).
        /// </summary>
        internal static string UpdateOperationThree
            {
            get {
                return ResourceManager.GetString("UpdateOperationThree", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sync calculated columns in common tables ({0} of {1}).
        /// </summary>
        internal static string UpdateOperationTwo
            {
            get {
                return ResourceManager.GetString("UpdateOperationTwo", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Adjust perspectives.
        /// </summary>
        internal static string UpdatePerspectives
            {
            get {
                return ResourceManager.GetString("UpdatePerspectives", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Check for upgrades at startup.
        /// </summary>
        internal static string UpdatesAndFeedbackPage
            {
            get {
                return ResourceManager.GetString("UpdatesAndFeedbackPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update measures and calculated columns in all tables.
        /// </summary>
        internal static string UpdateSchemaAllTables
            {
            get {
                return ResourceManager.GetString("UpdateSchemaAllTables", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updates.
        /// </summary>
        internal static string UpdatesSection
            {
            get {
                return ResourceManager.GetString("UpdatesSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update tables.
        /// </summary>
        internal static string UpdateTableSchema
            {
            get {
                return ResourceManager.GetString("UpdateTableSchema", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Update translations.
        /// </summary>
        internal static string UpdateTranslationsUndoOperation
            {
            get {
                return ResourceManager.GetString("UpdateTranslationsUndoOperation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Updating workspace database.
        /// </summary>
        internal static string UpdatingWorkspaceDatabase
            {
            get {
                return ResourceManager.GetString("UpdatingWorkspaceDatabase", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Checking for upgrades....
        /// </summary>
        internal static string UpgradeCheckingForUpgrades
            {
            get {
                return ResourceManager.GetString("UpgradeCheckingForUpgrades", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The compatibility level of the current workspace is insufficient to execute this command. Do you wish to increase the compatibility to {0} before executing the requested operation?.
        /// </summary>
        internal static string UpgradeCompatibilityLevelMessage
            {
            get {
                return ResourceManager.GetString("UpgradeCompatibilityLevelMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Automatic upgrade of compatibility level.
        /// </summary>
        internal static string UpgradeCompatibilityLevelTitle
            {
            get {
                return ResourceManager.GetString("UpgradeCompatibilityLevelTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This version may be missing critical updates (released on {1:d}).
        ///
        ///Please upgrade to version {0} for the latest features.
        ///
        ///Do you wish to go to the download page?.
        /// </summary>
        internal static string UpgradeNeededText
            {
            get {
                return ResourceManager.GetString("UpgradeNeededText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Upgrade needed.
        /// </summary>
        internal static string UpgradeNeededTitle
            {
            get {
                return ResourceManager.GetString("UpgradeNeededTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to This version is out of date (released on {1:d}).
        ///
        ///Please upgrade to version {0} for the latest features.
        ///
        ///Do you wish to go to the download page?.
        /// </summary>
        internal static string UpgradeNewVersionMessage
            {
            get {
                return ResourceManager.GetString("UpgradeNewVersionMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to New version available.
        /// </summary>
        internal static string UpgradeNewVersionTitle
            {
            get {
                return ResourceManager.GetString("UpgradeNewVersionTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to You are currently running the latest version available..
        /// </summary>
        internal static string UpgradeNoUpdatesMessage
            {
            get {
                return ResourceManager.GetString("UpgradeNoUpdatesMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No updates available.
        /// </summary>
        internal static string UpgradeNoUpdatesTitle
            {
            get {
                return ResourceManager.GetString("UpgradeNoUpdatesTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to check for updates.
        /// </summary>
        internal static string UpgradeUnableToCheckTitle
            {
            get {
                return ResourceManager.GetString("UpgradeUnableToCheckTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Thank you! This may take a minute or two... Please be patient..
        /// </summary>
        internal static string UploadingVpaxWaitText
            {
            get {
                return ResourceManager.GetString("UploadingVpaxWaitText", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Up&amp;load model....
        /// </summary>
        internal static string UploadModel
            {
            get {
                return ResourceManager.GetString("UploadModel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Send anonymous VertiPaq statistics to WelriTia.
        /// </summary>
        internal static string UploadVpaxStatisticsTooltipDisabled
            {
            get {
                return ResourceManager.GetString("UploadVpaxStatisticsTooltipDisabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to &lt;b&gt;Current Stats:&lt;/b&gt;
        ///&lt;ul&gt;
        /// &lt;li&gt;When possible, i.e., if the SSAS port is visible on localhost, a .vpax file is generated in the background for the connected workspace.&lt;/li&gt;
        /// &lt;li&gt;If a .vpax file is generated:
        ///   &lt;ul&gt;
        ///    &lt;li&gt;A deep-link to Power BI Desktop (or a localhost address) is obfuscated to a SHA256 hash, and
        ///    &lt;/li&gt;&lt;li&gt;The model name is obfuscated using a randomly generated key, stored per user, per machine (and never uploaded), and
        ///    &lt;/li&gt;&lt;li&gt;The file is obfuscated such that no DAX expression can be reverse-engineered from the file, and
        ///    &lt;/li&gt;&lt;li&gt;The file is uploaded anonymously to our server..
        ///   &lt;/li&gt;&lt;/ [rest of string was truncated]&quot;;.
        /// </summary>
        internal static string UploadVpaxStatisticsTooltipEnabled
            {
            get {
                return ResourceManager.GetString("UploadVpaxStatisticsTooltipEnabled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to URL.
        /// </summary>
        internal static string URL
            {
            get {
                return ResourceManager.GetString("URL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Usage based pre-selection.
        /// </summary>
        internal static string UsageBasedPreSelection
            {
            get {
                return ResourceManager.GetString("UsageBasedPreSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Usage data and feedback.
        /// </summary>
        internal static string UsageDataAndFeedbackSection
            {
            get {
                return ResourceManager.GetString("UsageDataAndFeedbackSection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use Analysis Services for change detection.
        /// </summary>
        internal static string UseAnalysisServicesForChangeDetection
            {
            get {
                return ResourceManager.GetString("UseAnalysisServicesForChangeDetection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If enabled, WelriTia will use Analysis Services to detect changes in the linked workspace. Disabling this option will use a default monitoring implementation, which in some circumstances is less efficient..
        /// </summary>
        internal static string UseAnalysisServicesForChangeDetectionTooltip
            {
            get {
                return ResourceManager.GetString("UseAnalysisServicesForChangeDetectionTooltip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to To navigate to a different dependency path, use the debug call tree view to navigate the tree..
        /// </summary>
        internal static string UseCallTreeToNavigateMessage
            {
            get {
                return ResourceManager.GetString("UseCallTreeToNavigateMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Unable to navigate to a different dependency path, while debugging.
        /// </summary>
        internal static string UseCallTreeToNavigateTitle
            {
            get {
                return ResourceManager.GetString("UseCallTreeToNavigateTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use comments as separators.
        /// </summary>
        internal static string UseCommentsAsSeparators
            {
            get {
                return ResourceManager.GetString("UseCommentsAsSeparators", resourceCulture);
            }
        }
    }
}
