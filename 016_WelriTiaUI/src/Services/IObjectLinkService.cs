namespace WelriTia.UI.Services;

using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using WelriTia.Shared;

/// <summary>
/// Service that handles hyperlink clicks.
/// </summary>
public interface IObjectLinkService
{
    /// <summary>
    /// Separate overloads for bar items and plain controls, both taking the same hyperlink click
    /// arguments.
    /// </summary>
    void LinkClick(BarItem sender, HyperlinkClickEventArgs e);

    void LinkClick(Control sender, HyperlinkClickEventArgs e);
}

/// <summary>
/// Provides access to the form that owns UI controls.
/// </summary>
public interface IOwnerFormProvider
{
    Form OwnerForm { get; }
}
