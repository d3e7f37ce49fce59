/*
 * Diagram items that take wheel and pointer events, each handler returning bool, plus a resizing
 * flag.
 */
using DevExpress.Utils;

namespace WelriTia.UI.Views.Diagram
{
  public interface IMouseInteractItem
  {
    bool IsResizing { get; set; }
    bool HandleMouseWheel(int delta);
    bool HandleMouseMove(PointFloat location);
    bool HandleMouseDown(PointFloat location);
    bool HandleMouseUp(PointFloat location);
  }
}
