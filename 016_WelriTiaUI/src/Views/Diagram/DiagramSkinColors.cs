/*
 * Holds seven System.Drawing colors as one immutable value, compared member by member.
 */
using System.Drawing;

namespace WelriTia.UI.Views.Diagram;

internal readonly record struct DiagramSkinColors(
    Color Window,
    Color WindowText,
    Color DisabledText,
    Color Highlight,
    Color HighlightText,
    Color Accent,
    Color AccentText)
{

}
