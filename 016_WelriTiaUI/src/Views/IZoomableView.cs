/*
 * Views whose zoom can be reset, guarded by CanResetZoom.
 */
namespace WelriTia.UI.Views
{
  interface IZoomableView
  {
    bool CanResetZoom { get; }
    void ResetZoom();
  }
}
