/*
 * Builds four pages of the preferences dialog (proxy, modeling operations, updates and feedback,
 * user interface) by chaining calls on a fluent builder. Most controls are bound by property name,
 * taken with nameof, to the settings object passed to AddPage. A few are bound through explicit
 * getter and setter lambdas, or to a second object given on the call. Sections and items appear in
 * the order they are chained, and EnableIf ties a nested block to the value of the control just
 * before it. Group policies switch some bindings to "AlwaysFalse" and disable those controls.
 */
using System;
using System.Linq;
using DevExpress.XtraBars;
using static WelriTia.PropertyGridUI.Localization;
using WelriTia.PropertyGridUI;
using DevExpress.XtraLayout;
using DevExpress.XtraEditors;
using WelriTia.Shared.Services;
using WelriTia.Utils;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Services;
using WelriTia.UI.Resources;
using WelriTia.UI.Utils;

namespace WelriTia.UI.Dialogs;

public partial class PreferencesDialog : DevExpress.XtraEditors.XtraUserControl
{
    /// <summary>
    /// The custom proxy block is enabled only when the combo value, cast to string, parses as
    /// ProxyType.CustomProxy. A value that does not parse leaves it disabled. Inside that block,
    /// the username and password boxes are enabled only while "use default credentials" is
    /// unchecked.
    /// </summary>
    private void ConfigureProxySettingsPage(
        DxExtensions.FluentCreatorInstance fluent,
        Preferences tePrefs)
    {
        // These stay null until the AddTextBox set-up callbacks below assign them. The lambda
        // passed as EnableIf's last argument reads them only when it is invoked, so it sees the
        // assigned editors rather than the nulls.
        TextEdit proxyUser = null, proxyPassword = null;

        // The page binds to tePrefs, so each nameof string names a property on Preferences.
        fluent.AddPage(Strings.ProxySettingsPage, Strings.WelriTia, tePrefs)
            .AddSection(Strings.ProxySettingsSection)
            .AddComboBox<ProxyType>(Strings.ProxyType, nameof(Preferences.ProxyType),
                    a => a.GetDisplayName(), null, l => l.MaxWidth(150))
            .EnableIf(v => Enum.TryParse((string)v, out ProxyType p) && p == ProxyType.CustomProxy,
                s => s.AddSection(Strings.CustomProxySection)
                    .AddTextBox(Strings.ProxyAddress, nameof(Preferences.ProxyAddress))
                    .AddCheckBox(Strings.UseDefaultCredentials, nameof(Preferences.ProxyUseDefaultCredentials))
                    .EnableIf(Fluent.Unchecked, s2 => s2
                        .AddTextBox(Strings.Username, nameof(Preferences.ProxyUser), null, t => { t.MaxWidth(200); proxyUser = t; })
                        .AddTextBox(Strings.Password, nameof(Preferences.ProxyPassword), null, t => { t.MaxWidth(200).Password(); proxyPassword = t; })
                    ),
                () => new[] { proxyUser, proxyPassword })
            .AddSection(Strings.ProxyBypassingSection)
            .AddCheckBox(Strings.BypassOnLocal, nameof(Preferences.ProxyBypassOnLocal))
            .AddTextBox(Strings.BypassList, nameof(Preferences.ProxyBypassList));
    }


    /// <summary>
    /// Every check box here binds to a Preferences property by name and has its own tooltip.
    /// Sections only group the items visually. No control depends on another's value.
    /// </summary>
    private void ConfigureModelingOperationsPage(
        DxExtensions.FluentCreatorInstance fluent,
        Preferences tePrefs,
        UiPreferences uiPrefs)
    {
        // A renamed Preferences property stays in sync through nameof, because the binding is just
        // the property name string.
        fluent.AddPage(Strings.ModelingOperationsPage, Strings.WelriTia, tePrefs)

            .AddSection(Strings.FormulaFixUpSection)

            // Formula fixup
            .AddCheckBox(Strings.AutomaticDaxFormulaFixUp, nameof(Preferences.FormulaFixup), Strings.AutomaticDaxFormulaFixUpTooltip)

            // Copy/paste
            .AddSection(Strings.ClipboardOperationsSection)
            .AddCheckBox(Strings.IncludeMetadataTranslationsWhenCopyingObjects, nameof(Preferences.Copy_IncludeTranslations), Strings.IncludeMetadataTranslationsWhenCopyingObjectsTooltip)
            .AddCheckBox(Strings.IncludePerspectiveMembershipWhenCopyingObjects, nameof(Preferences.Copy_IncludePerspectives), Strings.IncludePerspectiveMembershipWhenCopyingObjectsTooltip)
            .AddCheckBox(Strings.IncludeRlsWhenCopyingTables, nameof(Preferences.Copy_IncludeRLS), Strings.IncludeRlsWhenCopyingTablesTooltip)
            .AddCheckBox(Strings.IncludeOlsWhenCopyingTablesOrColumns, nameof(Preferences.Copy_IncludeOLS), Strings.IncludeOlsWhenCopyingTablesOrColumnsTooltip)
            .AddCheckBox(Strings.FixupTableReferencesUponPaste, nameof(Preferences.FormulaFixupOnPaste), Strings.FixupTableReferencesUponPasteTooltip)

            // Perspectives
            .AddSection(Strings.PerspectiveMembershipInheritanceSection)
            .AddCheckBox(Strings.InheritTableMembershipWhenObjectCreatedOnTable, nameof(Preferences.Perspectives_InheritForNewObjects), Strings.InheritTableMembershipWhenObjectCreatedOnTableTooltip)
            .AddCheckBox(Strings.InheritTableMembershipWhenObjectPastedOrMovedToTable, nameof(Preferences.Perspectives_InheritForRelocatedObjects), Strings.InheritTableMembershipWhenObjectPastedOrMovedToTableTooltip)
            .AddCheckBox(Strings.AddAllChildObjectsToPerspectiveWhenTableAdded, nameof(Preferences.Perspectives_InheritTableAdd), Strings.AddAllChildObjectsToPerspectiveWhenTableAddedTooltip)
            .AddCheckBox(Strings.RemoveAllChildObjectsFromPerspectiveWhenTableRemoved, nameof(Preferences.Perspectives_InheritTableRemove), Strings.RemoveAllChildObjectsFromPerspectiveWhenTableRemovedTooltip);
    }

    /// <summary>
    /// When a policy disables updates, telemetry or error reports, the matching check box is bound
    /// to "AlwaysFalse" instead of the real preference and its Enabled is set to false. The stored
    /// preference is then not bound to any control on this page.
    /// </summary>
    private void ConfigureUpdatedAndFeedbackPage(
        DxExtensions.FluentCreatorInstance fluent,
        Preferences tePrefs,
        UiPreferences uiPrefs,
        IPolicies policies)
    {
        // The page source is tePrefs, but ShowWhatsNew is bound to uiPrefs through the overload
        // that takes an explicit object.
        fluent.AddPage(Strings.UpdatesAndFeedbackPage, Strings.WelriTia, tePrefs)
            .AddSection(Strings.UpdatesSection)

            .AddCheckBox(Strings.ShowWhatsNewPageOnUpdates, uiPrefs, nameof(UiPreferences.ShowWhatsNew), Strings.ShowWhatsNewPageOnUpdatesTooltip)

            .AddCheckBox(Strings.CheckForUpdatesOnStartup, policies.DisableUpdates ? "AlwaysFalse" : nameof(Preferences.CheckForUpdatesOnStartup), Strings.CheckForUpdatesOnStartupTooltip,
                g => g.Enabled = !policies.DisableUpdates)
                .EnableIf(Fluent.Checked, s => s
                    .AddCheckBox(Strings.MajorUpdatesOnly, nameof(Preferences.CheckForUpdatesMajorOnly), Strings.MajorUpdatesOnlyTooltip, g => g.Enabled = !policies.DisableUpdates)
                )

            .AddLabel(GetVersionText(), null, Fluent.PadTop).Ref(out versionLabel)
            .AddButton(Strings.CheckForUpdatesButton, UpdateCheck, Strings.CheckForUpdatesButtonTooltip, b => { b.AutoWidth(); b.Enabled = !policies.DisableUpdates; }, Fluent.PadTop)

            .AddSection(Strings.UsageDataAndFeedbackSection)
            .AddCheckBox(Strings.HelpImproveByCollectingAnonymousUsageData, policies.DisableTelemetry ? "AlwaysFalse" : nameof(Preferences.CollectTelemetry), Strings.HelpImproveByCollectingAnonymousUsageDataTooltip, i => i.Enabled = !policies.DisableTelemetry)
            .AddCheckBox(Strings.SendErrorReports, policies.DisableErrorReports ? "AlwaysFalse" : nameof(Preferences.SendErrorReports), Strings.SendErrorReportsTooltip, i => i.Enabled = !policies.DisableErrorReports);

        // Runs after the page chain completes, so this section follows the usage data section on
        // the page.
        AddManagedByYourOrganizationSection(fluent, policies);
    }

    /// <summary>
    /// Builds the largest page. It also sizes the Recent Items group from its button captions and
    /// builds the paired value and caption arrays for the font combo boxes.
    /// </summary>
    private void ConfigureUserInterfacePage(DxExtensions.FluentCreatorInstance fluent, UiPreferences uiPrefs)
    {
        // The longest caption among the four clear buttons sets the minimum item width of the
        // Recent Items group (see the AddSection callback below).
        var longestClearItemButtonText = new[] {
            Strings.ClearRecentFilesText,
            Strings.ClearRecentModelsText,
            Strings.ClearRecentServersText,
            Strings.ClearAllRecentItemsText
        }.GetLongestString();

        var fontFamilyMap = FontProvider.GetFontFamilyChoices(uiPrefs.UiFontFamily, FontProvider.IsFontInstalled);
        // Display caption for the Default choice. Distinguishes a configured
        // default font family from the built-in one.
        var defaultFamilyCaption = FontProvider.Singleton.DefaultUiFontFamilyIsFromConfig
            ? Strings.UiFontFamilyConfigDefault
            : Strings.UiFontFamilyDefault;
        // Index-aligned with fontFamilyMap. Item i displays fontFamilyDisplayNames[i] and stores
        // fontFamilyMap[i], so both arrays must keep the same length and order.
        var fontFamilyDisplayNames = fontFamilyMap.Select(f => f ?? defaultFamilyCaption).ToArray();

        // Range(8, 7) yields the seven multipliers 8, 9, 10, 11, 12, 13 and 14.
        var fontSizeMultipliers = Enumerable.Range(8, 7).ToArray();
        // Parallel to fontSizeMultipliers. The UI font size combo stores these converted scales,
        // not the raw multipliers.
        var fontSizeScales = fontSizeMultipliers.Select(UiPreferences.FontSizeMultiplierToScale).ToArray();
        var fontSizeScaleDisplayNames = fontSizeMultipliers.Select(UiPreferences.FontSizeMultiplierToDisplayName).ToArray();

        // The page source is uiPrefs, yet some items name properties of Preferences or
        // EditorPreferences. nameof supplies only the name string, such as "RecentFiles". The font
        // combos bypass name binding and use getter and setter lambdas on uiPrefs.
        fluent.AddPage(Strings.UserInterfacePage, Strings.WelriTia, uiPrefs)
            .AddSection(Strings.ToolbarsAndMenusSection)
            .AddCheckBox(Strings.ShowToolbarsInFloatingWindows, nameof(UiPreferences.ShowToolbarsOnFloatingWindows))
            .AddCheckBox(Strings.HideInactiveToolbars, nameof(UiPreferences.HideInactiveToolbars))
            .AddCheckBox(Strings.HideInactiveMenus, nameof(UiPreferences.HideInactiveMenus))
            .AddCheckBox(Strings.HideVersionNumber, nameof(UiPreferences.HideVersionNumber), Strings.HideVersionNumberTooltip)
            .AddComboBox<Shared.Services.ModelSourceDetail>(Strings.UIPreferencesModelSourceDetailComboBox, nameof(UiPreferences.ModelSourceDetail), ModalDialog.ModelSourceDetailHelpers.ToDisplayString, Strings.UIPreferencesModelSourceDetailTooltip, l => l.MaxWidth(70))

            .AddSection(Strings.SearchAndReplaceSection)
            .AddSpinEdit(Strings.DialogOpacityWhenInactive, nameof(EditorPreferences.FindReplaceDialogOpacity), null, s => s.MaxWidth(70))

            .AddSection(Strings.LayoutSection)
            .AddCheckBox(Strings.RememberWindowState, nameof(UiPreferences.RememberWindowState))
            .AddCheckBox(Strings.RememberWindowBounds, nameof(UiPreferences.RememberWindowBounds))

            .AddSection(Strings.LanguageSection)
            .AddComboBox(Strings.LanguageSelectionLabel, LanguageHelper.GetDisplayNames(), LanguageHelper.GetCultureCodes(), nameof(UiPreferences.Language), Strings.LanguageSelectionTooltip, l => l.MaxWidth(150))

            .AddSection(Strings.AccessibilitySection)
            .AddCheckBox(Strings.ColorBlindMode, nameof(UiPreferences.ColorBlindMode), Strings.ColorBlindModeTooltip)

            .AddSection(Strings.FontsSection)
            .AddComboBox<string>(
                Strings.UiFontFamilyLabel,
                fontFamilyDisplayNames, fontFamilyMap,
                () => uiPrefs.UiFontFamily,
                v => uiPrefs.UiFontFamily = v,
                Strings.UiFontFamilyTooltip
            )
            .AddComboBox<float>(
                Strings.UiFontSizeLabel,
                fontSizeScaleDisplayNames, fontSizeScales,
                () => uiPrefs.UiFontSizeScale,
                v => uiPrefs.UiFontSizeScale = v,
                Strings.UiFontSizeTooltip
            )
            .AddComboBox<int>(
                Strings.CodeEditorFontSizeLabel,
                fontSizeScaleDisplayNames, fontSizeMultipliers,
                () => uiPrefs.CodeEditorFontSizeMultiplier,
                v => uiPrefs.CodeEditorFontSizeMultiplier = v,
                Strings.CodeEditorFontSizeTooltip
            )

            .AddSection(Strings.RecentItems, null, group => {
                // Turns on the group's item width limits so that the minimum and maximum set below
                // take effect.
                group.ItemsSizeEnabled = true;
                // Minimum width is the measured caption width, plus the font's extra display size
                // at 96 DPI, plus one CustomButtonSize.Width per custom header button. With three
                // header buttons 20 wide, the last term adds 60.
                group.ItemsMinWidth = longestClearItemButtonText.Measure(group)
                           + group.AppearanceItemCaption.Font.SizedForDisplay().TotalAdditionalHeight(96)
                           + group.CustomHeaderButtons.Sum(b => group.CustomButtonSize.Width);
                // The maximum is only 20 wider than the minimum, which keeps the Recent Items
                // columns in a narrow band.
                group.ItemsMaxWidth = group.ItemsMinWidth + 20;
            })

            .AddCheckBox(Strings.UseCompactPathsText, nameof(Preferences.UseCompactPaths),
                Strings.UseCompactPathsTooltip,
                null, item => item.DisableProportions(2))
            .AddSpinEdit(Strings.RecentFilesSpinEditText, nameof(Preferences.RecentFiles), Strings.RecentFilesSpinEditTooltip,
                s => s.MaxWidth(70), item => item.DisableProportions(2))
            .AddButton(Strings.ClearRecentFilesText, ClearRecentFilesList, Strings.ClearRecentFilesButtonTooltip,
                b => b.AutoWidth(), b => b.DisableProportions(2))
            .AddSpinEdit(Strings.RecentModelsSpinEditText, nameof(Preferences.RecentModels), Strings.RecentModelsSpinEditTooltip,
                s => s.MaxWidth(70), item => item.DisableProportions(2))
            .AddButton(Strings.ClearRecentModelsText, ClearRecentModelsList, Strings.ClearRecentModelButtonTooltip,
                b => b.AutoWidth(), b => b.DisableProportions(2))
            .AddSpinEdit(Strings.RecentServersSpinEditText, nameof(Preferences.RecentServers), Strings.RecentServersTooltip,
                s => s.MaxWidth(70), item => item.DisableProportions(2))
            .AddButton(Strings.ClearRecentServersText, ClearRecentServersList, Strings.ClearRecentServersButtonTooltip,
                b => b.AutoWidth(), b => b.DisableProportions(2))
            .AddButton(Strings.ClearAllRecentItemsText, ClearAllRecentItemsLists, Strings.ClearRecentItemsButtonTooltip,
                b => b.AutoWidth(), b => b.DisableProportions(2))
            ;
    }
}
