using System.Text;

namespace WelriTia.AI.Tools;

/// <summary>
/// A DAX object reference as written: a table part (bare or 'quoted'), an object part ([bracketed]),
/// or both. Names are unescaped; a part that is absent is null.
/// </summary>
internal readonly record struct DaxReference(string TableName, string ObjectName, bool IsQuotedTable, bool IsBracketedObject);

/// <summary>
/// Reads and writes DAX object references in the form the object model gives them
/// (<c>'Table'</c>, <c>[Name]</c>, <c>'Table'[Name]</c>).
/// </summary>
internal static class DaxReferenceParser
{
    /// <summary>
    /// Parses <c>Table</c>, <c>'Table'</c>, <c>[Object]</c>, <c>Table[Object]</c> or <c>'Table'[Object]</c>,
    /// with quotes doubled inside quoted names and <c>]]</c> inside brackets. False when the text is
    /// anything else.
    /// </summary>
    public static bool TryParse(string text, out DaxReference reference)
    {
        reference = default;
        var s = text?.Trim();
        if (string.IsNullOrEmpty(s)) return false;

        var pos = 0;
        string table = null, obj = null;
        var quoted = false;
        if (s[0] == '\'')
        {
            if ((table = ReadDelimited(s, ref pos, '\'', '\'')) is null) return false;
            quoted = true;
        }
        else if (s[0] != '[')
        {
            while (pos < s.Length && s[pos] != '[' && s[pos] != '\'' && s[pos] != ']' && !char.IsWhiteSpace(s[pos])) pos++;
            table = s.Substring(0, pos);
        }
        if (pos < s.Length && s[pos] == '[')
        {
            if ((obj = ReadDelimited(s, ref pos, '[', ']')) is null) return false;
        }
        if (pos != s.Length) return false;
        reference = new DaxReference(table, obj, quoted, obj is not null);
        return true;
    }

    public static string EscapeTableName(string tableName) => "'" + tableName.Replace("'", "''") + "'";

    public static string EscapeObjectName(string objectName) => "[" + objectName.Replace("]", "]]") + "]";

    public static string EscapeFullName(string tableName, string objectName) => EscapeTableName(tableName) + EscapeObjectName(objectName);

    /// <summary>
    /// Reads a name from <paramref name="open"/> to <paramref name="close"/>, a doubled close standing for
    /// one; null when the name is empty or never closed.
    /// </summary>
    private static string ReadDelimited(string s, ref int pos, char open, char close)
    {
        var name = new StringBuilder();
        for (var i = pos + 1; i < s.Length; i++)
        {
            if (s[i] != close) { name.Append(s[i]); continue; }
            if (i + 1 < s.Length && s[i + 1] == close) { name.Append(close); i++; continue; }
            pos = i + 1;
            return name.Length > 0 ? name.ToString() : null;
        }
        return null;
    }
}
