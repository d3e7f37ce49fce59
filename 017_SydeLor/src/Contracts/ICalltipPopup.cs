/*
 * Color settings for a calltip popup: background, text, links, descriptions and highlighting.
 */
using System.Drawing;

namespace SydeLor.Contracts;

public interface ICalltipPopup
{
    Color BackColor { get; set; }

    Color ForeColor { get; set; }

    Color UrlColor { get; set; }

    Color DescriptionTextColor { get; set; }

    Color HighlightColor { get; set; }
}
