namespace WelriTia.UI.Views;

/// <summary>The query editor's zoom goes back to 100%.</summary>
internal partial class DaxQueryView
{
    public bool CanResetZoom => Daxscilla.Zoom != 0;

    public void ResetZoom() => Daxscilla.Zoom = 0;
}
