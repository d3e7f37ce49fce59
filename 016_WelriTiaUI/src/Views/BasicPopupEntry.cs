#nullable enable

using WelriTia.UI.ViewModels;

namespace WelriTia.UI.Views
{
    /// <summary>
    /// One entry of a basic form popup: a title (what picking it adds), a text below it, a help link
    /// and the action that picks it. An entry without Pick is a note.
    /// </summary>
    internal sealed record BasicPopupEntry(string? Title, string? Text, BasicLink? Link, Action? Pick);
}
