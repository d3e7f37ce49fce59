using System;

namespace WelriTia.AI.Tools
{
    /// <summary>
    /// Escapes free text for use inside a markdown table cell.
    /// </summary>
    internal static class MarkdownTable
    {
        /// <summary>
        /// Renders <paramref name="text"/> safe for a single pipe-table cell. Backslashes are escaped first
        /// so the ones the pipe escape produces are not doubled, and each line break becomes
        /// <c>&lt;br&gt;</c> so a multi-line TOM description does not break table rows.
        /// </summary>
        internal static string EscapeCell(string text)
        {
            // Order matters: escaping backslashes after pipes would double the backslash added
            // before each pipe, and "\r\n" must be replaced before the lone "\n" and "\r" or it
            // would become two breaks.
            return text
                .Replace("\\", "\\\\")
                .Replace("|", "\\|")
                .Replace("\r\n", "<br>")
                .Replace("\n", "<br>")
                .Replace("\r", "<br>");
        }
    }
}
