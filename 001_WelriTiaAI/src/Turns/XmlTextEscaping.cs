namespace WelriTia.AI.Turns;

/// <summary>
/// Escapes text written into a synthetic artifact tag, so it cannot end the tag or its attribute early.
/// </summary>
internal static class XmlTextEscaping
{
    public static string EscapeContent(string text) =>
        text?.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");

    public static string EscapeAttribute(string text) =>
        EscapeContent(text)?.Replace("\"", "&quot;").Replace("'", "&apos;");
}
