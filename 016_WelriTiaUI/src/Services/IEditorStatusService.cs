namespace WelriTia.UI.Services;

using WelriTia.Services;
using WelriTia.UI.Views;

/// <summary>
/// Service responsible for per-editor status banner parts.
/// </summary>
internal interface IEditorStatusService : IStatusService
{
    /// <summary>
    /// Takes one editor view, so only the status banner parts of that editor are affected.
    /// </summary>
    void InvalidateEditorStatus(ICodeEditorView editorView);
}
