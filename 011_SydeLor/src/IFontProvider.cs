/*
 * Exposes font family names and sizes for editor and UI text.
 */
#nullable enable
namespace SydeLor;

public interface IFontProvider
{
    string EditorFontFamily { get; }

    float EditorFontSize { get; }

    string UIFontFamily { get; }

    float UIFontSize { get; }
}
