using System.Text;

namespace WelriTia.Shared.Services;

/// <summary>
/// Formats an exception and its inner exception chain into a human readable string, for the crash dialog and for telemetry.
/// </summary>
/// <remarks>
/// <para>
/// Exception messages are passed through <see cref="SensitiveProcessor.StripSensitive"/> (after masking file names) before they are included in the result.
/// </para>
/// <para>
/// <see cref="FormatExceptionChain"/> degrades gradually: it first asks for the full chain and, only when the result is too long, asks again
/// with increasingly tighter limits. Whatever happens the result never exceeds the requested length.
/// </para>
/// </remarks>
internal static class ExceptionFormatter
{
    private const string InnerExceptionPrefix = " ---> ";
    private const string EndOfInnerExceptionStack = "   --- End of inner exception stack trace ---";

    /// <summary>Hard cap on the number of chained exceptions that are serialized, protects against very deep chains.</summary>
    private const int MaxExceptionDepth = 32;

    private const string TruncationMarker = "   --- Truncated ---";

    /// <summary>
    /// The increasingly tighter limits that are tried (in order) when the full chain does not fit into the requested length.
    /// </summary>
    private static readonly Limits[] ShorteningSteps =
    [
        new(MaxMessageLength: 2048, MaxFrames: int.MaxValue, MaxAggregateEntries: int.MaxValue),
        new(MaxMessageLength: 512, MaxFrames: int.MaxValue, MaxAggregateEntries: int.MaxValue),
        new(MaxMessageLength: 128, MaxFrames: int.MaxValue, MaxAggregateEntries: int.MaxValue),
        new(MaxMessageLength: 128, MaxFrames: 3, MaxAggregateEntries: int.MaxValue),
        new(MaxMessageLength: 128, MaxFrames: 1, MaxAggregateEntries: 10),
        new(MaxMessageLength: 64, MaxFrames: 1, MaxAggregateEntries: 3)
    ];

    private static readonly Limits Unlimited = new(
        MaxMessageLength: int.MaxValue,
        MaxFrames: int.MaxValue,
        MaxAggregateEntries: int.MaxValue
    );

    /// <summary>
    /// The per-element limits applied while serializing one exception chain.
    /// </summary>
    /// <param name="MaxMessageLength">The longest any single exception message (outer exceptions as well as inner exceptions) may be.</param>
    /// <param name="MaxFrames">The maximum number of stack frames kept per exception. The innermost exception keeps its full stack trace nevertheless.</param>
    /// <param name="MaxAggregateEntries">The maximum number of individually reported inner exceptions of an <see cref="AggregateException"/>.</param>
    private sealed record Limits(int MaxMessageLength, int MaxFrames, int MaxAggregateEntries);

    /// <summary>
    /// Passed down the exception chain.
    /// </summary>
    /// <param name="Builder">The string builder all output ends up in.</param>
    /// <param name="Seen">The exceptions the formatter already reported, used to break reference cycles.</param>
    /// <param name="Limits">The limits applied to every element.</param>
    /// <param name="Innermost">
    /// The innermost exception of the chain, it is kept complete (including its stack trace) while outer exceptions may be trimmed.
    /// </param>
    private sealed record FormatContext(StringBuilder Builder, HashSet<Exception> Seen, Limits Limits, Exception Innermost);

    /// <summary>
    /// Formats an exception together with all of its inner exceptions.
    /// </summary>
    /// <param name="exception">The exception to format. May be <see langword="null"/>.</param>
    /// <param name="maxLength">The returned string never exceeds this length.</param>
    /// <returns>The formatted exception chain.</returns>
    /// <remarks>
    /// The chain is first serialized complete. Only if that takes more than <paramref name="maxLength"/> characters is it serialized again with
    /// progressively tighter limits.
    /// </remarks>
    internal static string FormatExceptionChain(Exception? exception, int maxLength = int.MaxValue)
    {
        var result = Format(exception, Unlimited);
        foreach (var step in ShorteningSteps)
        {
            // The unlimited result is checked here first, so a chain that already fits is returned
            // without being serialized again. Each later pass starts over from the exception and
            // never re-trims an earlier result.
            if (result.Length <= maxLength) return result;
            result = Format(exception, step);
        }
        // Even the tightest step can be too long, for example with deep chains or an innermost
        // exception whose stack trace is always kept whole. A hard cut is then the only way left
        // to keep the length promise.
        return result.Length > maxLength ? Truncate(result, maxLength) : result;
    }

    /// <summary>
    /// Serializes the exception chain once, using the given limits.
    /// </summary>
    private static string Format(Exception? exception, Limits limits)
    {
        // A null exception yields a fixed placeholder and never reaches the chain walk.
        if (exception is null) return "(no exception)";

        var sb = new StringBuilder();
        try
        {
            // Innermost is computed once per pass, so the comparison in AppendException is by
            // reference against this single instance.
            AppendException(
                new FormatContext(sb, new HashSet<Exception>(ReferenceEqualityComparer.Instance), limits, Innermost(exception)),
                exception,
                depth: 0
            );
        }
        catch (Exception formatException)
        {
            // The formatter itself must never be the reason a crash report cannot be recorded.
            sb.Append(Environment.NewLine)
              .Append("   --- The rest of the exception chain could not be formatted (")
              .Append(formatException.GetType().ToString()).Append(") ---");
        }
        return sb.ToString();
    }

    private static Exception Innermost(Exception exception)
    {
        // The set stops the walk on a cyclic InnerException chain. The last new exception before
        // the loop is then treated as innermost.
        var seen = new HashSet<Exception>(ReferenceEqualityComparer.Instance) { exception };
        while (exception.InnerException is { } inner && seen.Add(inner)) exception = inner;
        return exception;
    }

    private static void AppendException(FormatContext context, Exception exception, int depth)
    {
        var sb = context.Builder;
        var type = exception.GetType().ToString();
        sb.Append(type);

        // The type name is written before the cycle check, so a repeated exception still shows its
        // type next to the marker.
        if (!context.Seen.Add(exception))
        {
            sb.Append(" (already reported above)");
            return;
        }

        // Null or empty messages leave the type name on its own, without a colon.
        if (PublicMessage(exception) is { Length: > 0 } message)
        {
            sb.Append(": ").Append(Shorten(SensitiveProcessor.StripSensitive(MaskFileNames(exception, message)), context.Limits.MaxMessageLength));
        }

        // The depth check comes after the message, so the deepest reported level keeps its message
        // but loses its inner exceptions, stack trace and aggregate entries.
        if (depth >= MaxExceptionDepth)
        {
            sb.Append(Environment.NewLine)
              .Append("   --- Exception chain truncated after ").Append(MaxExceptionDepth).Append(" levels ---");
            return;
        }

        if (exception.InnerException is { } inner)
        {
            sb.Append(Environment.NewLine).Append(InnerExceptionPrefix);
            AppendException(context, inner, depth + 1);
            sb.Append(Environment.NewLine).Append(EndOfInnerExceptionStack);
        }

        if (exception.StackTrace is { Length: > 0 } stackTrace)
        {
            sb.Append(Environment.NewLine)
              .Append(ReferenceEquals(exception, context.Innermost) ? stackTrace : TopFrames(stackTrace, context.Limits.MaxFrames));
        }

        if (exception is AggregateException aggregate) AppendAggregateInnerExceptions(context, aggregate, depth);
    }

    /// <summary>
    /// Returns the message of the exception that is safe to be reported to external parties.
    /// </summary>
    /// <remarks>
    /// Messages of <see cref="GitCliWrapper.GitException"/> are masked through <see cref="GitTelemetryMask.Mask"/>.
    /// </remarks>
    private static string? PublicMessage(Exception exception) => exception is GitCliWrapper.GitException
        ? GitTelemetryMask.Mask(exception.Message)
        : exception.Message;

    private static string Shorten(string message, int maxLength)
    {
        if (message.Length <= maxLength) return message;

        // If the last kept char is a high surrogate, it is dropped as well so a pair is never
        // split. With maxLength 5 and a high surrogate at index 4, only 4 chars are kept and the
        // count covers the rest.
        var cut = char.IsHighSurrogate(message[maxLength - 1]) ? maxLength - 1 : maxLength;
        return string.Concat(message.AsSpan(0, cut), " ... (", (message.Length - cut).ToString(System.Globalization.CultureInfo.InvariantCulture), " more characters)");
    }

    /// <summary>
    /// Keeps only the top <paramref name="maxFrames"/> frames of a stack trace.
    /// </summary>
    private static string TopFrames(string stackTrace, int maxFrames)
    {
        // Unlimited frames skip the split, so the stack trace is returned unchanged, including its
        // original line endings.
        if (maxFrames == int.MaxValue) return stackTrace;

        // With RemoveEmptyEntries, a "\r\n" line ending counts as one separator and not as an
        // empty frame. Kept frames are rejoined with Environment.NewLine.
        var frames = stackTrace.Split(['\r', '\n'], StringSplitOptions.RemoveEmptyEntries);
        return frames.Length <= maxFrames
            ? stackTrace
            : string.Join(Environment.NewLine, frames, 0, maxFrames) + Environment.NewLine + "   ... (" + (frames.Length - maxFrames).ToString(System.Globalization.CultureInfo.InvariantCulture) + " more frames)";
    }

    private static string Truncate(string text, int maxLength)
    {
        // Space is reserved for the marker, so the final length is exactly maxLength, or one less
        // after a surrogate step-back.
        var end = maxLength - Environment.NewLine.Length - TruncationMarker.Length;
        // When maxLength leaves no room for the newline and marker, a plain cut is used. With a
        // marker of 19 characters and a two-character newline, any maxLength up to 21 ends up
        // here.
        if (end <= 0) return text[..maxLength];

        // Never cut a surrogate pair in half.
        if (char.IsHighSurrogate(text[end - 1])) end--;
        return string.Concat(text.AsSpan(0, end), Environment.NewLine, TruncationMarker);
    }

    /// <summary>
    /// Replaces all occurrences of every missing or locked file path that belongs to <paramref name="exception"/> (including its inner and aggregate
    /// exceptions) with as many asterisks, so the length of the original value is preserved.
    /// </summary>
    /// <remarks>
    /// The paths are taken from the <see cref="FileNotFoundException.FileName"/> and <see cref="FileLoadException.FileName"/> properties,
    /// not parsed from the message.
    /// </remarks>
    internal static string MaskFileNames(Exception? exception, string text)
    {
        if (exception is null || string.IsNullOrEmpty(text)) return text;

        var seen = new HashSet<Exception>(ReferenceEqualityComparer.Instance);
        var queue = new Stack<Exception>();
        queue.Push(exception);

        while (queue.Count > 0)
        {
            var current = queue.Pop();
            // The seen set guards against cycles and against exceptions shared between an
            // aggregate and its inner chain.
            if (current is null || !seen.Add(current)) continue;

            var fileName = current switch
            {
                FileNotFoundException { FileName: { Length: > 0 } notFound } => notFound,
                FileLoadException { FileName: { Length: > 0 } locked } => locked,
                _ => null
            };
            if (!string.IsNullOrEmpty(fileName))
            {
                // Asterisks of the same length keep the text length unchanged. The match ignores
                // case, as paths on some platforms are compared case-insensitively.
                text = text.Replace(fileName, new('*', fileName.Length), StringComparison.OrdinalIgnoreCase);
            }

            // A null InnerException may be pushed here. It is discarded when popped.
            queue.Push(current.InnerException);
            if (current is AggregateException aggregate) foreach (var inner in aggregate.InnerExceptions) queue.Push(inner);
        }
        return text;
    }

    /// <summary>
    /// Gets the <see cref="Exception.Source"/>, masked against file paths and processed by <see cref="SensitiveProcessor.StripSensitive"/>.
    /// </summary>
    internal static string? MaskSource(Exception? exception) => exception?.Source is { Length: > 0 } source
        ? SensitiveProcessor.StripSensitive(MaskFileNames(exception, source))
        : null;

    private static void AppendAggregateInnerExceptions(FormatContext context, AggregateException aggregate, int depth)
    {
        var sb = context.Builder;
        var innerExceptions = aggregate.InnerExceptions;
        var reported = 0;
        for (var i = 0; i < innerExceptions.Count; i++)
        {
            // AggregateException.InnerException is the first entry of InnerExceptions and was
            // already written through the InnerException path, so it is skipped here. Null entries
            // are skipped too.
            if (innerExceptions[i] is not { } inner || ReferenceEquals(inner, aggregate.InnerException)) continue;
            if (reported == context.Limits.MaxAggregateEntries)
            {
                sb.Append(Environment.NewLine)
                  .Append(InnerExceptionPrefix).Append('(')
                  .Append((innerExceptions.Count - i).ToString(System.Globalization.CultureInfo.InvariantCulture))
                  .Append(" more inner exceptions) <---")
                  .Append(Environment.NewLine);
                break;
            }

            sb.Append(Environment.NewLine)
              .Append(InnerExceptionPrefix)
              .Append("(Inner Exception #").Append(i).Append(") ");
            AppendException(context, inner, depth + 1);
            sb.Append("<---")
              .Append(Environment.NewLine);

            reported++;
        }
    }
}
