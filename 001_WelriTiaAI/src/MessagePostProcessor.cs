using System.Text.RegularExpressions;
using Microsoft.Extensions.AI;

namespace WelriTia.AI;

/// <summary>
/// Cleans malformed <artifact>…</artifact> markup that some models emit:
///   • repeated nested opening tags   <artifact …><artifact …><artifact …>
///   • unclosed tags at end of stream
/// </summary>
internal sealed class MessagePostProcessor : IMessagePostProcessor
{
    private static readonly Regex ArtifactOpenTagRegex =
        new(@"<artifact( [^>]*)?>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    private static readonly Regex ArtifactCloseTagRegex =
        new(@"</artifact>", RegexOptions.IgnoreCase | RegexOptions.Compiled);

    public ChatMessage Process(ChatMessage raw)
    {
        // 1. Isolate what we work on
        string text = raw.Text ?? string.Empty;

        // 2. Fix nested opens
        text = RemoveNestedArtifactOpens(text);

        // 3. Auto-close dangling tags
        int missingCloses =
            ArtifactOpenTagRegex.Matches(text).Count -
            ArtifactCloseTagRegex.Matches(text).Count;

        // Surplus closing tags make this negative; they are left as they are, not removed.
        if (missingCloses > 0)
        {
            // Eleven is the length of "</artifact>", so the buffer never needs to grow.
            var sb = new System.Text.StringBuilder(text.Length + missingCloses * 11);

            sb.Append(text);                       // original text
            for (var i = 0; i < missingCloses; i++)
                sb.Append("</artifact>");          // append missing closes

            text = sb.ToString();
        }

        // 4. Return a new message only if anything changed
        if (!string.Equals(text, raw.Text, StringComparison.Ordinal))
        {
            var cleaned = new ChatMessage(raw.Role, text) { AuthorName = raw.AuthorName };
            // The properties are copied into a new dictionary so that later edits to the cleaned
            // message do not touch the original's dictionary.
            if (raw.AdditionalProperties is not null)
            {
                cleaned.AdditionalProperties = [];
                foreach (var kvp in raw.AdditionalProperties)
                    cleaned.AdditionalProperties[kvp.Key] = kvp.Value;
            }

            return cleaned;
        }

        return raw;
    }

    /// <summary>
    /// Keeps only the FIRST opening tag in any consecutive run.
    /// </summary>
    private static string RemoveNestedArtifactOpens(string input)
    {
        var sb = new System.Text.StringBuilder(input.Length);
        int depth = 0;
        int last = 0;

        foreach (Match m in ArtifactOpenTagRegex.Matches(input))
        {
            // a closing tag ends the current run
            if (ArtifactCloseTagRegex.IsMatch(input.Substring(last, m.Index - last)))
                depth = 0;

            sb.Append(input, last, m.Index - last);   // text before tag

            // Only the first opener after the start or after any closing tag is kept; later
            // openers in the same run are dropped along with their attributes. Text between
            // dropped openers is still copied.
            if (depth == 0)
            {
                // first opener in a run → keep
                sb.Append(m.Value);
                depth = 1;
            }

            last = m.Index + m.Length;
        }

        sb.Append(input, last, input.Length - last); // tail end
        return sb.ToString();
    }
}
