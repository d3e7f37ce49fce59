/*
 * Keeps an editable copy of a model's serialization options for a dialog and writes them back to
 * the handler only when they changed. Begin picks the starting options, normalizes their levels
 * for the disk format and decides whether the depth toggle shows. The constructor snapshots the
 * result as JSON, so normalization done in Begin never counts as an edit by itself.
 */
using System;
using System.Collections.Immutable;
using System.Linq;
using Newtonsoft.Json;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;
using WelriTia.TOMWrapper.Serialization;
using WelriTia.UI.Dialogs;

namespace WelriTia.UI.Services;

internal sealed class ModelSerializeOptionsEdit
{
    private readonly ITabularModelHandler handler;
    /// <summary>
    /// JSON of Edited() taken at construction; Apply compares against it to detect edits.
    /// </summary>
    private readonly string originalJson;

    public SerializeOptions Options { get; }

    public TmdlSerializeOptions TmdlOptions { get; set; }

    public ModelDiskMode DiskMode { get; }

    public bool IsTmdl => DiskMode == ModelDiskMode.TmdlFolder;

    public bool ShowsDepthToggle { get; }

    /// <summary>
    /// Edited reads this only when ShowsDepthToggle is true; otherwise the stored depth flag is
    /// kept.
    /// </summary>
    public bool ApplyDepth { get; set; }

    public IImmutableSet<string> Levels { get; set; }

    private ModelSerializeOptionsEdit(ITabularModelHandler handler, SerializeOptions options, ModelDiskMode diskMode, bool showsDepthToggle, bool applyDepth)
    {
        this.handler = handler;
        Options = options;
        // SerializeDefaults is forced off here and again in Edited, so the snapshot and the
        // applied options agree on it.
        TmdlOptions = options.TmdlOptions with { SerializeDefaults = false };
        Levels = options.Levels;
        DiskMode = diskMode;
        ShowsDepthToggle = showsDepthToggle;
        ApplyDepth = applyDepth;
        originalJson = JsonConvert.SerializeObject(Edited());
    }

    public static ModelSerializeOptionsEdit Begin(ITabularModelHandler handler, ModelDiskMode diskMode, bool perObjectFiles, Preferences preferences, string databaseNameOverride)
    {
        bool isTmdl = diskMode == ModelDiskMode.TmdlFolder;
        bool hasSerializeOptions = handler.HasSerializeOptions;
        // Stored options are copied with an empty with-expression; without them, defaults come
        // from preferences using the save format that matches the disk mode.
        SerializeOptions options = hasSerializeOptions ? handler.SerializeOptions with { } : PreferencesConverter.GetSerializeOptions(preferences, databaseNameOverride, isTmdl ? SaveFormat.TMDL : SaveFormat.WelriTiaFolder);
        // Depth starts on only for options already stored on the handler whose levels include at
        // least one TMDL split level.
        bool applyDepth = hasSerializeOptions && options.TmdlApplySerializationDepth && options.Levels.Overlaps(SerializeOptions.TmdlSplitLevels);
        bool showsDepthToggle = isTmdl && perObjectFiles;
        // TMDL without per-object files takes neither branch and keeps its levels as loaded.
        if (showsDepthToggle)
        {
            options = WithLevelsAsTheTmdlDepthTreeAppliesThem(options);
        }
        else if (!isTmdl)
        {
            options = WithLevelsAsTheJsonDepthTreeAppliesThem(options);
        }
        return new ModelSerializeOptionsEdit(handler, options, diskMode, showsDepthToggle, applyDepth);
    }

    public bool Apply()
    {
        SerializeOptions options = Edited();
        // Equal JSON means nothing was edited, so the handler is left untouched and the caller
        // gets false.
        if (JsonConvert.SerializeObject(options) == originalJson)
        {
            return false;
        }

        handler.SerializeOptions = options;
        return true;
    }

    private SerializeOptions Edited()
    {
        return Options with
        {
            TmdlOptions = TmdlOptions with { SerializeDefaults = false },
            TmdlApplySerializationDepth = ShowsDepthToggle ? ApplyDepth : Options.TmdlApplySerializationDepth,
            Levels = ShowsDepthToggle ? Levels : Options.Levels,
        };
    }

    private static SerializeOptions WithLevelsAsTheJsonDepthTreeAppliesThem(SerializeOptions options)
    {
        return options with { Levels = CanonicalLevels(options.Levels) };
    }

    private static SerializeOptions WithLevelsAsTheTmdlDepthTreeAppliesThem(SerializeOptions options)
    {
        // Fixed TMDL levels are always added; columns and hierarchies are paired, so a set holding
        // only Tables/Columns also gains Tables/Hierarchies.
        IImmutableSet<string> levels = options.Levels.Union(SerializeOptionsSections.TmdlFixedLevels);
        if (levels.Contains("Tables/Columns") || levels.Contains("Tables/Hierarchies"))
        {
            levels = levels.Add("Tables/Columns").Add("Tables/Hierarchies");
        }
        return options with { Levels = CanonicalLevels(levels) };
    }

    private static IImmutableSet<string> CanonicalLevels(IImmutableSet<string> levels)
    {
        // Keeps only names listed in AllLevels, dropping unknown entries; matching uses the input
        // set's comparer, while the result compares case-insensitively.
        return SerializeOptions.AllLevels.Where(levels.Contains).ToImmutableHashSet(StringComparer.OrdinalIgnoreCase);
    }
}
