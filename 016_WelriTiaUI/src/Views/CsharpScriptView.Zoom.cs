namespace WelriTia.UI.Views
{
    internal partial class CsharpScriptView
    {
        /// <summary>The editor's zoom (Ctrl+wheel, zoom commands) goes back to none.</summary>
        public bool CanResetZoom => scintilla.Zoom != 0;
        public void ResetZoom() => scintilla.Zoom = 0;
    }
}
