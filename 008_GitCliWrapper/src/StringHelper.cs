using System;

namespace GitCliWrapper;

internal static class StringHelper
{
    private static readonly string[] s_lineBreaks = ["\r\n", "\n"];

    /// <summary>
    /// Splits text at "\r\n" or "\n"; empty lines are dropped, so empty text gives no lines.
    /// </summary>
    public static string[] SplitLines(string text) => text.Split(s_lineBreaks, StringSplitOptions.RemoveEmptyEntries);
}
