using System;
using System.Windows.Forms;

namespace WelriTia.UI.Views;

/// <summary>
/// Two members of the .NET Framework's WinForms that Mono's lacks, which the form needs: DPI scaling
/// and validating the field that holds the focus.
/// </summary>
internal partial class BasicPropertyForm
{
    /// <summary>
    /// A size in logical pixels (96 DPI) scaled to the screen's DPI, as Control.LogicalToDeviceUnits
    /// does; Mono's WinForms has no such member, so the form scales its widths itself.
    /// </summary>
    internal new int LogicalToDeviceUnits(int value) => (int)Math.Round(value * ScaledSizeConstraints.ScreenDpi / 96f);

    /// <summary>
    /// Validates the fields, so a pending edit is committed (each field writes only what changed);
    /// Mono's ContainerControl.Validate does nothing, so the form validates its controls itself.
    /// </summary>
    internal new bool Validate() => ValidateChildren(ValidationConstraints.Enabled | ValidationConstraints.Visible);
}
