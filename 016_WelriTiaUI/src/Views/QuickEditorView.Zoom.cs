namespace WelriTia.UI.Views;

/// <summary>The expression editor's zoom goes back to 100% (the editor shown, when it has a Scintilla).</summary>
internal partial class QuickEditorView
{
    public bool CanResetZoom => Editor?.Scintilla is { } scintilla && scintilla.Zoom != 0;

    public void ResetZoom()
    {
        if (Editor?.Scintilla is { } scintilla) scintilla.Zoom = 0;
    }
}
