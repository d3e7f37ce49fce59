/*
 * Builds .gitignore patterns from repository paths or extensions and appends them to an ignore
 * file. PathPattern and ExtensionPattern pass their input through Escape, so git does not read it
 * as wildcards, negation or comments. Append then writes the patterns in the file's existing
 * line-ending style.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace WelriTia.Shared.Services;

internal static class GitIgnoreFile
{
    public const string FileName = ".gitignore";

    /// <summary>
    /// The leading slash anchors the pattern to the ignore file's folder, and the trailing slash
    /// limits it to folders, so folder "a" gives "/a/".
    /// </summary>
    public static string PathPattern(string gitPath, bool isFolder) => "/" + Escape(gitPath) + (isFolder ? "/" : "");

    public static string ExtensionPattern(string extension)
    {
        if (string.IsNullOrEmpty(extension) || extension == ".")
            throw new ArgumentException("A file without an extension cannot be ignored by extension.", nameof(extension));
        return "**/*" + Escape(extension);
    }

    public static string Escape(string path)
    {
        var trimmed = path.TrimEnd(' ');
        var sb = new StringBuilder();
        foreach (var c in trimmed)
        {
            switch (c)
            {
                case '*': case '?': case '[': case '\\':
                    sb.Append('\\');
                    break;
            }
            sb.Append(c);
        }
        if (sb.Length > 0 && (sb[0] == '!' || sb[0] == '#'))
            sb.Insert(0, '\\');
        // Git drops unescaped trailing spaces, so each trimmed space is put back escaped: "x  "
        // becomes "x\ \ ".
        for (var i = trimmed.Length; i < path.Length; i++)
            sb.Append("\\ "); // backslash-escaped trailing space
        return sb.ToString();
    }

    public static void Append(string gitIgnorePath, IEnumerable<string> patterns)
    {
        var items = patterns.ToList();
        if (items.Count == 0)
            return;

        // File.AppendAllText does not separate appends for us: if the existing file
        // lacks a trailing newline, the first pattern would be glued onto the last
        // line and silently fail to match.
        var existing = File.Exists(gitIgnorePath) ? File.ReadAllText(gitIgnorePath) : "";
        // CRLF is kept if the file already uses it, otherwise LF, including for a missing or empty
        // file.
        var newLine = existing.Contains("\r\n") ? "\r\n" : "\n";
        var prefix = existing.Length > 0 && !existing.EndsWith('\n') ? newLine : "";

        var sb = new StringBuilder(prefix);
        foreach (var p in items)
            sb.Append(p).Append(newLine);

        File.AppendAllText(gitIgnorePath, sb.ToString());
    }
}
