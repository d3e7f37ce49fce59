using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using Formatting = Newtonsoft.Json.Formatting;
using WelriTia.TOMWrapper;
using WelriTia.Shared.AdvancedRefresh;

namespace WelriTia.Shared.Services;

/// <summary>
/// Request snapshot. Null or empty option fields mean "leave the generated TMSL as is", and
/// ApplyRefreshPolicy defaults to true, which is also the no-change value.
/// </summary>
internal record RefreshConfig(
    RefreshType RefreshType,
    bool ApplyRefreshPolicy = true,
    DateTime? EffectiveDate = null,
    int? MaxParallelism = null,
    List<OverrideCollection> Overrides = null
)
{
    // Project the dialog/Toolbox Settings object to the pure request snapshot.
    //
    // The incremental-refresh controls (Apply Refresh Policy, Effective Date) are only meaningful for a policy-driven
    // request. When that request can't be issued, we strip them, so no stray applyRefreshPolicy/effectiveDate is sent.
    // Max Parallelism and the overrides are kept on both paths.
    public static RefreshConfig FromAdvancedSettings(Settings settings, bool incrementalRefreshAvailable) => new(
        RefreshType: settings.RefreshType,
        ApplyRefreshPolicy: !incrementalRefreshAvailable || settings.ApplyRefreshPolicy,
        EffectiveDate: incrementalRefreshAvailable ? settings.EffectiveDate : null,
        MaxParallelism: settings.MaxParallelism,
        Overrides: settings.OverrideProfile?.Overrides
    );
}

internal static class RefreshScriptHelper
{
    public static string EnhanceRefreshTmsl(string tmsl, RefreshConfig config, Newtonsoft.Json.Formatting formatting = Formatting.None)
    {
        // Fast path: when every option is at its no-change value, the input is returned verbatim
        // and never parsed, and the formatting argument is ignored.
        if (config.ApplyRefreshPolicy && !config.EffectiveDate.HasValue && !config.MaxParallelism.HasValue && (config.Overrides?.Count ?? 0) == 0) return tmsl;

        var jObj = JObject.Parse(tmsl);
        var refreshToken = jObj["refresh"];
        if (refreshToken is not null)
        {
            // Generic requests only override applyRefreshPolicy when they explicitly disable policy usage
            // (or when date support requires it) so the serializer's defaults remain intact otherwise.
            if (!config.ApplyRefreshPolicy || config.EffectiveDate.HasValue) refreshToken["applyRefreshPolicy"] = config.ApplyRefreshPolicy;
            // Written as date and time of day only, with no offset or fractional seconds.
            if (config.EffectiveDate.HasValue) refreshToken["effectiveDate"] = config.EffectiveDate.Value.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
        }

        // Overrides are attached only to a "refresh" command. Without that property they are
        // silently dropped.
        if (config.Overrides?.Count > 0 && refreshToken is not null)
        {
            // Use the OverrideCollection converter so the "overrides" array is serialized in the TMSL format the
            // Advanced Refresh dialog produces.
            var overrides = JsonConvert.SerializeObject(config.Overrides, new JsonConverter[] { new OverrideCollectionConverter() });
            refreshToken["overrides"] = JArray.Parse(overrides);
        }

        // Zero or negative parallelism is ignored. A positive value wraps the whole command as the
        // sole operation of a sequence, e.g. 4 gives
        // {"sequence":{"maxParallelism":4,"operations":[<command>]}}.
        if (config.MaxParallelism.HasValue && config.MaxParallelism.Value > 0)
            return new JObject(
            new JProperty("sequence", new JObject(
                new JProperty("maxParallelism", config.MaxParallelism.Value),
                new JProperty("operations", new JArray(jObj))
            ))).ToString(formatting);

        return jObj.ToString(formatting);
    }
}
