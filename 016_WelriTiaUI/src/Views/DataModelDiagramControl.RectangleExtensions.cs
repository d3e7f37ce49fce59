/*
 * Adds a Center extension; rectangle (0,0,10,4) gives (5,2).
 */
using System.Drawing;

namespace WelriTia.UI.Views;

public static class RectangleExtensions
{
    public static PointF Center(this RectangleF rect) => new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height / 2);
}
