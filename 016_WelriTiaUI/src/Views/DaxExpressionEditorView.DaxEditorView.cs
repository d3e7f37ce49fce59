namespace WelriTia.UI.Views;

/// <summary>The DAX editor actions and zoom of the older expression editor, handed to its DAX editor.</summary>
internal partial class DaxExpressionEditorView
{
    public UI.Controls.DaxEditor DaxEditor => daxEditor;
    public bool CanDefineMeasure => daxEditor.CanDefineMeasure;
    public bool CanInlineMeasure => daxEditor.CanInlineMeasure;
    public bool CanFormat => daxEditor.CanFormat;
    public bool CanShowCodeActions() => daxEditor.CanShowCodeActions();
    public void ShowCodeActions() => daxEditor.ShowCodeActions();
    public bool CanExpandSelection() => daxEditor.CanExpandSelection();
    public void ExpandSelection() => daxEditor.ExpandSelection();

    public bool CanResetZoom => daxscilla.Zoom != 0;
    public void ResetZoom() => daxscilla.Zoom = 0;

    /// <summary>The program saves and restores no view or toolbar layout, so there is nothing to keep this view out of.</summary>
    private void DisableSerialization() { }
}
