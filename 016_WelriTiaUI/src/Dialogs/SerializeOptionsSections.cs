/*
 * Builds the serialization sections of a settings dialog as extension methods on a fluent form
 * builder. Each section binds check boxes, combo boxes, a spin edit and check-list trees either to
 * named properties of an options object or to get/set delegates. The TMDL settings setters rebuild
 * the options record with `with` on each change, so each setter reads the current options through
 * get first. The TMDL depth section puts a check box above a level tree that it enables; the tree
 * keeps non-split rows checked, checks the column and hierarchy rows together, and carries hidden
 * stored levels through each save.
 */
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using System.Collections.Generic;
using System.Collections.Immutable;
using System;
using System.Drawing;
using System.Linq;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.UI.DxExtensions;
using WelriTia.UI.Resources;

namespace WelriTia.UI.Dialogs;

internal static class SerializeOptionsSections
{
    /// <summary>The hidden support level, stored but not shown in the tree.</summary>
    private static readonly ImmutableHashSet<string> TmdlHiddenLevels = ImmutableHashSet.Create(StringComparer.OrdinalIgnoreCase, "Tables/Calculation Items");

    /// <summary>
    /// Rows shown in the TMDL depth tree, in AllLevels order, without the hidden support level, so
    /// that level can never be checked or unchecked by the user.
    /// </summary>
    internal static IReadOnlyList<string> TmdlTreeRows { get; } = SerializeOptions.AllLevels.Except(TmdlHiddenLevels).ToList();

    // A tree row is fixed when it is not a split level; the hidden support level is left out.
    internal static readonly ImmutableHashSet<string> TmdlFixedLevels =
        SerializeOptions.AllLevels.Except(SerializeOptions.TmdlSplitLevels).Except(TmdlHiddenLevels).ToImmutableHashSet(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// Matches the four table rows AddTmdlSettingsSection fills before any extraRows: row 0 for
    /// metadata order, then rows 1 to 3 in each column.
    /// </summary>
    internal const int TmdlSettingsRows = 4;
    /// <summary>
    /// Matches the rows AddTmdlDepthSection fills: the check box at firstRow, the tree at firstRow
    /// + 1 and the hint label at firstRow + 2.
    /// </summary>
    internal const int TmdlDepthSectionRows = 3;

    /// <summary>
    /// Complete tree selection produced from checked editable rows plus stored hidden rows.
    /// </summary>
    internal static IImmutableSet<string> TmdlTreeLevels(IEnumerable<string> checkedLevels, IEnumerable<string> storedLevels)
        => checkedLevels.Concat(storedLevels.Where(TmdlHiddenLevels.Contains)).ToImmutableHashSet(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Binds two check boxes by property name to instance; passing null for the group setup leaves
    /// the section in its default layout.
    /// </summary>
    internal static FluentCreatorInstance AddGeneralSerializationSection(this FluentCreatorInstance fluent, object instance)
    {
        return fluent.AddSection(Strings.GeneralSerializationSettings, instance, null, Strings.GeneralSerializationSettingsTooltip)
            .AddCheckBox(Strings.IncludeSensitive, "IncludeSensitive", Strings.IncludeSensitiveTooltip)
            .AddCheckBox(Strings.IgnoreIncrementalRefreshPartitions, "IgnoreIncrementalRefreshPartitions", Strings.IgnoreIncrementalRefreshPartitionsTooltip);
    }

    internal static FluentCreatorInstance AddJsonSerializationSection(this FluentCreatorInstance fluent, object instance)
    {
        // A 4 by 2 table holding seven check boxes placed left to right and top to bottom, which
        // leaves column 1 of row 3 empty.
        return fluent.AddSection(Strings.JsonSerializationSettings, instance,
                g => { g.Table(rows: 4, columns: 2); },
                Strings.JsonSerializationSettingsTooltip)
            .AddCheckBox(Strings.IgnoreInferredObjects, "IgnoreInferredObjects",
                onCreateControl: c => c.Cell(col: 0, row: 0))
            .AddCheckBox(Strings.IgnoreInferredProperties, "IgnoreInferredProperties",
                onCreateControl: c => c.Cell(col: 1, row: 0))
            .AddCheckBox(Strings.IgnoreTimestamps, "IgnoreTimestamps",
                onCreateControl: c => c.Cell(col: 0, row: 1))
            .AddCheckBox(Strings.IgnoreLineageTags, "IgnoreLineageTags",
                onCreateControl: c => c.Cell(col: 1, row: 1))
            .AddCheckBox(Strings.IgnorePrivacySettings, "IgnorePrivacySettings",
                Strings.IgnorePrivacySettingsTooltip,
                onCreateControl: c => c.Cell(col: 0, row: 2))
            .AddCheckBox(Strings.SplitMultilineStrings, "SplitMultilineStrings",
                onCreateControl: c => c.Cell(col: 1, row: 2))
            .AddCheckBox(Strings.SortArraysByName, "SortArrays", Strings.SortArraysByNameTooltip,
                onCreateControl: c => c.Cell(col: 0, row: 3));
    }

    internal static FluentCreatorInstance AddJsonFolderSection(this FluentCreatorInstance fluent, SerializeOptions options)
    {
        // These locals are filled by the onCreate callbacks and read later by the CheckedChanged
        // handlers; levelsTree stays null until the check-list box is created after the three
        // check boxes.
        CheckEdit chkLocalRelationships = null;
        CheckEdit chkLocalPerspectives = null;
        CheckEdit chkLocalTranslations = null;
        TreeList levelsTree = null;

        return fluent.AddSection(Strings.DatabaseJsonSettings, options, null, Strings.JsonFolderSettingsTooltip)
            .AddCheckBox(Strings.SerializeRelationshipsOnFromTables, "LocalRelationships",
                onCreate: e =>
                {
                    chkLocalRelationships = e;
                    // Ticking the box hides the Relationships row of the level tree and clearing
                    // it shows the row again; this happens only on a change, and SetLevelVisible
                    // ignores a change raised while the tree is still null.
                    e.CheckedChanged += (s, _) => SetLevelVisible(levelsTree, "Relationships", !chkLocalRelationships.Checked);
                })
            .AddCheckBox(Strings.SerializePerspectiveMembershipInfoOnObjects, "LocalPerspectives",
                onCreate: e =>
                {
                    chkLocalPerspectives = e;
                    // Same rule for the Perspectives row.
                    e.CheckedChanged += (s, _) => SetLevelVisible(levelsTree, "Perspectives", !chkLocalPerspectives.Checked);
                })
            .AddCheckBox(Strings.SerializeTranslationsOnTranslatedObjects, "LocalTranslations",
                onCreate: e =>
                {
                    chkLocalTranslations = e;
                    // Same rule for the Translations row.
                    e.CheckedChanged += (s, _) => SetLevelVisible(levelsTree, "Translations", !chkLocalTranslations.Checked);
                })
            .AddCheckBox(Strings.PrefixFileNamesSequentially, "PrefixFilenames")
            .AddCheckListBox(SerializeOptions.AllLevels, "Levels", null,
                e => levelsTree = e,
                displayText: node => SerializeOptionTags.GetTagsLocalizedName(node.Tag as string));
    }

    /// <summary>
    /// Each editor's Tag receives the matching value from defaults when defaults is given;
    /// extraRows adds table rows below the four this section uses, for controls added later to the
    /// same table.
    /// </summary>
    internal static FluentCreatorInstance AddTmdlSettingsSection(this FluentCreatorInstance fluent,
        Func<TmdlSerializeOptions> get, Action<TmdlSerializeOptions> set,
        TmdlSerializeOptions defaults = null, int extraRows = 0)
    {
        // Holds a reference to the indentation-mode combo box so the indentation-width spin
        // box's setter can read its current value.
        ComboBoxEdit cmbIndentation = null;
        // Captured so the indentation combo's setter can read the width currently in the spin box.
        SpinEdit spnIndentationWidth = null;

        // Labels are matched to enum values by index, so each label array must follow the order
        // Enum.GetValues returns, which is ascending value order.
        var newlineItems = new[] { Strings.Default, Strings.WindowsOS, Strings.Linux };
        var newlineValues = Enum.GetValues<Microsoft.AnalysisServices.Tabular.Serialization.NewLineStyle>();
        var casingItems = new[] { Strings.CamelCase, Strings.PascalCase, Strings.Lowercase };
        var casingValues = Enum.GetValues<Microsoft.AnalysisServices.Tabular.Tmdl.TmdlCasingStyle>();
        var trimItems = new[] { Strings.NoTrim, Strings.TrimTrailingWhitespaces, Strings.TrimLeadingCommonWhitespaces };
        var trimValues = Enum.GetValues<Microsoft.AnalysisServices.Tabular.Tmdl.TmdlExpressionTrimStyle>();

        // SpacesIndentation holds both settings: 0 means tabs and a positive number means that
        // many spaces. Choosing Tabs stores 0; choosing Spaces stores the spin value, so with the
        // spin at 4 the record gets 4. The spin shows 4 whenever the stored value is 0 or less,
        // and its setter writes 0 while the combo says Tabs, so the two editors never store a
        // width in tabs mode.
        return fluent.AddSection(Strings.TmdlSettings, null,
                g => g.Table(rows: 4 + extraRows, columns: 2),
                null)
            .AddCheckBox(Strings.IncludeMetadataOrder,
                get: () => get().IncludeRefs,
                set: v => set(get() with { IncludeRefs = v }),
                tooltip: Strings.IncludeMetadataOrderTooltip,
                onCreate: e => { if (defaults != null) e.Tag = defaults.IncludeRefs; },
                onCreateControl: c => c.Cell(col: 0, row: 0, colSpan: 2))
            .AddComboBox(Strings.Indentation,
                new[] { Strings.IndentationModeSpaces, Strings.IndentationModeTabs },
                get: () => get().SpacesIndentation > 0 ? Strings.IndentationModeSpaces : Strings.IndentationModeTabs,
                set: s => set(get() with { SpacesIndentation = s == Strings.IndentationModeTabs ? 0 : (int)spnIndentationWidth.Value }),
                tooltip: Strings.IndentationTooltip,
                onCreate: c => { cmbIndentation = c; c.MaxWidth(130); if (defaults != null) c.Tag = defaults.SpacesIndentation > 0 ? Strings.IndentationModeSpaces : Strings.IndentationModeTabs; },
                onCreateControl: c => c.Cell(col: 0, row: 1))
            .EnableIf(
                v => v as string == Strings.IndentationModeSpaces,
                s => s.AddSpinEdit(Strings.IndentationWidth,
                    get: () => get().SpacesIndentation <= 0 ? 4 : get().SpacesIndentation,
                    set: v => set(get() with { SpacesIndentation = cmbIndentation.EditValue as string == Strings.IndentationModeSpaces ? v : 0 }),
                    tooltip: Strings.IndentationWidthTooltip,
                    onCreate: e => { spnIndentationWidth = e; e.Properties.MinValue = 1; e.Properties.MaxValue = 16; e.MaxWidth(130); if (defaults != null) e.Tag = defaults.SpacesIndentation <= 0 ? 4 : defaults.SpacesIndentation; },
                    onCreateControl: c => c.Cell(col: 0, row: 2)))
            .AddComboBox(Strings.Encoding,
                Enum.GetNames<SerializationEncoding>(), Enum.GetValues<SerializationEncoding>(),
                get: () => get().Encoding,
                set: v => set(get() with { Encoding = v }),
                tooltip: Strings.EncodingTooltip,
                onCreate: e => { e.MaxWidth(200); if (defaults != null) e.Tag = defaults.Encoding.ToString(); },
                onCreateControl: c => c.Cell(col: 0, row: 3))
            .AddComboBox(Strings.NewlineStyle, newlineItems, newlineValues,
                get: () => get().NewLineStyle,
                set: v => set(get() with { NewLineStyle = v }),
                tooltip: Strings.NewlineStyleTooltip,
                onCreate: e => { e.MaxWidth(130); if (defaults != null) e.Tag = Display(newlineItems, newlineValues, defaults.NewLineStyle); },
                onCreateControl: c => c.Cell(col: 1, row: 1))
            .AddComboBox(Strings.CasingStyle, casingItems, casingValues,
                get: () => get().CasingStyle,
                set: v => set(get() with { CasingStyle = v }),
                tooltip: Strings.CasingStyleTooltip,
                onCreate: e => { e.MaxWidth(130); if (defaults != null) e.Tag = Display(casingItems, casingValues, defaults.CasingStyle); },
                onCreateControl: c => c.Cell(col: 1, row: 2))
            .AddComboBox(Strings.ExpressionTrimStyle, trimItems, trimValues,
                get: () => get().ExpressionTrimStyle,
                set: v => set(get() with { ExpressionTrimStyle = v }),
                tooltip: Strings.ExpressionTrimStyleTooltip,
                onCreate: e => { e.MaxWidth(320); if (defaults != null) e.Tag = Display(trimItems, trimValues, defaults.ExpressionTrimStyle); },
                onCreateControl: c => c.Cell(col: 1, row: 3));
    }

    /// <summary>
    /// Adds no section of its own: the check box and the tree go into the current table starting at
    /// firstRow, and the tree is enabled only while the check box is checked. applyDepthDefault,
    /// when set, goes to the check box's Tag.
    /// </summary>
    internal static FluentCreatorInstance AddTmdlDepthSection(this FluentCreatorInstance fluent,
        Func<IEnumerable<string>> getLevels, Action<IImmutableSet<string>> setLevels,
        Func<bool> getApplyDepth, Action<bool> setApplyDepth,
        int firstRow, bool? applyDepthDefault = null, Action<TreeList> capture = null)
    {
        return fluent
            .AddCheckBox(Strings.ApplySerializationDepth,
                getApplyDepth, setApplyDepth,
                tooltip: Strings.ApplySerializationDepthTooltip,
                onCreate: e => { if (applyDepthDefault is bool d) e.Tag = d; },
                onCreateControl: c => c.Cell(row: firstRow, col: 0, colSpan: 2))
            .EnableIf(Fluent.Checked, s =>
                s.AddTmdlDepthTree(getLevels, setLevels, firstRow + 1, capture));
    }

    /// <summary>
    /// On save, TmdlTreeLevels merges the checked rows with any hidden level found in getLevels().
    /// For example, if the stored levels hold A and "Tables/Calculation Items" and the user leaves
    /// B and C checked, the saved set is B, C and "Tables/Calculation Items".
    /// </summary>
    private static FluentCreatorInstance AddTmdlDepthTree(this FluentCreatorInstance fluent,
        Func<IEnumerable<string>> getLevels, Action<IImmutableSet<string>> setLevels, int firstRow,
        Action<TreeList> capture = null)
    {
        return fluent
            .AddCheckListBox(TmdlTreeRows,
                getLevels,
                checkedLevels => setLevels(TmdlTreeLevels(checkedLevels, getLevels())),
                t =>
                {
                    // Configured before capture runs, so the caller receives a tree whose check
                    // handlers are already attached.
                    ConfigureTmdlDepthTree(t);
                    capture?.Invoke(t);
                },
                onCreateControl: c => c.Cell(row: firstRow, col: 0, colSpan: 2),
                displayText: node => SerializeOptionTags.GetTagsLocalizedName(node.Tag as string))
            .AddLabel(Strings.TmdlSerializationDepthHint,
                onCreate: l => l.Appearance.ForeColor = SystemColors.GrayText,
                onCreateControl: c => c.Cell(row: firstRow + 1, col: 0, colSpan: 2));
    }

    /// <summary>
    /// Lock rows that are not split levels (kept checked and grayed out) and keep
    /// Tables/Columns and Tables/Hierarchies checked together.
    /// </summary>
    private static void ConfigureTmdlDepthTree(TreeList treeList)
    {
        // Shared by the handlers below; it stops the handler's own assignments to Checked from
        // running the sync logic again.
        bool syncing = false;
        treeList.BeforeCheckNode += (s, e) =>
        {
            // Rows outside TmdlSplitLevels cannot be toggled by the user.
            if (!IsEditableLevel(e.Node))
                e.CanCheck = false;
        };
        treeList.AfterCheckNode += (s, e) =>
        {
            if (syncing)
                return;
            syncing = true;
            try
            {
                // If a locked row still ends up unchecked, it is checked again and no partner sync
                // follows; finally still clears syncing.
                if (!IsEditableLevel(e.Node) && !e.Node.Checked)
                {
                    // Locked rows are always kept checked.
                    e.Node.Checked = true;
                    return;
                }

                // Only Tables/Columns and Tables/Hierarchies are paired; checking or clearing
                // either one sets the other to the same state, and every other row stops here.
                var partnerTag = (e.Node.Tag as string) switch
                {
                    "Tables/Columns" => "Tables/Hierarchies",
                    "Tables/Hierarchies" => "Tables/Columns",
                    _ => null
                };
                if (partnerTag == null)
                    return;

                var partner = treeList.FindNode(n => n.Tag as string == partnerTag);
                // Assigns only when the states differ, and does nothing if the partner row is not
                // in the tree.
                if (partner != null && partner.Checked != e.Node.Checked)
                    partner.Checked = e.Node.Checked;
            }
            finally
            {
                syncing = false;
            }
        };
        // Locked rows are drawn in gray text so they read as fixed.
        treeList.NodeCellStyle += (s, e) =>
        {
            if (!IsEditableLevel(e.Node))
                e.Appearance.ForeColor = SystemColors.GrayText;
        };
    }

    /// <summary>
    /// A row is editable only when its Tag is one of the split levels, compared without regard to
    /// case.
    /// </summary>
    private static bool IsEditableLevel(TreeListNode node)
        => SerializeOptions.TmdlSplitLevels.Contains(node.Tag as string, StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// Does nothing when the tree has not been created yet or has no row with that tag.
    /// </summary>
    private static void SetLevelVisible(TreeList tree, string tag, bool visible)
    {
        var node = tree?.FindNode(n => n.Tag as string == tag);
        if (node != null)
            node.Visible = visible;
    }

    /// <summary>
    /// Returns the label at the value's index, so values[1] gives items[1]; a value not in values
    /// falls back to its ToString() text.
    /// </summary>
    private static string Display<T>(string[] items, T[] values, T value)
    {
        var idx = Array.IndexOf(values, value);
        return idx < 0 ? value.ToString() : items[idx];
    }
}
