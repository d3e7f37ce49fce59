using System;
using System.Drawing;

namespace WelriTia.UI.Views;

internal partial class BasicPropertyForm
{
    /// <summary>
    /// A size in logical pixels (96 DPI) scaled to the screen's DPI, as Control.LogicalToDeviceUnits
    /// does; Mono's WinForms has no such member, so the form scales its widths itself.
    /// </summary>
    internal new int LogicalToDeviceUnits(int value)
    {
        using var g = Graphics.FromHwnd(IntPtr.Zero);
        return (int)Math.Round(value * g.DpiX / 96f);
    }
}
