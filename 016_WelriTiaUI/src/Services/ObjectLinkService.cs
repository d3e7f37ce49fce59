using System.Net;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using WelriTia.Shared.Services;
using WelriTia.TOMWrapper;

namespace WelriTia.UI.Services;

/// <summary>
/// Links to model objects in the editors' bars: the link holds the object's path in the model
/// (TabularObjectHelper.GetObjectPath); a click finds the object in the loaded model again and goes
/// to it. A link whose object is gone does nothing.
/// </summary>
internal class ObjectLinkService(INavigationService navigation, IModelHandlerProvider modelHandlerProvider) : IObjectLinkService
{
    /// <summary>Sets the item's caption to the format with {0} replaced by a link to the object (the format alone without one).</summary>
    public static void UpdateLink(BarItem item, string format, ITabularObject obj = null)
    {
        item.Caption = obj is TabularObject tabularObject
            ? string.Format(format, $"<href={WebUtility.HtmlEncode(TabularObjectHelper.GetObjectPath(tabularObject))}>{WebUtility.HtmlEncode(TabularObjectHelper.GetName(obj))}</href>")
            : format;
    }

    public void LinkClick(BarItem sender, HyperlinkClickEventArgs e) => GoTo(e.Link);

    public void LinkClick(Control sender, HyperlinkClickEventArgs e) => GoTo(e.Link);

    private void GoTo(string link)
    {
        var model = modelHandlerProvider.ModelHandler?.Model;
        if (model == null || string.IsNullOrEmpty(link)) return;
        var obj = TabularObjectHelper.ResolveObject(model, WebUtility.HtmlDecode(link));
        if (obj != null) navigation.GoTo(obj);
    }
}
