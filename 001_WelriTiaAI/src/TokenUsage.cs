using Microsoft.Extensions.AI;

namespace WelriTia.AI;

/// <summary>
/// Tracks cumulative token usage for a single request.
/// </summary>
internal sealed class TokenUsage
{
    // --- Context window gauge ---

    /// <summary>
    /// The prompt-side token count of the context, i.e. what currently occupies the context
    /// window. Unlike the billed fields below, this is NOT accumulated across calls: it is
    /// overwritten by each <see cref="SetBaseline"/> / <see cref="SetEstimate"/>.
    /// </summary>
    public int InputTokens { get; set; }

    /// <summary>Output tokens accumulated by <see cref="AddOutput"/> since the last <see cref="SetBaseline"/>.</summary>
    public int OutputTokens { get; set; }

    /// <summary>
    /// Overwritten together with InputTokens; SetBaseline reads it from the response, SetEstimate
    /// zeroes it.
    /// </summary>
    public int CachedInputTokens { get; set; }

    public int CacheCreationInputTokens { get; set; }

    /// <summary>
    /// A context-window figure, not a billed one; it ignores cached and cache-creation counts.
    /// </summary>
    public int TotalTokens => InputTokens + OutputTokens;

    // --- Cumulative billed usage (sum across calls) ---

    public int BilledInputTokens { get; set; }

    /// <summary>
    /// Unlike OutputTokens, these billed sums are never reset by SetBaseline or SetEstimate.
    /// </summary>
    public int BilledOutputTokens { get; set; }

    public int BilledCachedInputTokens { get; set; }

    public int BilledCacheCreationTokens { get; set; }

    /// <summary>
    /// Cached and cache-creation tokens are not added here.
    /// </summary>
    public int TotalBilledTokens => BilledInputTokens + BilledOutputTokens;

    // --- Tool-call overhead (what the gauge doesn't show) ---

    /// <summary>
    /// Sum of the input tokens across all calls that happened after the first — i.e. the
    /// cumulative overhead accrued once tool calls began returning results into the context.
    /// </summary>
    public int ToolCallInputTokens { get; set; }

    /// <summary>
    /// Whether the first LLM call of the current request has been observed. Used to
    /// distinguish the initial prompt cost (not counted as overhead) from subsequent
    /// calls that carry accumulated tool results.
    ///
    /// Set via <see cref="SetBaseline"/> which marks the request as in-progress.
    /// Callers must call <see cref="SetBaseline"/> exactly once per request
    /// (i.e. at ResponseStart) to keep this accurate.
    /// </summary>
    private bool _isFirstCallInTurn;

    /// <summary>
    /// Sets token counts from a single pre-populated value (e.g. a rough estimate).
    /// Resets the context gauge since this represents a fresh context.
    /// Does NOT affect cumulative billed fields.
    /// </summary>
    public void SetEstimate(int inputTokens)
    {
        // Billed totals and the first-call flag are left as they are.
        InputTokens = inputTokens;
        OutputTokens = 0;
        CachedInputTokens = 0;
        CacheCreationInputTokens = 0;
    }

    /// <summary>
    /// Sets baseline input token counts from a single API response and resets the output
    /// count. Use this at ResponseStart.
    /// </summary>
    public void SetBaseline(UsageContent usage)
    {
        // A missing input count keeps the previous InputTokens instead of zeroing it.
        if (usage.Details?.InputTokenCount is { } inputTokens)
            InputTokens = (int)inputTokens;
        CachedInputTokens = (int)(usage.Details?.CachedInputTokenCount ?? 0);
        // Cache creation comes only from the "CacheCreationInputTokens" entry of the additional
        // counts; without it the gauge resets to zero.
        if (usage.Details?.AdditionalCounts is { } counts &&
            counts.TryGetValue("CacheCreationInputTokens", out var cacheCreation))
            CacheCreationInputTokens = (int)cacheCreation;
        else
            CacheCreationInputTokens = 0;
        OutputTokens = 0;

        // The next AddOutput call is treated as the initial prompt and kept out of
        // ToolCallInputTokens.
        _isFirstCallInTurn = true;
    }

    /// <summary>
    /// Adds the tokens of a single call to the output gauge and cumulative totals.
    /// </summary>
    public void AddOutput(UsageContent usage)
    {
        // A missing input count is treated as zero, so the billed and overhead sums skip it.
        var onThisCallInput = (int)(usage.Details?.InputTokenCount ?? 0);

        // --- Gauge (accumulate OutputTokens) ---
        if (usage.Details?.OutputTokenCount is { } outputTokens)
            OutputTokens += (int)outputTokens;

        // --- Cumulative billed totals ---
        BilledInputTokens += onThisCallInput;
        if (usage.Details?.OutputTokenCount is { } billedOut)
            BilledOutputTokens += (int)billedOut;

        BilledCachedInputTokens += (int)(usage.Details?.CachedInputTokenCount ?? 0);

        if (usage.Details?.AdditionalCounts is { } counts &&
            counts.TryGetValue("CacheCreationInputTokens", out var cacheCreation))
        {
            BilledCacheCreationTokens += (int)cacheCreation;
        }

        // --- Tool-call overhead (non-first calls only) ---
        if (!_isFirstCallInTurn)
        {
            // Example: calls of 1000, 1200 and 1500 input tokens after one SetBaseline give 2700
            // here and 3700 billed.
            ToolCallInputTokens += onThisCallInput;
        }
        // Cleared after every call, so only the first AddOutput after SetBaseline is exempt.
        _isFirstCallInTurn = false;
    }
}
