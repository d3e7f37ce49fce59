/*
 * Shared UTF-8 text conversion: encoding writes no byte order mark, while reading decodes from the
 * stream's current position, lets a BOM override the requested encoding and leaves the stream
 * open.
 */
using System.IO;
using System.Text;

namespace DaxLib.Packaging;

internal static class EncodingHelper
{
    private static readonly Encoding s_defaultTextEncoding = new UTF8Encoding(false, false);

    public static byte[] GetTextBytes(string content)
    {
        return s_defaultTextEncoding.GetBytes(content);
    }

    public static string ReadText(Stream stream, Encoding? encoding = null)
    {
        encoding ??= s_defaultTextEncoding;
        using var reader = new StreamReader(stream, encoding, detectEncodingFromByteOrderMarks: true, bufferSize: 1024, leaveOpen: true);
        return reader.ReadToEnd();
    }
}
