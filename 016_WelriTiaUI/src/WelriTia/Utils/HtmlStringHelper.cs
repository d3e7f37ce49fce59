using DevExpress.LookAndFeel;
using DevExpress.Skins;
using System.ComponentModel;
using WelriTia.UI.Utils;
using MdiLabel = WelriTia.UI.Controls.MdiLabel;

namespace WelriTia.Utils;

[Localizable(false)]
internal static class HtmlStringHelper
{
    public static string Bold(string text) => $"<b>{text}</b>";
    public static string Italic(string text) => $"<i>{text}</i>";
    public static string Color(string text, string colorRgb) => $"<color={colorRgb}>{text}</color>";
    [Localizable(false)]
    public static string ToHtmlRgb(Color color) => $"{color.R},{color.G},{color.B}";
    public static string ColoredBold(string text, string colorRgb) => Color(Bold(text), colorRgb);

    /// <summary>
    /// Processes a string that contains HTML-like tags for links (&lt;href=...&gt;) and outputs a string that contains HTML-like tags
    /// that are supported by the MdiLabel.
    /// </summary>
    /// <param name="value">The string (typically a caption) to process</param>
    /// <returns>
    /// A processed string that contains tags supported by <see cref="MdiLabel"/>.
    /// </returns>
    public static string AddLinkColors(string value) => AddLinkColors(value, null);

    public static string AddLinkColors(string value, Color? background)
    {
        // Null and strings without a link come back unchanged, skipping the skin lookup.
        if (value == null || value.IndexOf("<href=", StringComparison.Ordinal) < 0) return value;
        var linkColor = EditorsSkins.GetSkin(UserLookAndFeel.Default).Colors["HyperLinkTextColor"];
        // When a background is given, the skin's link colour is adjusted against it.
        if (background.HasValue) linkColor = linkColor.GetReadableLinkColor(background.Value);
        return ApplyLinkColors(value, linkColor);
    }

    /// <summary>
    /// Wraps each link's text in a colour tag inside the href, so "&lt;href=a&gt;Go&lt;/href&gt;"
    /// becomes "&lt;href=a&gt;&lt;color=...&gt;Go&lt;/color&gt;&lt;/href&gt;".
    /// </summary>
    internal static string ApplyLinkColors(string value, Color color)
    {
        var startGeckoTag = value.IndexOf("<href=", StringComparison.Ordinal);
        while (startGeckoTag >= 0)
        {
            var endFullTag = value.IndexOf(">", startGeckoTag, StringComparison.Ordinal);
            var endGeckoTag = value.IndexOf("</href>", endFullTag, StringComparison.Ordinal);
            value =
                value[..(endFullTag + 1)] +
                $"<color={color.ToHex()}>" +
                value.Substring(endFullTag + 1, endGeckoTag - (endFullTag + 1)) +
                $"</color>" +
                value[endGeckoTag..];

            // The search resumes past the opening tag just handled, so each link is coloured once.
            startGeckoTag = value.IndexOf("<href=", endGeckoTag, StringComparison.Ordinal);
        }

        return value;
    }
}
