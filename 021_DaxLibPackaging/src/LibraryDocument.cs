/*
 * Immutable text document of a library, identified by its parsed path and compared by that path
 * alone, ignoring case. The content is held as a string and re-encoded as BOM-less UTF-8 each time
 * it is streamed or written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace DaxLib.Packaging;

[DebuggerDisplay("{Path}")]
public class LibraryDocument : IEquatable<LibraryDocument>
{
    /// <summary>
    /// Reachable only through Create; both arguments must be non-null before the path is handed to
    /// PackagingHelper for parsing.
    /// </summary>
    private LibraryDocument(string path, string content)
    {
        if (path is null)
            throw new ArgumentNullException(nameof(path));

        if (content is null)
            throw new ArgumentNullException(nameof(content));

        Path = PackagingHelper.ParseLibraryDocumentPath(path);
        Content = content;
    }

    public string Path { get; }

    public string Content { get; }

    public Stream GetStream()
    {
        byte[] buffer = EncodingHelper.GetTextBytes(Content);
        return new MemoryStream(buffer, writable: false);
    }

    public void WriteTo(Stream stream)
    {
        if (stream is null)
            throw new ArgumentNullException(nameof(stream));

        using var input = GetStream();
        input.CopyTo(stream);
    }

    /// <summary>
    /// Content is ignored: documents whose paths differ only in letter case are equal even with
    /// different text, which matches the case-insensitive hash below.
    /// </summary>
    public bool Equals(LibraryDocument? other)
    {
        if (ReferenceEquals(this, other))
            return true;

        if (other is null)
            return false;

        return Path.Equals(other.Path, StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as LibraryDocument);
    }

    public override int GetHashCode()
    {
        return StringComparer.OrdinalIgnoreCase.GetHashCode(Path);
    }

    public static LibraryDocument Create(string path, string content)
    {
        return new LibraryDocument(path, content);
    }

    /// <summary>
    /// Decodes from the stream's current position; the caller keeps ownership and the stream is
    /// left open.
    /// </summary>
    public static LibraryDocument Create(string path, Stream content, Encoding? encoding = null)
    {
        if (content == null)
            throw new ArgumentNullException(nameof(content));

        string text = EncodingHelper.ReadText(content, encoding);
        return Create(path, text);
    }
}
